/*
 * Serializable score and word totals for two sides, named Them and You.
 */
using System;

[Serializable]
public class MultiplayerResultCM
{
    public MultiplayerResultCMPlayer Them;
    public MultiplayerResultCMPlayer You;
}

[Serializable]
public class MultiplayerResultCMPlayer
{
    public int Score;
    public int Words;
}
