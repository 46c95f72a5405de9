/*
 * Follows the same show, hide, fade and flashing flow as the room component, with keys H and S
 * calling Hide and Show while ExecuteInEditMode also runs Update in the editor. Show and Hide
 * toggle both the theater UI object and the logo object, then start an eased fade from the current
 * value toward 1 or 0. The opacity and colour hooks that fading and flashing call have empty
 * bodies, so fading and flashing update only this component's fields.
 */
namespace ValroLin.UI
{
    using UnityEngine;
    using ValroLin.Utility;

    [ExecuteInEditMode]
    public class Theater : MonoBehaviour
    {
        [Header("Color")]
        [SerializeField]
        protected Color theaterFlashingColor;

        [Header("Float")]
        [SerializeField]
        [Range(-1f, 1f)]
        protected float theaterDirection;

        [Header("Other")]
        [SerializeField]
        protected GameObject theaterUIGameObject;

        [SerializeField]
        protected GameObject theaterLogoObject;

        /// <summary>
        /// isVisible starts true and currentValue starts at 1, so the first Hide fades from 1 to 0
        /// and the first Show is ignored.
        /// </summary>
        protected bool isVisible = true;
        protected bool isAnimating;
        protected bool isFlashing;
        /// <summary>
        /// Holds the last faded value, so a Show or Hide during a running fade starts from the
        /// midway value rather than from an end.
        /// </summary>
        protected float currentValue = 1f;
        protected float startValue;
        protected float endValue;
        protected float flashingStartTime;
        protected AnimationCurve animationCurve;

        private readonly float FADE_DURATION = 2f;

        protected void Awake()
        {

        }

        protected void Start()
        {
        }

        protected void Update()
        {
            UpdateFade();

            if (UnityEngine.Input.GetKeyDown(KeyCode.H))
            {
                Hide();
            }

            if (UnityEngine.Input.GetKeyDown(KeyCode.S))
            {
                Show();
            }

            if (!UnityEngine.Application.isPlaying)
            {
            }

            if (isFlashing)
            {
                // At double speed, a full white-to-flash-to-white cycle takes one second, counted
                // from the time flashing was switched on.
                float pingPongValue = Mathf.PingPong((Time.time - flashingStartTime) * 2, 1);

                SetRoomColor(Color.Lerp(Color.white, theaterFlashingColor, pingPongValue));
            }
        }

        protected void OnApplicationPause(bool value)
        {
            SetRoomOpacity(1f);

            SetRoomColor(Color.white);
        }

        protected void OnApplicationQuit()
        {
            SetRoomOpacity(1f);

            SetRoomColor(Color.white);
        }

        public void Show()
        {
            // The guard stops a repeated Show from restarting a fade that is already under way.
            if (isVisible)
                return;

            SetVisible(true);

            startValue = currentValue;
            endValue = 1f;
            StartFade();
        }

        public void Hide()
        {
            if (!isVisible)
                return;

            SetVisible(false);

            startValue = currentValue;
            endValue = 0;
            StartFade();
        }

        protected void SetVisible(bool value)
        {
            isVisible = value;

            theaterUIGameObject.SetActive(value);

            // The logo follows visibility together with the UI object, so both appear and
            // disappear at once, at the start of a fade rather than its end.
            theaterLogoObject.SetActive(value);
        }

        protected void StartFade()
        {
            isAnimating = true;
            // A new curve is built for every fade and evaluated at Time.time, so its keys decide
            // when the fade finishes.
            animationCurve = Utility.GetCurve_Ease(FADE_DURATION);
        }

        protected void UpdateFade()
        {

            if (isAnimating)
            {
                float timePercent = animationCurve.Evaluate(Time.time);

                currentValue = Mathf.Lerp(startValue, endValue, timePercent);

                SetRoomOpacity(currentValue);

                // The fade ends when the curve's value reaches 1, at which point currentValue
                // equals endValue.
                if (timePercent >= 1)
                {
                    isAnimating = false;
                }
            }
        }

        protected void SetRoomOpacity(float opacity)
        {
        }

        public void SetRoomColor(Color color)
        {
        }




        protected void SetAlphaMultiplier(Material material, float opacity)
        {
            material.SetFloat("_AlphaMultiplier", opacity);

        }

        public void SetFlashing(bool value)
        {
            isFlashing = value;

            if (value)
            {
                // Resetting the start time makes each flashing run begin from white.
                flashingStartTime = Time.time;
            }
            else
            {
                SetRoomColor(Color.white);
            }
        }
    }
}
