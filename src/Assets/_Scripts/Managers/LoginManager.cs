/*
 * Shows a rotating loading indicator while logging in. Unable swaps it for a failure panel, and
 * Retry restores the indicator and calls the PlayFab login again.
 */
using UnityEngine;

public class LoginManager : Singleton<LoginManager>
{
    public GameObject unableContainer;

    public GameObject loadingContainer;

    public GameObject loadingThing;



    // Use this for initialization
    void Awake()
    {
        loadingContainer.SetActive(true);
        unableContainer.SetActive(false);
    }

    void Update()
    {
        // This axis-and-angle RotateAround overload takes radians, so the indicator turns about 3
        // radians per second.
        loadingThing.transform.RotateAround(Vector3.forward, -Time.deltaTime * 3);
    }

    public void Unable()
    {
        loadingContainer.SetActive(false);
        unableContainer.SetActive(true);
    }

    public void Retry()
    {
        Debug.Log("KAJLKDJSLKDJLK");
        loadingContainer.SetActive(true);
        unableContainer.SetActive(false);

        PlayFabManager.Instance.Login();
    }

}
