// Stand-in for DOTween: tweens of a transform's position, path and scale run from the frame loop, on a hidden
// object's Update, with the eases the code names, and call their OnComplete at the end. A tween whose target is
// destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public enum Ease { Linear = 1, OutQuad = 6 }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
        /// <summary>
        /// Starts at OutQuad, as DOTween's default ease does; this stub has only OutQuad and
        /// Linear, and Advance runs any ease but OutQuad as linear.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
        internal float duration, elapsed;
        internal Transform target;
        internal Action<float> apply;

        internal bool Advance(float dt)
        {
            if (!target) return false;
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(ease == Ease.OutQuad ? t * (2 - t) : t);
            if (t < 1) return true;
            onComplete?.Invoke();
            return false;
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.position;
            return Runner.Add(new Tweener(), target, duration, t => target.position = Vector3.Lerp(from, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            var from = target.localScale;
            return Runner.Add(new Tweener(), target, duration, t => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, t));
        }

        // The path runs straight from waypoint to waypoint, evenly in time.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathType, pathMode and resolution are ignored, so a CatmullRom path still moves in
            // straight segments between waypoints here, where DOTween would curve it through them.
            var points = new List<Vector3> { target.position };
            points.AddRange(path);
            var tween = new TweenerCore<Vector3, Path, PathOptions> { ease = Ease.Linear };
            return Runner.Add(tween, target, duration, t =>
            {
                float at = t * (points.Count - 1);
                int i = Math.Min((int)at, points.Count - 2);
                target.position = Vector3.Lerp(points[i], points[i + 1], at - i);
            });
        }
    }

    internal class Runner : MonoBehaviour
    {
        static Runner instance;
        List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween, Transform target, float duration, Action<float> apply) where T : Tween
        {
            if (!instance) instance = new GameObject("[DOTween]").AddComponent<Runner>();
            tween.target = target;
            tween.duration = duration;
            tween.apply = apply;
            instance.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (var t in tweens.ToArray())
                if (!t.Advance(Time.deltaTime)) tweens.Remove(t);
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions { }
}
