// The game's own scene-local singleton base: one live object per scene, found on demand.
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance;

    public static T Instance
    {
        get
        {
            // Unity's == null is also true for a destroyed object, so after a scene change the new
            // one is found.
            if (instance == null)
            {
                // The search includes inactive objects (the true), so Instance works before that
                // object's Awake.
                instance = Object.FindObjectOfType<T>(true);
            }

            return instance;
        }
    }

    public virtual void Awake()
    {
        // Each Awake overwrites, so the latest-awoken object wins.
        instance = this as T;
    }
}
