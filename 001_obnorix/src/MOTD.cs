/*
 * Serializable pair of strings: a click action and an image URL.
 */
using System;

[Serializable]
public class MOTD
{
    public string clickAction;
    public string imageUrl;
}
