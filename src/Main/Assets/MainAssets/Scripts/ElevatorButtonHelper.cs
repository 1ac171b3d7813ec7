/*
 * Singleton that exposes an outline object and a level label to other scripts.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;

public class ElevatorButtonHelper : Singleton<ElevatorButtonHelper>
{
    public GameObject outline;
    public TextMeshPro levelText;

    void Start()
    {
    }

    void Update()
    {

    }
}
