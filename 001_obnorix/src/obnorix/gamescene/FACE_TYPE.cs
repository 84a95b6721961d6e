namespace obnorix.gamescene
{
    /// <summary>
    /// Face animations of a detective tile (GridTileView.PlayAnimation).
    /// </summary>
    public enum FACE_TYPE
    {
        Neutral,
        Talk
    }
}
