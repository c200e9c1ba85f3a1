using System.Linq;
using UnityEngine;

/// <summary>
/// The game's one loaded asset of T, found among the loaded objects on first use.
/// </summary>
public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Looked up again when the cached asset was destroyed.
            if (instance == null)
            {
                instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();
            }
            return instance;
        }
    }
}
