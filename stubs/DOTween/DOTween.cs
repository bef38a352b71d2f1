// Stand-in for the DOTween animation library (not available on this machine): the one tween the
// game calls, run each frame by a hidden "[DOTween]" object as the library runs its tweens. There is
// no renderer: the tween only changes the transform.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A punch: the scale swings out by the punch and back, vibrato swings in all, fading to the start value.</summary>
    public class Tweener
    {
        internal Transform target;
        internal Vector3 punch, start;
        internal float duration, elapsed;
        internal int vibrato;
        internal float elasticity;
        internal bool started;

        /// <summary>Moves the tween on by dt; false once it has ended (or its target is gone).</summary>
        internal bool Step(float dt)
        {
            if (target == null) return false;
            if (!started) { start = target.localScale; started = true; }
            elapsed += dt;
            float p = System.Math.Min(elapsed / duration, 1f);
            float wave = (float)System.Math.Sin(p * vibrato * System.Math.PI);
            if (wave < 0) wave *= elasticity;
            target.localScale = start + punch * (wave * (1f - p));
            return p < 1f;
        }
    }

    /// <summary>The library's hidden updater.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent runner;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener t)
        {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            runner.tweens.Add(t);
        }

        void Update()
        {
            tweens.RemoveAll(t => !t.Step(Time.deltaTime));
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Starts on the next frame, from the scale the target has then.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener t = new Tweener { target = target, punch = punch, duration = duration, vibrato = vibrato, elasticity = elasticity };
            DOTweenComponent.Add(t);
            return t;
        }
    }
}
