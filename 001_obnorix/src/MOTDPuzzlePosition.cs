/*
 * Serializable book and puzzle index pair naming one puzzle location.
 */
using System;

[Serializable]
public class MOTDPuzzlePosition
{
    public int book;
    public int puzzle;
}
