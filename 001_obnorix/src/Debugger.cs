/*
 * Collects log lines on screen in debug builds only: Awake publishes the latest instance
 * statically, and each Log call appends a line and redraws the label with all text so far.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Debugger : MonoBehaviour
{
    public static Debugger Instance;
    public Text label;
    StringBuilder stringBuilder;

    private void Awake()
    {
        Instance = this;
    }

    public void Log (string msg)
    {
        if (Debug.isDebugBuild)
        {
            if(stringBuilder == null)
            {
                stringBuilder = new StringBuilder();
            }
            stringBuilder.AppendLine(msg);
            if (label != null)
            {
                label.text = stringBuilder.ToString();
            }
        }
    }
}
