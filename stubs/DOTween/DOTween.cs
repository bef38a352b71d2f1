// Stand-in for the DOTween animation library (not available on this machine): the one tween the
// game calls. There is no renderer, so the punch ends where it began at once.
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new Tweener();
        }
    }
}
