/*
 * A lazy singleton for components: the first Instance get finds an object of type T in the scene,
 * caches it and calls InitSingleton on it. It returns null while none exists, and a destroyed
 * instance counts as missing and is looked up again.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour
        where T : MonoBehaviourSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<T>();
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
}
