/*
 * Builds scale and position tweens by passing AddAnimation a setter that lerps between captured
 * endpoints; the End variants read the current value as the start at the moment they are called.
 */
using System;
using UnityEngine;

namespace UIPrimitives
{
    /// <summary>
    /// Animates this transform's local scale and world position.
    /// </summary>
    public class UITransformAnimator : UIAnimation_Base
    {
        public void AddScaleStartAnimation(Vector3 start, Vector3 end, float duration, UIAnimationUtility.EaseType easeType, Action completeHandler, Action<float> updateHandler, int loops, LoopType loopType)
        {
            // The lerp sets localScale, relative to the parent, with the t that AddAnimation
            // passes in.
            AddAnimation("scale", t => transform.localScale = Vector3.Lerp(start, end, t), duration, easeType, completeHandler, updateHandler, loops, loopType);
        }

        public void AddScaleEndAnimation(Vector3 end, float duration, UIAnimationUtility.EaseType easeType, Action completeHandler, Action<float> updateHandler, int loops, LoopType loopType)
        {
            AddScaleStartAnimation(transform.localScale, end, duration, easeType, completeHandler, updateHandler, loops, loopType);
        }

        public void AddPositionEndAnimation(Vector3 end, float duration, UIAnimationUtility.EaseType easeType, Action completeHandler, Action<float> updateHandler, int loops, LoopType loopType)
        {
            // Position is world space, unlike the local scale above, and its start is fixed at
            // this call.
            Vector3 start = transform.position;
            AddAnimation("position", t => transform.position = Vector3.Lerp(start, end, t), duration, easeType, completeHandler, updateHandler, loops, loopType);
        }
    }
}
