// Stand-in for the DOTween tween library (DG.Tweening): tweens advanced on UnityEngine.Engine.Frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
    // Scripts only `using` this namespace; a type must exist for it to be visible from other assemblies.
    internal static class NamespaceMarker { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum Ease
    {
        OutSine,
        InQuad, OutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart,
        InQuint, OutQuint,
        OutExpo,
    }

    /// <summary>A running tween. Created by the DO... shortcuts; starts on the next engine frame.</summary>
    public abstract class Tween
    {
        public object target;
        internal float duration, delay, delayElapsed, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, started;
        internal TweenCallback onComplete;
        internal Func<Action<float>> starter;   // reads the start value, returns "apply eased fraction"
        internal Action<float> apply;

        internal void Finish()
        {
            active = false;
            if (onComplete != null)
            {
                try { onComplete(); }
                catch (Exception e) { Debug.LogWarning("DOTween: error inside OnComplete callback: " + e); }
            }
        }

        // Fraction of the tween's way (0..1, before easing) for the current loop and position.
        float Raw(float pos)
        {
            float f = duration <= 0f ? 1f : Math.Min(1f, Math.Max(0f, pos / duration));
            return (loopType == LoopType.Yoyo && (completedLoops & 1) == 1) ? 1f - f : f;
        }

        internal void Apply(float pos) { apply(Easing.Evaluate(ease, Raw(pos))); }

        internal void Begin()
        {
            started = true;
            apply = starter();
        }

        /// <summary>Advances by dt seconds. Returns false once the tween is no longer alive.</summary>
        internal bool Advance(float dt)
        {
            if (!active) return false;
            if (target is UnityEngine.Object uo && uo == null) { active = false; return false; }
            if (!started)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return true;
                dt = delayElapsed - delay;
                Begin();
            }
            position += dt;
            while (true)
            {
                if (duration > 0f && position < duration) { Apply(position); return active; }
                bool last = loops >= 0 && completedLoops + 1 >= loops;
                if (last || duration <= 0f)
                {
                    Apply(duration);
                    Finish();
                    return false;
                }
                position -= duration;
                completedLoops++;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<Action<float>> starter)
        {
            this.target = target; this.duration = Math.Max(0f, duration); this.starter = starter;
            DOTween.Add(this);
        }
    }

    /// <summary>Global tween control.</summary>
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            // Engine.Reset() clears Frame's subscribers, so (re)subscribe here, never twice.
            Engine.Frame -= Update; Engine.Frame += Update;
            tweens.Add(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            int n = tweens.Count;   // tweens made during this update start next frame
            for (int i = 0; i < n; i++)
            {
                Tween t = tweens[i];
                try { t.Advance(dt); }
                catch (Exception e) { t.active = false; Debug.LogWarning("DOTween: tween killed after error: " + e); }
            }
            tweens.RemoveAll(t => !t.active);
        }

        /// <summary>Kills every tween whose target is the given object. Returns how many were killed.</summary>
        public static int Kill(object target)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { t.Kill(); count++; }
            return count;
        }
    }

    /// <summary>Control of a single tween. Safe on null and on finished tweens.</summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t) { if (t != null) t.active = false; }

        public static bool IsActive(this Tween t) { return t != null && t.active; }
    }

    /// <summary>Chained settings; all return the tween itself.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        /// <summary>loops: total number of plays; -1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    /// <summary>The DO... shortcuts on engine objects.</summary>
    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float k) { return a + (b - a) * k; }
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return a + (b - a) * k; }

        static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return new Tweener(target, duration, () => { float a = get(); return k => set(Lerp(a, end, k)); });
        }

        static Tweener Vec(object target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            return new Tweener(target, duration, () => { Vector3 a = get(), b = end(a); return k => set(Lerp(a, b, k)); });
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
            return d;
        }

        static Color WithAlpha(Color c, float a) { c.a = a; return c; }

        // Fades
        /// <summary>Fades a UI Text or Image.</summary>
        public static Tweener DOFade(this Graphic t, float end, float duration)
        { return Float(t, () => t.color.a, a => t.color = WithAlpha(t.color, a), end, duration); }

        public static Tweener DOFade(this SpriteRenderer t, float end, float duration)
        { return Float(t, () => t.color.a, a => t.color = WithAlpha(t.color, a), end, duration); }

        /// <summary>Tweens the volume.</summary>
        public static Tweener DOFade(this AudioSource s, float end, float duration)
        { return Float(s, () => s.volume, v => s.volume = v, end, duration); }

        public static Tweener DOPitch(this AudioSource s, float end, float duration)
        { return Float(s, () => s.pitch, v => s.pitch = v, end, duration); }

        // Moves
        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        { return Vec(t, () => t.position, v => t.position = v, a => end, duration); }

        public static Tweener DOMoveX(this Transform t, float end, float duration)
        { return Float(t, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; }, end, duration); }

        public static Tweener DOMoveY(this Transform t, float end, float duration)
        { return Float(t, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, end, duration); }

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
        { return Float(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, end, duration); }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        { return Float(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, end, duration); }

        /// <summary>Moves by a relative amount, adding only its own change each frame so other moves blend in.</summary>
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float duration)
        {
            return new Tweener(t, duration, () =>
            {
                Vector3 done = Vector3.zero;
                return k => { Vector3 now = by * k; t.position = t.position + (now - done); done = now; };
            });
        }

        // Scale and rotation
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        { return Vec(t, () => t.localScale, v => t.localScale = v, a => end, duration); }

        /// <summary>Rotates to the given euler angles the short way round on each axis.</summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float duration)
        {
            return Vec(t, () => t.eulerAngles, v => t.eulerAngles = v,
                a => a + new Vector3(DeltaAngle(a.x, end.x), DeltaAngle(a.y, end.y), DeltaAngle(a.z, end.z)),
                duration);
        }

        /// <summary>Swings the scale out by punch and back, with vibrato swings of shrinking size
        /// (elasticity 0..1 sets how far each swing overshoots to the other side); ends exactly at the start scale.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new Tweener(t, duration, () =>
            {
                Vector3 start = t.localScale;
                float[] pts = PunchPoints(vibrato, Math.Min(1f, Math.Max(0f, elasticity)));
                return k => t.localScale = start + punch * Sample(pts, k);
            });
        }

        // Multipliers of the punch at evenly spaced times: 0, +1, -e*..., +..., 0.
        static float[] PunchPoints(int vibrato, float elasticity)
        {
            int v = Math.Max(1, vibrato);
            var pts = new List<float> { 0f };
            for (int i = 0; i < v; i++)
            {
                pts.Add(1f - (float)i / v);
                pts.Add(-elasticity * (1f - (i + 0.5f) / v));
            }
            pts.Add(0f);
            return pts.ToArray();
        }

        static float Sample(float[] pts, float k)
        {
            if (k >= 1f) return pts[pts.Length - 1];
            if (k <= 0f) return pts[0];
            float x = k * (pts.Length - 1);
            int i = (int)x;
            float f = x - i, s = f * f * (3f - 2f * f);
            return pts[i] + (pts[i + 1] - pts[i]) * s;
        }

        // Killing by target
        public static int DOKill(this Component target) { return DOTween.Kill(target); }
    }

    /// <summary>The easing curves (standard Penner equations).</summary>
    static class Easing
    {
        const float PI = (float)Math.PI;

        static float Pow(float x, float p) { return (float)Math.Pow(x, p); }
        static float In(float t, float p) { return Pow(t, p); }
        static float Out(float t, float p) { return 1f - Pow(1f - t, p); }
        static float InOut(float t, float p) { return t < 0.5f ? Pow(2f, p - 1f) * Pow(t, p) : 1f - Pow(-2f * t + 2f, p) / 2f; }

        public static float Evaluate(Ease e, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (e)
            {
                case Ease.OutSine: return (float)Math.Sin(t * PI / 2f);
                case Ease.InQuad: return In(t, 2); case Ease.OutQuad: return Out(t, 2);
                case Ease.InCubic: return In(t, 3); case Ease.OutCubic: return Out(t, 3); case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4); case Ease.OutQuart: return Out(t, 4);
                case Ease.InQuint: return In(t, 5); case Ease.OutQuint: return Out(t, 5);
                case Ease.OutExpo: return 1f - Pow(2f, -10f * t);
                default: return t;
            }
        }
    }
}
