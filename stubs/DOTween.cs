// A plain stand-in for DOTween, not DOTween itself: only the linear local path tween that
// ThunderConnectEnemy calls, moved on each frame by an engine object made at the first tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear }
    public enum PathMode { Full3D }
    public enum Ease { Linear }

    public class Tweener
    {
        readonly Transform target;
        readonly Vector3[] points;
        readonly float duration, length;
        float elapsed;
        int loops = 1;

        internal Tweener(Transform target, Vector3[] path, float duration)
        {
            this.target = target;
            this.duration = duration;
            points = new Vector3[path.Length + 1];
            points[0] = target.localPosition;
            path.CopyTo(points, 1);
            for (int i = 1; i < points.Length; i++)
                length += Vector3.Distance(points[i - 1], points[i]);
        }

        public Tweener SetEase(Ease ease) => this;

        /// <summary>-1 loops for ever; each loop starts again from the start.</summary>
        public Tweener SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        /// <summary>Moves the target along the path at one steady speed; false once the last loop has ended.</summary>
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            bool done = loops >= 0 && elapsed >= duration * System.Math.Max(loops, 1);
            float left = done ? length : elapsed % duration / duration * length;
            int segment = 1;
            while (segment < points.Length - 1 && left > Vector3.Distance(points[segment - 1], points[segment]))
                left -= Vector3.Distance(points[segment - 1], points[segment++]);
            target.localPosition = Vector3.MoveTowards(points[segment - 1], points[segment], left);
            return !done;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            TweenRunner runner = GameObject.Find("[DOTween]")?.GetComponent<TweenRunner>() ?? new GameObject("[DOTween]").AddComponent<TweenRunner>();
            Tweener tween = new Tweener(target, path, duration);
            runner.tweens.Add(tween);
            return tween;
        }
    }

    class TweenRunner : MonoBehaviour
    {
        internal List<Tweener> tweens = new List<Tweener>();

        void Update() => tweens.RemoveAll(t => !t.Advance(Time.deltaTime));
    }
}
