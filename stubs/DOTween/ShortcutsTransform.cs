// Stand-in for DOTween's shortcut extensions on Transform, RectTransform and Component.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// This stub ignores snapping here and in the other overloads that take it. In DOTween,
        /// true makes the tween round the values it sets to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3> DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(t, () => t.position, v => t.position = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static TweenerCore<float> DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(t, () => t.position.x, v => { Vector3 p = t.position; p.x = v; t.position = p; }, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<float> DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(t, () => t.position.y, v => { Vector3 p = t.position; p.y = v; t.position = p; }, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<float> DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(t, () => t.position.z, v => { Vector3 p = t.position; p.z = v; t.position = p; }, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<Vector3> DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static TweenerCore<float> DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(t, () => t.localPosition.x, v => { Vector3 p = t.localPosition; p.x = v; t.localPosition = p; }, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<float> DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(t, () => t.localPosition.y, v => { Vector3 p = t.localPosition; p.y = v; t.localPosition = p; }, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<Vector3> DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(t, () => t.localScale, v => t.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static TweenerCore<Vector3> DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // World rotation to the given euler angles. Fast: shortest way per axis; FastBeyond360: the angles
        // as given; LocalAxisAdd: endValue is added in the local axes, bit by bit as it plays.
        public static TweenerCore<Vector3> DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Vector3 last = Vector3.zero;
                return new TweenerCore<Vector3>(t, () => { last = Vector3.zero; return Vector3.zero; }, v =>
                {
                    t.rotation = t.rotation * Quaternion.Euler(v.x - last.x, v.y - last.y, v.z - last.z);
                    last = v;
                }, endValue, duration, Vector3.LerpUnclamped);
            }
            System.Func<Vector3, Vector3, float, Vector3> lerp = Vector3.LerpUnclamped;
            if (mode == RotateMode.Fast)
            {
                lerp = (a, b, k) => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * k, a.y + Mathf.DeltaAngle(a.y, b.y) * k, a.z + Mathf.DeltaAngle(a.z, b.z) * k);
            }
            return new TweenerCore<Vector3>(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v.x, v.y, v.z), endValue, duration, lerp);
        }

        public static TweenerCore<Quaternion> DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return new TweenerCore<Quaternion>(t, () => t.rotation, v => t.rotation = v, endValue, duration, Quaternion.SlerpUnclamped);
        }

        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2>(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, Lerp.V2);
        }

        public static TweenerCore<float> DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(t, () => t.anchoredPosition.y, v => { Vector2 p = t.anchoredPosition; p.y = v; t.anchoredPosition = p; }, endValue, duration, Lerp.Float);
        }

        // Kills the tweens started on this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }
}
