using UnityEngine;

/// <summary>
/// Base of a scene's one controller of type T. Instance is set in Awake, so it is there before any
/// Start.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance;

    void Awake()
    {
        Instance = this as T;
    }
}
