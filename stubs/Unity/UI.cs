// Stand-in for Unity UI (not available here): the widgets' state, with clicks delivered by the host
using System;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Math.Clamp(value, 0f, 1f); }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color disabledColor { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f)
        };
    }

    public class Selectable : Behaviour
    {
        [SerializeField] private Graphic _targetGraphic;

        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        // Unity's editor points an unset target at the Graphic on the same object.
        public Graphic targetGraphic
        {
            get => _targetGraphic ? _targetGraphic : _targetGraphic = GetComponent<Graphic>();
            set => _targetGraphic = value;
        }

        public Image image
        {
            get => targetGraphic as Image;
            set => targetGraphic = value;
        }
    }

    /// <summary>
    /// No onClick event exists here; Unity's Button has one.
    /// </summary>
    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        private float _value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;

        public virtual float value
        {
            get => _value;
            // Changing minValue or maxValue later leaves the value unclamped, and nothing is
            // notified; Unity's Slider re-clamps and raises onValueChanged.
            set => _value = Math.Clamp(value, minValue, maxValue);
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : Behaviour
    {
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
