using System;
using System.Reflection;

/// <summary>
/// Plain (non-MonoBehaviour) singleton base: the one instance is created on first access through
/// the class's private or protected parameterless constructor.
/// </summary>
public class SingletonClass<T> where T : class
{
    public static T s_singleton;

    public static T Singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = (T)Activator.CreateInstance(typeof(T), true);
            }
            return s_singleton;
        }
    }

    public static T Instance { get { return Singleton; } }

    public static T GetSingleton()
    {
        return Singleton;
    }
}
