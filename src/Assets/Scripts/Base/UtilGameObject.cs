/*
 * Looks up a GameObject by path or name and returns it, its Transform or its T component, or null
 * when nothing matches. With findInParent and a parent, it tries Transform.Find with the path
 * first, then a name match over the descendants; otherwise it uses the global GameObject.Find.
 */
using UnityEngine;

/** パス(hierarchyでの位置)または名前からゲームオブジェクトを探す。PathUtil の逆 */
public static class UtilGameObject
{
    /** path: "/" 区切りのパスまたは名前。findInParent が true なら parent の下(孫以下も)を探す。見つからなければ null */
    public static T Find<T>(string path, bool findInParent = false, Transform parent = null, bool isDontDestroyOnLoad = false) where T : class
    {
        GameObject go = null;
        if (findInParent && parent != null)
        {
            Transform tf = parent.Find(path);
            if (tf == null)
            {
                // The fallback compares the whole path string against each name, includes inactive
                // objects (true) and the parent itself, and takes the first match in hierarchy
                // order.
                foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
                {
                    if (child.name == path)
                    {
                        tf = child;
                        break;
                    }
                }
            }
            if (tf != null)
            {
                go = tf.gameObject;
            }
        }
        else
        {
            go = GameObject.Find(path);
        }

        if (go == null)
        {
            return null;
        }
        if (typeof(T) == typeof(GameObject))
        {
            return go as T;
        }
        if (typeof(T) == typeof(Transform))
        {
            return go.transform as T;
        }
        return go.GetComponent<T>();
    }
}
