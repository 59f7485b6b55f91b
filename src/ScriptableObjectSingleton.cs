/*
 * A lazy singleton for a ScriptableObject asset loaded from Resources under T's class name.
 * InitSingleton runs after each successful load.
 */
using UnityEngine;

public class ScriptableObjectSingleton<T> : ScriptableObject
        where T : ScriptableObjectSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = Resources.Load<T>(typeof(T).Name);
                if (_instance)
                {
                    _instance.InitSingleton();
                }
            }
            return _instance;
        }
    }

    protected virtual void InitSingleton()
    {
    }

    /// <summary>
    /// Clearing the cache makes the next Instance get load the asset again and rerun InitSingleton.
    /// </summary>
    public static void ClearInstance()
    {
        _instance = null;
    }
}
