// Stand-in for DOTween: DOScale and DORotate tweens (default ease OutQuad), run over their duration by a hidden runner object on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal Transform target;
        internal float duration, elapsed;
        internal Action<float> apply;
    }

    /// <summary>
    /// This Tweener has no settings, unlike DOTween's SetEase, OnComplete and the like, so every
    /// tween here eases OutQuad.
    /// </summary>
    public class Tweener : Tween
    {
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale, to = new Vector3(endValue, endValue, endValue);
            return DOTween.Add(target, duration, t => target.localScale = from + (to - from) * t);
        }

        /// <summary>Rotates to endValue (world Euler angles) the short way round on each axis.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.rotation.eulerAngles, change = endValue - from;
            change = new Vector3(Wrap(change.x), Wrap(change.y), Wrap(change.z));
            return DOTween.Add(target, duration, t => target.rotation = Quaternion.Euler(from + change * t));
        }

        static float Wrap(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        static DOTween()
        {
            Host.Resetting += () => { tweens.Clear(); runner = null; };
        }

        internal static Tweener Add(Transform target, float duration, Action<float> apply)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.elapsed += deltaTime;
                float t = tween.duration > 0 ? Mathf.Min(tween.elapsed / tween.duration, 1f) : 1f;
                if (tween.target != null) tween.apply(t * (2 - t));
                if (tween.target == null || t >= 1f) tweens.Remove(tween);
            }
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
