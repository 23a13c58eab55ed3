// Stand-in for DOTween's UI shortcut extensions (Graphic, Image, TMP text via Graphic, CanvasGroup).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensionsUI
    {
        public static TweenerCore<Color> DOColor(this Graphic g, Color endValue, float duration)
        {
            return new TweenerCore<Color>(g, () => g.color, v => g.color = v, endValue, duration, Lerp.Col);
        }

        public static TweenerCore<float> DOFade(this Graphic g, float endValue, float duration)
        {
            return new TweenerCore<float>(g, () => g.color.a, v => { Color c = g.color; c.a = v; g.color = c; }, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<float> DOFillAmount(this Image image, float endValue, float duration)
        {
            // The end value is used as given in this stub, unlike DOTween, which clamps a fill
            // amount's end value to 0..1.
            return new TweenerCore<float>(image, () => image.fillAmount, v => image.fillAmount = v, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<float> DOFade(this CanvasGroup group, float endValue, float duration)
        {
            return new TweenerCore<float>(group, () => group.alpha, v => group.alpha = v, endValue, duration, Lerp.Float);
        }
    }
}
