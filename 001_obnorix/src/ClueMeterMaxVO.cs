/// <summary>
/// Pairs an integer maximum with a flag saying whether to animate.
/// </summary>
public struct ClueMeterMaxVO
{
    public int max;
    public bool animate;

    public ClueMeterMaxVO(int max, bool animate)
    {
        this.max = max;
        this.animate = animate;
    }
}
