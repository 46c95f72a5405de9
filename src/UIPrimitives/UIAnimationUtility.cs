using UnityEngine;

namespace UIPrimitives
{
    /// <summary>
    /// Ease functions mapping a progress of 0..1 to an eased 0..1.
    /// </summary>
    public static class UIAnimationUtility
    {
        public enum EaseType { linear, easeInCirc, easeInExpo, easeOutSine }

        public static float Ease(EaseType easeType, float t)
        {
            switch (easeType)
            {
                case EaseType.easeInCirc: return easeInCirc(t);
                case EaseType.easeInExpo: return easeInExpo(t);
                case EaseType.easeOutSine: return easeOutSine(t);
                default: return linear(t);
            }
        }

        public static float linear(float t) { return t; }

        public static float easeInCirc(float t) { return 1f - Mathf.Sqrt(1f - t * t); }

        public static float easeInExpo(float t) { return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f)); }

        public static float easeOutSine(float t) { return Mathf.Sin(t * Mathf.PI * 0.5f); }
    }
}
