using UnityEngine;

/// <summary>
/// Self-creating MonoBehaviour singleton: Instance finds the component in the scene, else creates
/// a persistent GameObject holding it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = (T)FindObjectOfType(typeof(T));
                if (s_instance == null)
                {
                    GameObject singleton = new GameObject("(singleton) " + typeof(T).Name);
                    s_instance = singleton.AddComponent<T>();
                    DontDestroyOnLoad(singleton);
                }
            }
            return s_instance;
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
