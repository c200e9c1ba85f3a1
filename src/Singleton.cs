using UnityEngine;

/// <summary>
/// One live instance of T, kept across scene loads. Instance finds it in the scene or makes a
/// GameObject named after T; a later copy destroys its own object.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T instance;
    private bool created;

    public static T Instance
    {
        get
        {
            // Unity's null: also true once the kept object was destroyed (e.g. an engine reset).
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        if (!created)
        {
            created = true;
            OnCreated();
        }
    }

    public virtual void OnCreated()
    {
    }
}
