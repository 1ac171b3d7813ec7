// The game's own street level of the mall: entrance door, ground elevator doors and paths.
using UnityEngine;

public class GroundFloor : MonoBehaviour
{
    public ElevatorDoors entranceDoor;
    public ElevatorDoors elevatorDoors;

    [Header("WayPoints")]
    public PolyLine walkingPath01;
    public PolyLine walkingPath02;
    public PolyLine customerEntryPath;
    public PolyLine customerExitPath;

    private void Awake()
    {
        // The points are set in Awake, so each path is ready before other objects use it in their
        // Start.
        walkingPath01.SetPoints();
        walkingPath02.SetPoints();
        customerEntryPath.SetPoints();
        customerExitPath.SetPoints();
    }
}
