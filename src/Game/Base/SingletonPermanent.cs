// The game's own persistent singleton base: kept across scene loads, a second one is removed.
using UnityEngine;

public class SingletonPermanent<T> : Singleton<T> where T : MonoBehaviour
{
    public override void Awake()
    {
        // A later copy destroys its own GameObject and the first one stays. Subclasses check
        // instance != this after base.Awake.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        base.Awake();
        DontDestroyOnLoad(gameObject);
    }
}
