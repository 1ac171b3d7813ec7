// The game's own interface: an upgrade pop-up with an x1 / multi / max choice.

public interface IMultiLevel
{
    /// <summary>
    /// pLevel is the chosen index in MultiLevelContainer.levelNames: 0 for x1, 1 for multi, 2 for
    /// max.
    /// </summary>
    void SetMultiLevel(int pLevel);
}
