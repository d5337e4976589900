/*
 * Stand-in for Unity's UI (UnityEngine.UI Text, Image, Slider) and UnityEngine.EventSystems:
 * only what the scripts and the example call. Nothing is drawn; the example's dump shows them.
 */
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        internal Vector2 m_sizeDelta;
        public RectTransform rectTransform => new RectTransform(this);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        private float m_value;
        public float value { get => m_value; set => m_value = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.EventSystems
{
    // No UI is hit-tested here: buttons are pressed by the example's call command.
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() => false;
    }
}
