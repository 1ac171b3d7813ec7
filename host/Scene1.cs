// The start: scene 1, the mall (Scenes.MAIN), as the scene file holds it: the world and the GUI.
public static class Scene1
{
    public static void Build()
    {
        // MallManager first: its Awake instantiates the current mall's content, values and pools, which the rest reads.
        Scene1World.BuildMalls();
        Scene1Gui.Build();
        Scene1World.Build();
    }
}
