/*
 * Carries a submitted word with its grid tiles, a touch point and a remaining count; the
 * constructor takes touch before remaining, unlike the field order.
 */
using obnorix.gamescene;
using System.Collections.Generic;
using UnityEngine;

public struct SubmitWordVO
{
    public List<GridTileView> tiles;
    public string word;
    public int wordsRemaining;
    public Vector2 touch;

    public SubmitWordVO(List<GridTileView> tiles, string word, Vector2 touch, int remaining)
    {
        this.tiles = tiles;
        this.word = word;
        this.wordsRemaining = remaining;
        this.touch = touch;
    }
}
