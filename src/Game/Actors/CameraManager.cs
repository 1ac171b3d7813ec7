// The game's own camera bounds: drag scrolling stays between the ground and the top floor built.
using UnityEngine;

public class CameraManager : Singleton<CameraManager>
{
    public float targetY;
    public float worldHeight;
    public float maxY;

    private void Start()
    {
        UpdateBounds();
    }

    private void Update()
    {
        // Recomputed every frame, so the bound follows the floor count and the camera size.
        UpdateBounds();
    }

    private void UpdateBounds()
    {
        worldHeight = Camera.main.orthographicSize * 2.0f;
        // For example, an orthographicSize of 5 gives worldHeight 10, so maxY = targetY + 5.
        maxY = targetY + worldHeight / 2.0f;

        FloorManager tFloorManager = Singleton<FloorManager>.Instance;
        if (tFloorManager != null && tFloorManager.allFloors != null)
        {
            // The top floor built and the new-floor slot above it can be scrolled to the screen's middle.
            float tTop = tFloorManager.transform.position.y + (tFloorManager.allFloors.Count + 1) * tFloorManager.floorHeight;
            maxY = Mathf.Max(maxY, tTop);
        }
    }
}
