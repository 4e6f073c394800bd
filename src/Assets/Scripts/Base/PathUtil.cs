/*
 * Extension methods that build a GameObject's or Transform's hierarchy path by joining names from
 * the root down with a slash.
 */
using UnityEngine;

/** ゲームオブジェクトのパス(hierarchyでの位置)を取得するための拡張メソッド */
public static class PathUtil
{

    /** ゲームオブジェクトのパスを取得する。 */
    public static string GetFullPath(this GameObject go)
    {
        return go.transform.GetFullPath();
    }

    /** Transformのパスを取得する。 */
    public static string GetFullPath(this Transform tf)
    {

        string path = tf.name;
        for (Transform parent = tf.parent; parent; parent = parent.parent)
        {
            // Prepends each ancestor until the parent is null, so Hand under Arm under Body gives
            // Body/Arm/Hand.
            path = parent.name + "/" + path;
        }
        return path;
    }

}
