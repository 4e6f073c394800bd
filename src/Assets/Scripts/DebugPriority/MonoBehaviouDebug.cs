/*
 * Logs, in Japanese, this GameObject's name each time the component is enabled or disabled.
 */
using UnityEngine;

public class MonoBehaviouDebug : MonoBehaviour
{
    private void OnEnable()
    {
        Debug.Log(this.gameObject.name + "がアクティブになりました。");
    }

    private void OnDisable()
    {
        Debug.Log(this.gameObject.name + "が非アクティブになりました。");
    }
}
