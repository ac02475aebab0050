using UnityEngine;

/// <summary>
/// Gives the scene's one T. It is found on first use, and found again once the scene has been
/// loaded anew, because the old instance then compares equal to null.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T _instance;

    public static T Instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }
}
