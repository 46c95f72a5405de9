using System;
using System.Collections.Generic;
using UnityEngine;

namespace UIPrimitives
{
    /// <summary>
    /// Runs its animations each frame over Time.deltaTime. One animation per property: adding one
    /// replaces the running one of that property. An animation runs once plus its number of loops,
    /// a PingPong loop running back the other way.
    /// </summary>
    public abstract class UIAnimation_Base : MonoBehaviour
    {
        public enum LoopType { Repeat, PingPong }

        protected class Tween
        {
            public string property;
            public Action<float> apply;
            public float duration, elapsed;
            public UIAnimationUtility.EaseType easeType;
            public Action completeHandler;
            public Action<float> updateHandler;
            public int loops;
            public LoopType loopType;
            public bool reversed;
        }

        protected readonly List<Tween> tweens = new List<Tween>();

        public void ClearAnimations()
        {
            tweens.Clear();
        }

        protected void AddAnimation(string property, Action<float> apply, float duration, UIAnimationUtility.EaseType easeType, Action completeHandler, Action<float> updateHandler, int loops, LoopType loopType)
        {
            tweens.RemoveAll(tween => tween.property == property);
            tweens.Add(new Tween { property = property, apply = apply, duration = duration, easeType = easeType,
                completeHandler = completeHandler, updateHandler = updateHandler, loops = loops, loopType = loopType });
            apply(0f);
        }

        protected void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.elapsed += Time.deltaTime;
                float progress = tween.duration > 0f ? Mathf.Clamp01(tween.elapsed / tween.duration) : 1f;
                if (tween.reversed) progress = 1f - progress;

                tween.apply(UIAnimationUtility.Ease(tween.easeType, progress));
                if (tween.updateHandler != null) tween.updateHandler(progress);

                if (tween.elapsed < tween.duration) continue;
                if (tween.loops > 0)
                {
                    tween.loops--;
                    tween.elapsed = 0f;
                    if (tween.loopType == LoopType.PingPong) tween.reversed = !tween.reversed;
                }
                else
                {
                    tweens.Remove(tween);
                    if (tween.completeHandler != null) tween.completeHandler();
                }
            }
        }
    }
}
