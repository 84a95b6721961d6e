/*
 * Carries a character index within a word, the word itself and a ClueTileView reference.
 */
using obnorix.gamescene;

public struct ShowClueVO
{
    public int charIndex;
    public string word;
    public ClueTileView clueTile;

    public ShowClueVO(int charIndex, string word, ClueTileView clueTile)
    {
        this.charIndex = charIndex;
        this.word = word;
        this.clueTile  = clueTile;
    }
}
