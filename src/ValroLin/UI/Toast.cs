/*
 * Singleton that shows a short message in front of the main camera and fades it away. StartToast
 * cancels any running colour animations on the background and the text, places the toast at a
 * fixed horizontal distance ahead of the camera facing it, and sets the text. One frame later it
 * resizes the background from the text's size, then starts matching colour animations from visible
 * to transparent over the given duration. Start hides the toast by setting both colours to their
 * fully transparent end values.
 */
namespace ValroLin.UI
{
    using UnityEngine;
    using System.Collections;
    using UnityEngine.UI;
    using UIPrimitives;

    public class Toast : MonoSingletone<Toast>
    {
        [SerializeField]
        protected UIRect toastRect;
        [SerializeField]
        protected Text toastText;

        /// <summary>
        /// The background is 11.6% wider and 25% taller than the text; a 400 by 80 text rect gives
        /// a 446.4 by 100 background.
        /// </summary>
        protected readonly Vector2 TOAST_SIZE_MULTIPLIER = new Vector2(1.116f, 1.25f);

        protected readonly Color RECT_START_COLOR = new Color(0, 0, 0, .3f);
        protected readonly Color RECT_END_COLOR = new Color(0, 0, 0, 0);

        protected readonly Color TEXT_START_COLOR = new Color(1, 1, 1, 1f);
        protected readonly Color TEXT_END_COLOR = new Color(1, 1, 1, 0);

        protected readonly float DISTANCE_FROM_CAMERA = 1.334f;

        protected void Awake()
        {

        }

        protected void Start()
        {
            // Hides it so we don't see it.
            SetVisible(false);
        }

        protected void Update()
        {

        }

        public void StartToast(string text, float duration)
        {
            // Clearing first keeps a new toast from blending with the fade of one that is still
            // showing.
            ClearCurrentAnimations();

            SetPosition();

            StartCoroutine(SetText(text));

            StartFadeOut(duration);
        }

        protected void ClearCurrentAnimations()
        {
            toastRect.GetComponent<UIColorAnimator>().ClearAnimations();
            toastText.GetComponent<UIColorAnimator>().ClearAnimations();

        }

        protected void SetPosition()
        {
            var camForward = Camera.main.transform.forward;
            // Zeroing y keeps the toast at camera height, but the vector is not renormalised: with
            // the camera pitched 60 degrees the horizontal length is 0.5, so the toast lands 0.667
            // rather than 1.334 away.
            camForward.y = 0;

            transform.position = Camera.main.transform.position + (camForward * DISTANCE_FROM_CAMERA);
            // Turns the toast's forward axis toward the camera from wherever it was placed.
            transform.LookAt(Camera.main.transform);
        }

        protected IEnumerator SetText(string text)
        {
            toastText.text = text;

            // Waits a frame before reading the text's rect size, so any layout change caused by
            // the new string has had a chance to apply.
            yield return 0;

            toastRect.rectTransform.sizeDelta = Vector2.Scale(toastText.rectTransform.sizeDelta, TOAST_SIZE_MULTIPLIER);
        }

        protected void StartFadeOut(float duration)
        {
            // Background and text share duration, ease and loop type so both fade together,
            // starting from the same alphas that SetVisible(true) uses.
            toastRect.GetComponent<UIColorAnimator>().AddColorStartAnimation(null, RECT_START_COLOR, RECT_END_COLOR, duration, UIAnimationUtility.EaseType.easeInCirc, 0, UIAnimation_Base.LoopType.PingPong);
            toastText.GetComponent<UIColorAnimator>().AddColorStartAnimation(null, TEXT_START_COLOR, TEXT_END_COLOR, duration, UIAnimationUtility.EaseType.easeInCirc, 0, UIAnimation_Base.LoopType.PingPong);
        }

        protected void SetVisible(bool value)
        {
            if (value)
            {
                // The visible colours match the animations' start colours and the hidden colours
                // match their end colours.
                toastRect.color = RECT_START_COLOR;
                toastText.color = TEXT_START_COLOR;
            }
            else
            {
                toastRect.color = RECT_END_COLOR;
                toastText.color = TEXT_END_COLOR;
            }
        }
    }
}
