// The game's own interface (missing from the first commit): an upgrade pop-up with an x1 / multi / max choice.

public interface IMultiLevel
{
    void SetMultiLevel(int pLevel);
}
