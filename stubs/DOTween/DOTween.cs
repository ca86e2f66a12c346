// Stand-in for the DOTween library (DG.Tweening): linear tweens of positions, rotations, scales and
// sprite colours, run each frame from a kept MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode
    {
        Fast,
        WorldAxisAdd
    }

    /// <summary>
    /// Starts after its delay, taking its start values then; replays them for each loop (-1: for
    /// ever) and completes after the last.
    /// </summary>
    public class Tween
    {
        internal Component target;
        internal float duration, delay, elapsed;
        internal int loops = 1, loopsDone;
        internal bool started, paused, killed;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        TweenCallback onStart, onComplete;

        public Tween OnStart(TweenCallback action)
        {
            onStart = action;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        internal void Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (!started)
            {
                if (elapsed < delay)
                {
                    return;
                }
                elapsed -= delay;
                started = true;
                apply = begin();
                onStart?.Invoke();
            }
            while (elapsed >= duration)
            {
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    apply(1f);
                    killed = true;
                    onComplete?.Invoke();
                    return;
                }
                elapsed -= duration;
            }
            apply(elapsed / duration);
        }
    }

    /// <summary>Runs the tweens; kept across scene loads.</summary>
    class TweenRunner : MonoBehaviour
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static Tween Add(Component target, float duration, Func<Action<float>> begin)
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject runnerObject = new GameObject("[DOTween]");
                DontDestroyOnLoad(runnerObject);
                runner = runnerObject.AddComponent<TweenRunner>();
            }
            Tween tween = new Tween { target = target, duration = duration, begin = begin };
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target != null && !tween.killed && !tween.paused)
                {
                    tween.Step(Time.deltaTime);
                }
            }
            tweens.RemoveAll(tween => tween.killed || tween.target == null);
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Every tween here moves linearly, unlike DOTween, whose default ease is OutQuad.
        /// </summary>
        static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return from + (to - from) * t;
        }

        static Tween Move(Transform target, bool local, float duration, Func<Vector3, float, Vector3> at)
        {
            return TweenRunner.Add(target, duration, () =>
            {
                Vector3 start = local ? target.localPosition : target.position;
                return t =>
                {
                    if (local)
                    {
                        target.localPosition = at(start, t);
                    }
                    else
                    {
                        target.position = at(start, t);
                    }
                };
            });
        }

        static Vector3 Jump(Vector3 start, Vector3 end, float jumpPower, int numJumps, float t)
        {
            return Lerp(start, end, t) + new Vector3(0f, jumpPower * Math.Abs((float)Math.Sin(Math.PI * numJumps * t)), 0f);
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Move(target, false, duration, (start, t) => Lerp(start, endValue, t));
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return Move(target, false, duration, (start, t) => new Vector3(start.x + (endValue - start.x) * t, target.position.y, target.position.z));
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Move(target, true, duration, (start, t) => new Vector3(start.x + (endValue - start.x) * t, target.localPosition.y, target.localPosition.z));
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Move(target, true, duration, (start, t) => new Vector3(target.localPosition.x, start.y + (endValue - start.y) * t, target.localPosition.z));
        }

        /// <summary>Arcs numJumps times, jumpPower high, on the way to endValue.</summary>
        public static Tween DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Move(target, false, duration, (start, t) => Jump(start, endValue, jumpPower, numJumps, t));
        }

        public static Tween DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Move(target, true, duration, (start, t) => Jump(start, endValue, jumpPower, numJumps, t));
        }

        static Tween Rotate(Transform target, float duration, Func<Vector3, float, Vector3> at)
        {
            return TweenRunner.Add(target, duration, () =>
            {
                Vector3 start = target.rotation.eulerAngles;
                return t => target.rotation = Quaternion.Euler(at(start, t));
            });
        }

        /// <summary>Fast turns the shorter way to the angles; WorldAxisAdd adds them.</summary>
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, duration, (start, t) =>
            {
                Vector3 turn = mode == RotateMode.WorldAxisAdd ? endValue : Quaternion.Euler(endValue - start + new Vector3(180f, 180f, 180f)).eulerAngles - new Vector3(180f, 180f, 180f);
                return start + turn * t;
            });
        }

        /// <summary>Swings vibrato times each way and ends where it started.</summary>
        public static Tween DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            // The randomness argument is ignored here: the shake is a fixed sine that swings back
            // and forth on the strength axes. DOTween shakes in randomised directions.
            return Rotate(target, duration, (start, t) => t >= 1f ? start : start + strength * ((float)Math.Sin(2 * Math.PI * vibrato * t) * (fadeOut ? 1f - t : 1f)));
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return TweenRunner.Add(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return t => target.localScale = Lerp(start, new Vector3(endValue, endValue, endValue), t);
            });
        }

        public static Tween DOScaleY(this Transform target, float endValue, float duration)
        {
            return TweenRunner.Add(target, duration, () =>
            {
                float start = target.localScale.y;
                return t => target.localScale = new Vector3(target.localScale.x, start + (endValue - start) * t, target.localScale.z);
            });
        }

        public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return TweenRunner.Add(target, duration, () =>
            {
                Color start = target.color;
                return t => target.color = Color.Lerp(start, endValue, t);
            });
        }

        public static void DOKill(this Component target)
        {
            TweenRunner.tweens.FindAll(tween => tween.target == target).ForEach(tween => tween.killed = true);
        }

        public static void DOPause(this Component target)
        {
            TweenRunner.tweens.FindAll(tween => tween.target == target).ForEach(tween => tween.paused = true);
        }

        /// <summary>Replays each tween of the target from its start values.</summary>
        public static void DORestart(this Component target)
        {
            foreach (Tween tween in TweenRunner.tweens.FindAll(tween => tween.target == target))
            {
                tween.paused = false;
                tween.elapsed = 0f;
                tween.loopsDone = 0;
                tween.apply?.Invoke(0f);
            }
        }
    }
}
