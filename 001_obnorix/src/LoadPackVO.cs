/// <summary>
/// Identifies a pack by index and ID, plus a level index within it.
/// </summary>
public struct LoadPackVO
{
    public int packIndex;
    public string packID;
    public int levelIndex;

    public LoadPackVO(int packIndex, string packID, int levelIndex)
    {
        this.packIndex = packIndex;
        this.packID = packID;
        this.levelIndex = levelIndex;
    }
}
