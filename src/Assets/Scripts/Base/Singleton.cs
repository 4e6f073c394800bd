/*
 * Generic MonoBehaviour base that keeps the first instance of T in a static field, which both
 * s_Instance and Instance return. A later instance destroys its whole GameObject in Awake.
 * OnDestroy clears the field only when the destroyed object is the registered one, so removing a
 * duplicate leaves the original in place.
 */
using UnityEngine;


public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T s_instance;

    public static T s_Instance
    {
        get
        {
            return s_instance;
        }

        protected set
        {
            s_instance = value;
        }
    }

    public static T Instance => s_instance;

    public static bool s_InstanceExists
    {
        get
        {
            return s_instance != null;
        }
    }

    protected virtual void Awake()
    {
        if (s_instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            s_instance = (T)this;
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

}
