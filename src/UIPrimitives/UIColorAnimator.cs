using UnityEngine;
using UnityEngine.UI;

namespace UIPrimitives
{
    /// <summary>
    /// Animates the colour of a UI graphic, by default the one on this object.
    /// </summary>
    public class UIColorAnimator : UIAnimation_Base
    {
        public void AddColorStartAnimation(Graphic graphic, Color start, Color end, float duration, UIAnimationUtility.EaseType easeType, int loops, LoopType loopType)
        {
            if (graphic == null) graphic = GetComponent<Graphic>();
            AddAnimation("color", t => graphic.color = Color.Lerp(start, end, t), duration, easeType, null, null, loops, loopType);
        }
    }
}
