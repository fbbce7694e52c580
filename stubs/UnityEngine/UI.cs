// Stand-in for Unity's UI components; nothing is drawn: the host prints the texts.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}

namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text = "";
        public TextAnchor alignment;
        public Color color = Color.white;
    }

    public sealed class Slider : Behaviour
    {
        public float value;
    }

    public sealed class InputField : Behaviour
    {
        public string text = "";
    }

    // onClick names one persistent call, "Type.Method".
    public sealed class Button : Behaviour
    {
        public string onClick;

        // Calls the method on that component found on this object or its parents, else anywhere in the scene.
        public void Click()
        {
            string[] call = onClick.Split('.');
            for (Transform t = transform; t; t = t.parent)
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is MonoBehaviour b && c.GetType().Name == call[0])
                    {
                        Engine.Send(b, call[1]);
                        return;
                    }
                }
            }
            foreach (MonoBehaviour b in Engine.Components<MonoBehaviour>())
            {
                if (b.GetType().Name == call[0])
                {
                    Engine.Send(b, call[1]);
                    return;
                }
            }
        }
    }
}
