// Stand-in for DOTween's Tween, Tweener and Sequence: linear tweens ticked each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal bool unscaled;
        internal bool killed;
        internal bool inSequence;
        internal int loops = 1;
        private float elapsed;
        private int doneLoops;

        internal abstract float Duration { get; }
        internal abstract bool TargetGone { get; }
        internal abstract void Goto(float time);

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete && !TargetGone)
            {
                Goto(Duration);
            }
            killed = true;
        }

        internal bool Tick(float dt)
        {
            if (TargetGone)
            {
                return true;
            }
            float duration = Duration;
            elapsed += dt;
            while (elapsed >= duration)
            {
                doneLoops++;
                if (duration <= 0 || (loops >= 0 && doneLoops >= loops))
                {
                    Goto(duration);
                    return loops >= 0;
                }
                elapsed -= duration;
            }
            Goto(elapsed);
            return false;
        }
    }

    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly UnityEngine.Object target;
        private readonly Action begin;
        private readonly Action<float> apply;
        private bool begun;

        internal Tweener(float duration, UnityEngine.Object target, Action begin, Action<float> apply)
        {
            this.duration = duration;
            this.target = target;
            this.begin = begin;
            this.apply = apply;
            DOTween.Add(this);
        }

        internal override float Duration => duration;

        internal override bool TargetGone => (object)target != null && target == null;

        internal override void Goto(float time)
        {
            if (!begun)
            {
                begun = true;
                begin();
            }
            // Progress is applied linearly; DOTween's default ease is OutQuad, which this stub
            // does not reproduce.
            apply(duration > 0 ? Mathf.Min(time / duration, 1f) : 1f);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> parts = new List<Tween>();
        private int current;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        internal override float Duration
        {
            get
            {
                float total = 0;
                foreach (var part in parts)
                {
                    total += part.Duration;
                }
                return total;
            }
        }

        internal override bool TargetGone => parts.Exists(p => p.TargetGone);

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            parts.Add(t);
            return this;
        }

        internal override void Goto(float time)
        {
            if (parts.Count == 0)
            {
                return;
            }
            int index = 0;
            float start = 0;
            while (index < parts.Count - 1 && time >= start + parts[index].Duration)
            {
                start += parts[index].Duration;
                index++;
            }
            if (index < current)
            {
                current = 0;
            }
            for (; current < index; current++)
            {
                parts[current].Goto(parts[current].Duration);
            }
            parts[index].Goto(time - start);
        }
    }

    internal sealed class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            for (int i = 0; i < tweens.Count; i++)
            {
                var t = tweens[i];
                if (!t.killed && !t.inSequence && t.Tick(t.unscaled ? unscaled : scaled))
                {
                    t.killed = true;
                }
            }
            tweens.RemoveAll(t => t.killed || t.inSequence);
        }
    }
}
