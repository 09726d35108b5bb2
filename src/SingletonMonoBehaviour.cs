using UnityEngine;

/// <summary>
/// One live instance of T: the object in the scene, else a new GameObject named after T with T
/// added and kept across scene loads.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    var obj = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(obj);
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    /// <summary>Keeps the first instance and destroys a second copy.</summary>
    protected bool CheckInstance()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        if (instance == this)
        {
            return true;
        }
        Destroy(this);
        return false;
    }
}
