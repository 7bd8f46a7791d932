// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases, DOTween.To and DOVirtual, advanced by a hidden manager object on the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // The eases the game uses.
    public enum Ease
    {
        Linear,
        OutSine,
        OutQuad,
        OutCubic,
        OutQuart,
        OutQuint,
        InQuint,
        InExpo,
        OutCirc,
        OutElastic,
        OutBack,
        InOutBack,
        OutBounce,
    }

    /// <summary>
    /// Only Restart is defined here, while DOTween also has Yoyo and Incremental.
    /// </summary>
    public enum LoopType
    {
        Restart,
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }
    }

    public static class DOVirtual
    {
        // An empty sequence of the given length whose end calls back; it runs on unscaled time unless told otherwise.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(delay);
            sequence.m_OnStepComplete = callback;
            sequence.m_IsIndependentUpdate = ignoreTimeScale;
            return sequence;
        }
    }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Duration;
        internal float m_Delay;
        internal int m_Loops = 1;
        internal Ease m_Ease = Ease.OutQuad;
        internal AnimationCurve m_EaseCurve;
        // Time-scale independent unless SetUpdate(false): the game sets that only on world tweens (the facility doors)
        // and fades its pause menu in while Time.timeScale is 0, so its tweens default to unscaled time.
        internal bool m_IsIndependentUpdate = true;
        internal TweenCallback m_OnStart;
        internal TweenCallback m_OnUpdate;
        internal TweenCallback m_OnStepComplete;
        internal TweenCallback m_OnComplete;
        internal Sequence m_SequenceParent;

        internal bool m_Active = true;
        internal bool m_Started;
        internal bool m_Complete;
        private float m_ElapsedDelay;
        private float m_Elapsed;
        private int m_CompletedLoops;

        // Start values are read when the tween first starts, after its delay.
        internal virtual void Startup()
        {
        }

        // Sets the animated value for a position (0 to duration) inside the current loop.
        internal abstract void Apply(float position);

        // Back to the start of a loop (Restart loops).
        internal virtual void RewindLoop()
        {
        }

        internal float FullDuration
        {
            get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops; }
        }

        // The target is a destroyed Unity object: the tween goes away with it.
        internal bool TargetGone
        {
            get
            {
                UnityEngine.Object unityObject = m_Target as UnityEngine.Object;
                return !ReferenceEquals(unityObject, null) && unityObject == null;
            }
        }

        internal virtual bool HasTarget(object target)
        {
            return ReferenceEquals(m_Target, target);
        }

        // One frame for a tween run by the manager: the delay first, then the tween itself.
        internal void Step(float deltaTime)
        {
            if (m_ElapsedDelay < m_Delay)
            {
                m_ElapsedDelay += deltaTime;
                if (m_ElapsedDelay < m_Delay)
                {
                    return;
                }
                deltaTime = m_ElapsedDelay - m_Delay;
            }
            Goto(m_Elapsed + deltaTime);
        }

        // Moves to a time since the start (all loops), calling back on the way.
        internal void Goto(float elapsed)
        {
            if (!m_Active || m_Complete)
            {
                return;
            }
            if (!m_Started)
            {
                m_Started = true;
                Startup();
                if (!m_Active)
                {
                    return;
                }
                m_OnStart?.Invoke();
                if (!m_Active)
                {
                    return;
                }
            }
            if (m_Duration <= 0f)
            {
                Apply(0f);
                m_OnUpdate?.Invoke();
                m_OnStepComplete?.Invoke();
                Finish();
                return;
            }
            if (elapsed > FullDuration)
            {
                elapsed = FullDuration;
            }
            while (m_Loops < 0 || m_CompletedLoops < m_Loops)
            {
                if (elapsed < (m_CompletedLoops + 1) * m_Duration)
                {
                    break;
                }
                Apply(m_Duration);
                m_CompletedLoops++;
                if (m_Loops >= 0 && m_CompletedLoops >= m_Loops)
                {
                    m_Elapsed = elapsed;
                    m_OnUpdate?.Invoke();
                    m_OnStepComplete?.Invoke();
                    Finish();
                    return;
                }
                m_OnStepComplete?.Invoke();
                if (!m_Active)
                {
                    return;
                }
                RewindLoop();
            }
            Apply(elapsed - m_CompletedLoops * m_Duration);
            m_Elapsed = elapsed;
            m_OnUpdate?.Invoke();
        }

        private void Finish()
        {
            m_Complete = true;
            m_OnComplete?.Invoke();
            if (m_SequenceParent == null)
            {
                m_Active = false;
            }
        }

        // To the end at once (not for infinite loops), with the callbacks.
        internal void Complete()
        {
            if (m_Active && !m_Complete && m_Loops >= 0)
            {
                m_ElapsedDelay = m_Delay;
                Goto(FullDuration);
            }
        }

        internal void Kill(bool complete)
        {
            if (complete)
            {
                Complete();
            }
            m_Active = false;
        }

        // Back to the start, the delay included, and playing again.
        internal void Restart()
        {
            if (!m_Active)
            {
                return;
            }
            m_ElapsedDelay = 0f;
            ResetProgress();
        }

        // Forgets the progress; a started tween shows its start value again.
        internal void ResetProgress()
        {
            m_Elapsed = 0f;
            m_CompletedLoops = 0;
            m_Complete = false;
            if (m_Started)
            {
                RewindLoop();
                Apply(0f);
            }
        }

        internal float EasedRatio(float position)
        {
            float t = m_Duration > 0f ? position / m_Duration : 1f;
            if (m_EaseCurve != null)
            {
                Keyframe[] keys = m_EaseCurve.keys;
                float length = keys.Length > 0 ? keys[keys.Length - 1].time : 1f;
                return m_EaseCurve.Evaluate(t * length);
            }
            return EaseFunctions.Evaluate(m_Ease, t);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tween of one value between its start (read at start-up) and an end value.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> m_Getter;
        private readonly DOSetter<T> m_Setter;
        private readonly Func<T, T, float, T> m_Interpolate;
        private readonly Func<T, T, T> m_ResolveEnd;
        private T m_EndValue;
        private T m_StartValue;

        // resolveEnd (may be null) turns the given end value into the one used, from the start value.
        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate, Func<T, T, T> resolveEnd = null)
        {
            m_Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_Duration = duration;
            m_Interpolate = interpolate;
            m_ResolveEnd = resolveEnd;
        }

        internal override void Startup()
        {
            // Safe mode: a target that can't be read (none, or destroyed) kills the tween.
            try
            {
                m_StartValue = m_Getter();
            }
            catch (NullReferenceException)
            {
                m_Active = false;
                return;
            }
            if (m_ResolveEnd != null)
            {
                m_EndValue = m_ResolveEnd(m_StartValue, m_EndValue);
            }
        }

        internal override void Apply(float position)
        {
            if (TargetGone)
            {
                m_Active = false;
                return;
            }
            m_Setter(m_Interpolate(m_StartValue, m_EndValue, EasedRatio(position)));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            internal float m_Position;
            internal Tween m_Tween;
            internal TweenCallback m_Callback;
            internal bool m_Fired;
        }

        private readonly List<Item> m_Items = new List<Item>();

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        // A tween added to the sequence runs inside it: its delay becomes an interval before it, an infinite loop one loop.
        internal void Insert(float position, Tween tween)
        {
            TweenManager.Remove(tween);
            position += tween.m_Delay;
            tween.m_Delay = 0f;
            tween.m_SequenceParent = this;
            if (tween.m_Loops < 0)
            {
                tween.m_Loops = 1;
            }
            m_Items.Add(new Item { m_Position = position, m_Tween = tween });
            m_Duration = Math.Max(m_Duration, position + tween.FullDuration);
        }

        internal void InsertCallback(float position, TweenCallback callback)
        {
            m_Items.Add(new Item { m_Position = position, m_Callback = callback });
            m_Duration = Math.Max(m_Duration, position);
        }

        /// <summary>
        /// A sequence matches a target here whenever any tween inside it does, so killing,
        /// completing or restarting by target acts on the whole sequence. DOTween's target filters
        /// look only at the sequence's own target, which is null unless SetTarget gives one, and
        /// they leave nested tweens alone.
        /// </summary>
        internal override bool HasTarget(object target)
        {
            if (base.HasTarget(target))
            {
                return true;
            }
            foreach (Item item in m_Items)
            {
                if (item.m_Tween != null && item.m_Tween.HasTarget(target))
                {
                    return true;
                }
            }
            return false;
        }

        internal override void Apply(float position)
        {
            float time = m_Duration > 0f ? EasedRatio(position) * m_Duration : 0f;
            foreach (Item item in m_Items)
            {
                if (item.m_Callback != null)
                {
                    if (!item.m_Fired && time >= item.m_Position)
                    {
                        item.m_Fired = true;
                        item.m_Callback();
                    }
                    continue;
                }
                Tween tween = item.m_Tween;
                if (!tween.m_Active || tween.m_Complete || time < item.m_Position)
                {
                    continue;
                }
                tween.Goto(time - item.m_Position);
            }
        }

        internal override void RewindLoop()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                Item item = m_Items[i];
                item.m_Fired = false;
                if (item.m_Tween != null && item.m_Tween.m_Active)
                {
                    item.m_Tween.ResetProgress();
                }
            }
        }
    }

    // The tweens running on their own (not inside a sequence), advanced each frame by the hidden manager object.
    internal static class TweenManager
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static DOTweenComponent s_Component;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (s_Component == null)
            {
                GameObject host = new GameObject("[DOTween]");
                // DOTween's own [DOTween] object shows in the hierarchy under DontDestroyOnLoad,
                // whereas this stub's host is hidden and is not saved with the scene.
                host.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(host);
                s_Component = host.AddComponent<DOTweenComponent>();
            }
            s_Tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            s_Tweens.Remove(tween);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (!tween.m_Active)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.m_Active = false;
                    continue;
                }
                tween.Step(tween.m_IsIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
            s_Tweens.RemoveAll(tween => !tween.m_Active);
        }

        // Kills (and first completes, if asked) the running tweens on a target; returns how many.
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (tween.m_Active && tween.HasTarget(target))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            s_Tweens.RemoveAll(tween => !tween.m_Active);
            return count;
        }

        internal static int Complete(object target)
        {
            int count = 0;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (tween.m_Active && tween.m_Loops >= 0 && tween.HasTarget(target))
                {
                    tween.Complete();
                    count++;
                }
            }
            s_Tweens.RemoveAll(tween => !tween.m_Active);
            return count;
        }

        internal static int Restart(object target)
        {
            int count = 0;
            foreach (Tween tween in s_Tweens)
            {
                if (tween.m_Active && tween.HasTarget(target))
                {
                    tween.Restart();
                    count++;
                }
            }
            return count;
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }

    // Robert Penner's easing equations on a 0 to 1 ratio, with DOTween's default overshoot (1.70158).
    internal static class EaseFunctions
    {
        private const float Overshoot = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2.0);
        private const float TwoPi = (float)(Math.PI * 2.0);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * HalfPi);
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.OutQuart:
                    t -= 1f;
                    return -(t * t * t * t - 1f);
                case Ease.OutQuint:
                    t -= 1f;
                    return t * t * t * t * t + 1f;
                case Ease.InQuint:
                    return t * t * t * t * t;
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
                case Ease.OutCirc:
                    t -= 1f;
                    return (float)Math.Sqrt(1f - t * t);
                case Ease.OutElastic:
                    return OutElastic(t);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.InOutBack:
                    return InOutBack(t);
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return t;
            }
        }

        private static float OutElastic(float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            const float period = 0.3f;
            float s = period / TwoPi * (float)Math.Asin(1f / Overshoot);
            return Overshoot * (float)Math.Pow(2.0, -10.0 * t) * (float)Math.Sin((t - s) * TwoPi / period) + 1f;
        }

        private static float InOutBack(float t)
        {
            const float s = Overshoot * 1.525f;
            t *= 2f;
            if (t < 1f)
            {
                return 0.5f * (t * t * ((s + 1f) * t - s));
            }
            t -= 2f;
            return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
