// Stand-in for the engine's UI Graphic and Image (colour, sprite and fill kept; nothing is drawn).
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        // UI objects always have a RectTransform; one is added if the host built the object without.
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rect = transform as RectTransform;
                return rect != null ? rect : gameObject.AddComponent<RectTransform>();
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        private float _fillAmount = 1f;

        // Part of a filled image shown, 0 to 1.
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }
}
