using UnityEngine;

/// <summary>
/// MonoBehaviour singleton base: the component placed in a scene registers itself in Awake and is
/// cleared in OnDestroy; nothing creates it automatically, so Singleton may be null.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private static T s_singleton;

    public static T Singleton { get { return s_singleton; } }

    public static T Instance { get { return s_singleton; } }

    public static T GetSingleton()
    {
        return s_singleton;
    }

    protected virtual void Awake()
    {
        s_singleton = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (s_singleton == this)
        {
            s_singleton = null;
        }
    }
}
