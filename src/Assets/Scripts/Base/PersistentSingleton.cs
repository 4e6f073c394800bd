/*
 * Marks only the instance left in s_Instance after base Awake to survive scene loads.
 */
using UnityEngine;

/** シーンを跨いで残るシングルトン */
public abstract class PersistentSingleton<T> : Singleton<T> where T : Singleton<T>
{
    protected override void Awake()
    {
        base.Awake();
        if (s_Instance == this)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
