// A plain stand-in for Unity's UI (UnityEngine.UI), not the UI system: the widgets keep their state, nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour { }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
