// Stand-in for DOTween (DG.Tweening): the settings, control and shortcut extension methods (Transform, uGUI) the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each settings method stores its argument on the tween and hands the same tween back for
    /// chaining. Each shortcut builds a ValueTweener from a getter, a setter, an end value and an
    /// interpolation, and registers it through TweenManager.Add under its target, so DOKill and
    /// DOComplete on that target reach it.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            t.m_EaseCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.m_EaseCurve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_Loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // loopType is ignored, unlike DOTween, where Yoyo and Incremental change how each loop
            // after the first runs.
            t.m_Loops = loops;
            return t;
        }

        // The object the tween is kept under: DOKill and DOComplete on it reach the tween.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.m_Target = target;
            return t;
        }

        // true: the tween runs on unscaled time, so it goes on while Time.timeScale is 0.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.m_IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.m_Duration, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.m_Duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.InsertCallback(s.m_Duration, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // A null tween is ignored, as DOTween does.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.Kill(complete);
            }
        }

        // Tweens play from creation, so this only hands the tween back.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.m_Active;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            // withCallbacks is not passed on, unlike DOTween, where it decides whether the
            // completed tweens fire their callbacks.
            return TweenManager.Complete(target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored, unlike DOTween, which rounds the values to whole numbers when
            // it is true.
            return TweenValues.To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenValues.To(target, () => target.position.y, v =>
            {
                Vector3 p = target.position;
                p.y = TweenValues.Snap(v, snapping);
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored, unlike DOTween, which rounds to whole numbers.
            return TweenValues.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenValues.To(target, () => target.localPosition.x, v =>
            {
                Vector3 p = target.localPosition;
                p.x = TweenValues.Snap(v, snapping);
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenValues.To(target, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                p.y = TweenValues.Snap(v, snapping);
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenValues.To(target, () => target.localPosition.z, v =>
            {
                Vector3 p = target.localPosition;
                p.z = TweenValues.Snap(v, snapping);
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenValues.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return TweenValues.To(target, () => target.localScale.x, v =>
            {
                Vector3 s = target.localScale;
                s.x = v;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return TweenValues.To(target, () => target.localScale.y, v =>
            {
                Vector3 s = target.localScale;
                s.y = v;
                target.localScale = s;
            }, endValue, duration);
        }

        // Euler angles, each axis the short way round.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, TweenValues.Lerp, TweenValues.ShortestEuler));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, TweenValues.Lerp, TweenValues.ShortestEuler));
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Quaternion>(target, () => target.localRotation, v => target.localRotation = v, endValue, duration, TweenValues.Slerp));
        }

        // Shakes the local position by punch, vibrato times back and forth, dying away to where it started.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            // snapping is ignored, unlike DOTween, which rounds the shaken position to whole
            // numbers.
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v, punch, duration, TweenValues.Punch(vibrato, elasticity)));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, punch, duration, TweenValues.Punch(vibrato, elasticity)));
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenValues.To(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return TweenValues.To(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, TweenValues.Lerp));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return TweenValues.To(target, () => target.fillAmount, v => target.fillAmount = v, Math.Max(0f, Math.Min(1f, endValue)), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored, unlike DOTween, which rounds to whole numbers.
            return TweenManager.Add(new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, TweenValues.Lerp));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return TweenValues.To(target, () => target.anchoredPosition.x, v =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = TweenValues.Snap(v, snapping);
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return TweenValues.To(target, () => target.anchoredPosition.y, v =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = TweenValues.Snap(v, snapping);
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored, unlike DOTween, which rounds to whole numbers.
            return TweenManager.Add(new ValueTweener<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, TweenValues.Lerp));
        }
    }

    // Interpolations (unclamped, as back and elastic eases overshoot) and the float and Vector3 tweens of the shortcuts.
    internal static class TweenValues
    {
        internal static Tweener To(object target, Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(target, getter, setter, endValue, duration, Lerp));
        }

        internal static Tweener To(object target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, getter, setter, endValue, duration, Lerp));
        }

        internal static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0f)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa;
            float wb;
            if (dot > 0.9995f)
            {
                wa = 1f - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(dot);
                double sinTheta = Math.Sin(theta);
                wa = (float)(Math.Sin((1.0 - t) * theta) / sinTheta);
                wb = (float)(Math.Sin(t * theta) / sinTheta);
            }
            Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return length > 0f ? new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length) : b;
        }

        // The end angles moved by whole turns so that each axis turns at most half a turn from the start.
        internal static Vector3 ShortestEuler(Vector3 start, Vector3 end)
        {
            return new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y), start.z + DeltaAngle(start.z, end.z));
        }

        private static float DeltaAngle(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta <= -180f)
            {
                delta += 360f;
            }
            return delta;
        }

        // start + punch times a sine of vibrato half-swings that dies away linearly; swings back are scaled by elasticity.
        internal static Func<Vector3, Vector3, float, Vector3> Punch(int vibrato, float elasticity)
        {
            return (start, punch, t) =>
            {
                float swing = (float)Math.Sin(t * Math.PI * vibrato);
                if (swing < 0f)
                {
                    swing *= elasticity;
                }
                float amount = swing * (1f - t);
                return new Vector3(start.x + punch.x * amount, start.y + punch.y * amount, start.z + punch.z * amount);
            };
        }
    }
}
