// Stand-in for the native share plugin's Sharing class (no share sheet here): prints one line.
using UnityEngine;

public static class Sharing
{
    public static void ShareString(string text, string url, string subject, string title, string chooserTitle)
    {
        Debug.Log("Sharing.ShareString \"" + text + "\" " + url + " \"" + subject + "\" \"" + title + "\" \"" + chooserTitle + "\"");
    }
}
