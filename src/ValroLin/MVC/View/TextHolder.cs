/*
 * Shows a label in a UI Text and scales an anchor transform by how far its item is docked or
 * selected. SetText turns a few fixed category keys into spaced words, capitalises the result,
 * cuts it to a single line of 20 characters and shrinks the font as the text gets longer.
 * SetDockPercentSelected ignores calls for the first half second after Awake, then scales the
 * anchor between 85% and 100% of its base scale.
 */
namespace ValroLin.MVC.View
{
    using UnityEngine;
    using UnityEngine.UI;
    using UIPrimitives;
    using ValroLin.Utility;

    public class TextHolder : MonoBehaviour
    {
        [SerializeField]
        protected Text text;

        [SerializeField]
        protected Transform anchorTransform;

        protected UICircle myUICircle;

        /// <summary>
        /// theta, dockIndex and myUICircle are not read or written anywhere in this class.
        /// </summary>
        protected float theta;

        protected float dockIndex;

        protected Vector3 startLocalScale;

        protected float startTime;

        protected readonly float ANIMATION_DURATION = 0.5f;
        protected readonly float CIRCLE_ANGLE_OFFSET = -10f;

        protected void Awake()
        {
            startLocalScale = anchorTransform.localScale;
            // The base scale used by SetDockPercentSelected ends up as Vector3.one, whatever scale
            // the anchor had in the scene.
            startLocalScale = Vector3.one;

            // Marks the start of the ANIMATION_DURATION window during which dock scaling is
            // ignored.
            startTime = Time.time;
        }

        protected void Start()
        {
        }

        protected void Update()
        {
        }



        public void SetCount(int count)
        {
            if(count == 0)
            {
                return;
            }
        }

        public void SetText(string value)
        {
            // A null label is shown as "Untitled" and then goes through the same capitalise and
            // truncate steps.
            if (value == null)
                value = "Untitled";

            if(value == "Realestate")
            {
                value = "Real Estate";
            }
            if(value == "Mostpopular")
            {
                value = "Most Popular";
            }
            if(value == "Liveevents")
            {
                value = "Live Events";
            }

            value = StringExtension.Capitalize(value);

            text.text = Utility.TruncateSingleLine(value, 20);

            // Integer division gives a step of one point for every two characters: 20 characters
            // give 46 - 10 = 36, and 5 characters give 46 - 2 = 44.
            text.fontSize = 46 - text.text.Length / 2;
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        public void SetDockPercentSelected(float percent)
        {
            // Calls made within 0.5 s of Awake leave the scale untouched, and later calls do not
            // replay them.
            if (Time.time - startTime < ANIMATION_DURATION)
                return;

            // The percent is not clamped: 0 gives 0.85, 0.5 gives 0.925 and 1 gives 1.0 times the
            // base scale.
            anchorTransform.localScale = startLocalScale * (0.85f + percent * 0.15f);
        }
    }
}
