/*
 * Shows a title string in a child Text, which Awake finds and clears. SetText turns three fixed
 * category keys into spaced words and truncates the result to 30 characters before showing it.
 * AnimationOutComplete swaps the displayed text for nextText.
 */
namespace ValroLin.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UIPrimitives;
    using ValroLin.Utility;

    public class Title : MonoBehaviour
    {
        public enum AnimateDirection : int { Left, Right };

        [SerializeField]
        protected UITransformAnimator titlePivotTransformAnimator;

        protected Text titleText;

        protected bool isShowingText;

        protected string nextText;

        protected readonly float ANIMATION_DURATION = 1.0f;
        protected Vector3 RIGHT_ROT = new Vector3(0, 90, 0);
        protected Vector3 CENTER_ROT = new Vector3(0, 0, 0);
        protected Vector3 LEFT_ROT = new Vector3(0, -90, 0);

        protected void Awake()
        {
            // Finds the first Text on this object or its children; the title is blank until
            // SetText is called.
            titleText = GetComponentInChildren<Text>();
            titleText.text = string.Empty;

        }

        protected void Start()
        {
        }

        protected void Update()
        {
        }

        public void SetText(string text)
        {

            // Only these exact strings are rewritten; other values are shown as given, with no
            // capitalisation, unlike TextHolder.
            if (text == "Realestate")
            {
                text = "Real Estate";
            }
            if (text == "Mostpopular")
            {
                text = "Most Popular";
            }
            if (text == "Liveevents")
            {
                text = "Live Events";
            }

            // The title allows 30 characters, against 20 for TextHolder labels.
            text = Utility.TruncateSingleLine(text, 30);
            titleText.text = text;
        }

        protected void AnimationInComplete()
        {
        }

        protected void AnimationOutComplete()
        {
            // Shows the queued text once an outgoing animation has finished, so the change happens
            // out of view.
            titleText.text = nextText;

        }
    }
}
