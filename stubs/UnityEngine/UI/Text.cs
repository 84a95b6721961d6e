// Stand-in for Unity's UnityEngine.UI.Text (no rendering): the label's string.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        string shown = "";

        public virtual string text
        {
            get { return shown; }
            set { shown = value ?? ""; }
        }
    }
}
