/*
 * Drives the room's materials, fading their opacity when the room is hidden or shown and tinting
 * the walls and floor, optionally in a flashing cycle. Show and Hide toggle the room UI object and
 * start an eased fade from the current opacity toward 1 or 0. Each frame, UpdateFade applies the
 * interpolated value until the curve reaches 1. Because of ExecuteInEditMode, Update also runs in
 * the editor, where keys H and S hide and show the room. Start, application pause and quit all
 * reset the materials to full opacity and white.
 */
namespace ValroLin.UI
{
    using UnityEngine;
    using ValroLin.Utility;

    [ExecuteInEditMode]
    public class Room : MonoBehaviour
    {
        [Header("Materials")]
        [SerializeField]
        protected Material floorMaterial;
        [SerializeField]
        protected Material wallMaterial;
        [SerializeField]
        protected Material matteDarkMaterial;
        [SerializeField]
        protected Material matteMaterial;
        [SerializeField]
        protected Material metalMaterial;
        [SerializeField]
        protected Material logoMaterial;
        [SerializeField]
        protected Material lightMaterial;

        [Header("Color")]
        [SerializeField]
        protected Color roomFlashingColor;

        [Header("Float")]
        [SerializeField]
        [Range(-1f, 1f)]
        protected float roomDirection;

        [Header("Other")]
        [SerializeField]
        protected GameObject roomUIGameObject;

        /// <summary>
        /// isVisible starts true and currentValue starts at 1, matching the fully opaque state that
        /// Start applies.
        /// </summary>
        protected bool isVisible = true;
        protected bool isAnimating;
        protected bool isFlashing;
        /// <summary>
        /// Holds the last opacity applied, so a fade reversed partway through continues from where
        /// it was rather than jumping.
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
            SetRoomOpacity(1f);

            SetRoomColor(Color.white);
        }

        protected void Update()
        {
            UpdateFade();

            // Keyboard shortcuts are checked every frame; they go through Hide and Show, so their
            // guards ignore repeated presses.
            if (UnityEngine.Input.GetKeyDown(KeyCode.H))
            {
                Debug.Log("Hiding Room");
                Hide();
            }

            if (UnityEngine.Input.GetKeyDown(KeyCode.S))
            {
                Debug.Log("Showing Room");
                Show();
            }

            if(!UnityEngine.Application.isPlaying)
            {
            }

            if(isFlashing)
            {
                // The ping-pong runs at double speed, so each white-to-flash-to-white cycle lasts
                // one second, counted from the start time, so flashing begins at white.
                float pingPongValue = Mathf.PingPong((Time.time - flashingStartTime) * 2, 1);

                SetRoomColor(Color.Lerp(Color.white, roomFlashingColor, pingPongValue));
            }
        }

        protected void OnApplicationPause(bool value)
        {
            // Material edits act on the assets themselves, so pause and quit put them back to
            // opaque white.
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
            // Returning early stops a repeated Show from restarting a fade that is already running
            // or finished.
            if (isVisible)
                return;

            SetVisible(true);

            // For example, Hide at opacity 1 fades 1 to 0; calling Show when the fade is at 0.4
            // then fades 0.4 to 1.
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

            roomUIGameObject.SetActive(value);
        }

        protected void StartFade()
        {
            isAnimating = true;
            // A new curve is built for every fade; UpdateFade evaluates it at Time.time directly,
            // not at the time since the fade began.
            animationCurve = Utility.GetCurve_Ease(FADE_DURATION);
        }

        protected void UpdateFade()
        {

            if (isAnimating)
            {
                // The curve value is the interpolation fraction, so the fade's timing comes
                // entirely from how the curve was built.
                float timePercent = animationCurve.Evaluate(Time.time);

                currentValue = Mathf.Lerp(startValue, endValue, timePercent);

                SetRoomOpacity(currentValue);

                // The fade stops on the curve's value, not on elapsed time, and the last frame
                // applies endValue exactly once the value is 1.
                if (timePercent >= 1)
                {
                    isAnimating = false;
                }
            }
        }

        protected void SetRoomOpacity(float opacity)
        {
            // Matte and metal materials get pure white with the given alpha, so any tint they had
            // is replaced.
            var color = Color.white;
            color.a = opacity;

            matteMaterial.color = color;
            metalMaterial.color = color;

            // Wall, floor and logo fade through the _AlphaMultiplier shader float, leaving their
            // colour free for SetRoomColor and flashing.
            SetAlphaMultiplier(wallMaterial, opacity);
            SetAlphaMultiplier(floorMaterial, opacity);
            SetAlphaMultiplier(logoMaterial, opacity);

            // The light material keeps its own RGB; only its alpha follows the opacity.
            var lightColor = lightMaterial.color;
            lightColor.a = opacity;

            lightMaterial.color = lightColor;
        }

        public void SetRoomColor(Color color)
        {
            wallMaterial.color = color;
            floorMaterial.color = color;

            // The direction value from the inspector is pushed to both shaders on every colour
            // change, so editing it shows up on the next colour update.
            wallMaterial.SetFloat("_Direction", roomDirection);
            floorMaterial.SetFloat("_Direction", roomDirection);
        }

        


        protected void SetAlphaMultiplier(Material material, float opacity)
        {
            material.SetFloat("_AlphaMultiplier", opacity);

        }

        public void SetFlashing(bool value)
        {
            isFlashing = value;

            if(value)
            {
                // Restarting the clock makes each flashing run begin at white.
                flashingStartTime = Time.time;
            }
            else
            {
                // Stopping restores white; without this the walls and floor would keep whatever
                // tint the last flashing frame set.
                SetRoomColor(Color.white);
            }
        }
    }
}
