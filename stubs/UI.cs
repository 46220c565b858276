// Stand-in for UnityEngine.UI (Unity's UI components) and UnityEngine.CanvasGroup: they keep their
// state; nothing is drawn or laid out.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// There is no interactable switch here: Unity's Button ignores clicks while it is not
    /// interactable, but this one can't be turned off that way.
    /// </summary>
    public class Selectable : MonoBehaviour
    {
        public Image image;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; } = true;
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
        public float horizontalNormalizedPosition { get; set; }
    }

    public class VerticalLayoutGroup : MonoBehaviour { }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
