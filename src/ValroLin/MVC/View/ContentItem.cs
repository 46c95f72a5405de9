/*
 * Drives one content tile: it shows the tile's name and thumbnail, animates its active, selected
 * and gaze-focus states, plays a sound and reports back when the tile is clicked, and positions
 * its caption in one of four corners. A caller assigns ContentViewModel and then calls Spawn,
 * which downloads the thumbnail and sets the caption text. Despawn releases the thumbnail, clears
 * selection and focus, and hands back the GameObject. The Animator's "IsActive" bool is written by
 * SetActive, SetSelected and the CategoryMover push-back handler, so whichever runs last decides
 * it. The isTextureLoaded and isTextureSet flags keep each download and texture release from
 * happening twice.
 */
using System;
using UnityEngine;
using ValroLin.MVC.Controller;
using UnityEngine.UI;
using ValroLin.Services;
using ValroLin.UI;
using ValroLin.Input;
using UnityEngine.EventSystems;

namespace ValroLin.MVC.View
{
    public class ContentItem : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
    {
        #region Constants

        public enum TextPosition
        {
            TopLeft = 0,
            TopRight,
            BottomLeft,
            BottomRight
        }

        /// <summary>
        /// Caption box positions used by SetTextCorner: left corners sit at x -2.5 and right
        /// corners at x +2.5, with y +0.5 for top and -0.5 for bottom, and a small negative z.
        /// </summary>
        private Vector3 BottomLeft = new Vector3(-2.5f, -0.5f, -0.002f);
        private Vector3 TopLeft = new Vector3(-2.5f, 0.5f, -0.002f);

        private Vector3 TopRight = new Vector3(2.5f, 0.5f, -0.002f);
        private Vector3 BottomRight = new Vector3(2.5f, -0.5f, -0.002f);

        /// <summary>
        /// Anchor and pivot pairs for each caption corner; SetTextCorner copies each set onto the
        /// caption's RectTransform.
        /// </summary>
        private Vector2 anchorMin_TopLeft = new Vector2(1f, 0f);
        private Vector2 anchorMax_TopLeft = new Vector2(1f, 0f);
        private Vector2 pivot_TopLeft = new Vector2(.5f, .5f);

        private Vector2 anchorMin_TopRight = new Vector2(0f, 0f);
        private Vector2 anchorMax_TopRight = new Vector2(0f, 0f);
        private Vector2 pivot_TopRight = new Vector2(.5f, .5f);

        private Vector2 anchorMin_BottomLeft = new Vector2(1f, 1f);
        private Vector2 anchorMax_BottomLeft = new Vector2(1f, 1f);
        private Vector2 pivot_BottomLeft = new Vector2(.5f, .5f);

        private Vector2 anchorMin_BottomRight = new Vector2(0f, 1f);
        private Vector2 anchorMax_BottomRight = new Vector2(0f, 1f);
        private Vector2 pivot_BottomRight = new Vector2(.5f, .5f);

        /// <summary>
        /// Gradient offsets for the two bottom corners; the reset pair puts the gradient back to
        /// zero offsets for the top corners and for ResetGradientTextState.
        /// </summary>
        private Vector2 left_bottom_BottomLeft = new Vector2(0f, 2f);
        private Vector2 right_top_BottomLeft = new Vector2(0f, 0f);

        private Vector2 left_bottom_BottomRight = new Vector2(0f, 2f);
        private Vector2 right_top_BottomRight = new Vector2(0f, 0f);

        private Vector2 reset_left_bottom = new Vector2(0f, 0f);
        private Vector2 reset_right_top = new Vector2(0f, 0f);
        #endregion

        #region Editor Properties

        [SerializeField]
        private AudioClip selectedClip;

        private AudioSource audioSource;
        private Collider contentItemCollider;
        private Animator itemAnimator;

        [SerializeField]
        private Text itemText;

        [SerializeField]
        private ScrollingText scrollingText;

        [SerializeField]
        private RawImage thumbnailImage;

        [SerializeField]
        private GazeButton button;

        [SerializeField]
        private GameObject gradient;

        [SerializeField]
        public GameObject loadingSpinner;

        public Text currentStopMarker;

        #endregion

        #region Editor Accessors

        /// <summary>
        /// Set in Awake from the image's starting texture; UnloadTexture compares against it so the
        /// default is never destroyed and is put back on release.
        /// </summary>
        public Texture defaultTexture;

        public ContentViewModel previousContentViewModel
        {
            get;
            set;
        }

        public ContentViewModel nextContentViewModel
        {
            get;
            set;
        }

        #endregion

        #region Properties

        private Texture contentTexture;
        private ContentViewModel contentViewModel;

        /// <summary>
        /// isTextureLoaded means a load was requested for the current content; isTextureSet means a
        /// downloaded texture is actually on the image and must be destroyed on release.
        /// </summary>
        private bool isTextureLoaded;
        private bool isTextureSet;

        public bool IsTextureLoaded
        {
            get
            {
                return isTextureLoaded;
            }
        }

        public bool IsTextureSet
        {
            get
            {
                return isTextureSet;
            }
        }

        /// <summary>
        /// The base class returns null.
        /// </summary>
        public virtual string MediaResourcePath
        {
            get { return null; }
        }

        #endregion

        #region Accessors

        public ContentViewModel ContentViewModel
        {
            get { return contentViewModel; }
            set { contentViewModel = value; }
        }

        private float selectedPercent;

        #endregion

        #region Member Variables

        private bool isFocused;

        private int currentState = -1;

        protected readonly float SNAP_TIME = 0.002f;

        public bool isActive = false;

        public bool isSelected = false;

        public bool showMarker = false;

        private Action<ContentItem> selectedAction;

        #endregion

        #region Accessors

        public Action<ContentItem> SelectedAction
        {
            set { selectedAction = value; }
        }

        public Action<bool> FocusHandler
        {
            get;
            set;
        }

        #endregion

        #region Unity Lifecycle

        /// <summary>
        /// Needs an AudioSource on this object, a MeshRenderer on loadingSpinner and an assigned
        /// thumbnailImage; without them these lines throw. The button is optional, and if present
        /// its clicks are routed to OnSelected.
        /// </summary>
        void Awake()
        {
            if (button != null)
            {
                button.ClickHandler = OnSelected;
            }

            audioSource = GetComponent<AudioSource>();
            audioSource.clip = selectedClip;

            contentItemCollider = GetComponentInChildren<Collider>();

            itemAnimator = GetComponent<Animator>();

            loadingSpinner.GetComponent<MeshRenderer>().enabled = true;

            defaultTexture = thumbnailImage.mainTexture;

            CategoryMover.OnPushBack += CategoryMover_OnPushBack;
        }

        void View_OnMenuViewChanged(bool isShowing)
        {
            OnEnable();
        }

        /// <summary>
        /// When the category is pushed back every item turns inactive; when it comes forward only
        /// items flagged isActive turn active again.
        /// </summary>
        void CategoryMover_OnPushBack(bool isPushed)
        {
            if (itemAnimator != null)
            {
                itemAnimator.SetBool("IsActive", !isPushed && isActive);
            }
        }

        /// <summary>
        /// Reapplies the stored flags to the Animator on each enable. SetSelected runs after
        /// SetActive so that a selected item's "IsActive" value wins. The spinner renderer is
        /// switched back on while no thumbnail has been loaded.
        /// </summary>
        void OnEnable()
        {
            SetActive(isActive);
            if (isSelected) {
                SetSelected (isSelected);
            }
            if(!isTextureLoaded)
                loadingSpinner.GetComponent<MeshRenderer>().enabled = true;
        }
        #endregion

        void Update()
        {
            if (UnityEngine.Input.GetKeyUp(KeyCode.Space) && itemAnimator != null)
            {
                itemAnimator.SetBool("Despawning", true);
                Debug.Log(itemAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            }
        }

        /// <summary>
        /// Does not restart the clip if it is still playing, so quick repeated selections play it
        /// once.
        /// </summary>
        public void Select()
        {
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }

        #region Instance Methods

        /// <summary>
        /// Rewrites the view model's Text in place, removing every ".mp4", so "intro.mp4" becomes
        /// "intro" both in the caption and in the model. Needs ContentViewModel to be assigned.
        /// </summary>
        protected void UpdateText()
        {
            contentViewModel.Text = contentViewModel.Text.Replace(".mp4", string.Empty);
            itemText.gameObject.transform.localRotation = Quaternion.identity;
            scrollingText.SetText(contentViewModel.Text);
        }

        public void ResetGradientTextState()
        {
            this.gradient.GetComponent<RectTransform>().offsetMin = reset_left_bottom;
            this.gradient.GetComponent<RectTransform>().offsetMax = reset_right_top;
        }

        /// <summary>
        /// ContentViewModel must be assigned first, since LoadTexture reads its ThumbnailURL and
        /// UpdateText reads its Text. The rotations are reset to identity so that a gradient
        /// flipped earlier by SetTextCorner starts out upright again.
        /// </summary>
        public void Spawn()
        {
            this.transform.rotation = Quaternion.identity;
            this.gradient.transform.rotation = Quaternion.identity;
            this.itemText.transform.localRotation = Quaternion.identity;
            LoadTexture();
            UpdateText();
            isSelected = false;
            SetFocused(false);
        }

        /// <summary>
        /// Clearing isTextureLoaded in UnloadTexture also makes any download reply that is still
        /// pending get ignored. The marker is hidden directly here, not through ShowMarker.
        /// </summary>
        public GameObject Despawn()
        {
            UnloadTexture();
            isSelected = false;
            showMarker = false;
            SetFocused(false);
            this.currentStopMarker.gameObject.SetActive(false);
            return this.gameObject;
        }

        /// <summary>
        /// The callback set through SelectedAction runs before the click sound plays.
        /// </summary>
        public void OnSelected(GazeButton button)
        {
            if (selectedAction != null)
            {
                selectedAction(this);
            }
            Select();
        }

        private void LoadTexture()
        {
            if (isTextureLoaded) return;

            // Marked loaded before the request finishes so a second Spawn does not start a
            // duplicate download. A URL not starting with "http" leaves the flag set with no
            // download and the spinner still on, until Despawn clears it. A reply that comes after
            // Despawn, or for the tile's earlier content, is dropped.
            isTextureLoaded = true;
            string url = contentViewModel.ThumbnailURL;
            if (url.StartsWith("http"))
            {
                DownloaderService.Instance.DownloadRawImage(url, bytes => { if (isTextureLoaded && url == contentViewModel.ThumbnailURL) TextureLoaded(bytes); });
            }
        }

        protected void TextureLoaded(byte[] resourceLoaded)
        {
            // A null result leaves the spinner visible and isTextureSet false until Despawn.
            if (resourceLoaded == null) return;
            loadingSpinner.GetComponent<MeshRenderer>().enabled = false;
            SetTexture(resourceLoaded);
        }

        /// <summary>
        /// Creates a 2x2 RGB24 texture without mipmaps as a target and puts it on the image before
        /// TextureSetter fills it with the image bytes. Because this texture differs from
        /// defaultTexture, UnloadTexture destroys it later.
        /// </summary>
        protected void SetTexture(byte[] img)
        {
            Texture2D _texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            thumbnailImage.texture = _texture;
            TextureSetter.Instance.SetTexture(img, _texture);
            isTextureSet = true;
        }

        protected virtual void UnloadTexture()
        {
            // A tile whose download is pending or failed is only marked unloaded, so the next Spawn
            // asks again and the late reply is dropped.
            if (!isTextureLoaded) return;
            isTextureLoaded = false;
            if (!isTextureSet) return;

            if (thumbnailImage.mainTexture != defaultTexture)
            {
                UnityEngine.Object.Destroy(thumbnailImage.mainTexture);
            }

            thumbnailImage.texture = defaultTexture;

            isTextureSet = false;
        }

        /// <summary>
        /// Does nothing if Awake found no collider among the children.
        /// </summary>
        protected virtual void SetColliderActive(bool value)
        {
            if (contentItemCollider != null)
            {
                contentItemCollider.enabled = value;
            }
        }

        /// <summary>
        /// A selected item sets its Animator's "IsActive" to false. The marker is updated through
        /// Invoke by method name, so renaming ShowMarker would silently stop the marker from
        /// updating.
        /// </summary>
        public void SetSelected(bool isSelected)
        {
            this.isSelected = isSelected;
            if (itemAnimator != null)
            {
                itemAnimator.SetBool("IsActive", !isSelected);
            }
            this.Invoke ("ShowMarker", 0f);
        }

        /// <summary>
        /// When the item is selected, the marker is shown only if showMarker is set; otherwise it
        /// is left as it was. When the item is not selected, the marker is always hidden.
        /// </summary>
        void ShowMarker() {
            if (isSelected) {
                if (showMarker) {
                    this.currentStopMarker.gameObject.SetActive (isSelected);
                }
            } else {
                this.currentStopMarker.gameObject.SetActive (isSelected);
            }
        }

        public void SetActive(bool isActive)
        {
            this.isActive = isActive;
            if (itemAnimator != null)
            {
                itemAnimator.SetBool("IsActive", this.isActive);
            }

        }

        /// <summary>
        /// Gaze focus drives the Animator's "selected" bool and starts or stops the caption
        /// scrolling; this is separate from isSelected.
        /// </summary>
        protected void SetFocused(bool isFocused)
        {
            if (isFocused)
            {
                scrollingText.OnFocusEnter();
            }
            else
            {
                this.scrollingText.OnFocusExit();
            }

            this.isFocused = isFocused;
            if (itemAnimator != null)
            {
                itemAnimator.SetBool("selected", isFocused);
            }
        }

        /// <summary>
        /// Stops any coroutines running on this behaviour before focusing the item.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            StopAllCoroutines();
            SetFocused(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetFocused(false);
        }

        /// <summary>
        /// The caption box is the grandparent of itemText. It must be a RectTransform, or the cast
        /// throws InvalidCastException.
        /// </summary>
        public void ActivateText(bool activate) {
            RectTransform rect = (RectTransform)(itemText.transform.parent.parent);
            rect.gameObject.SetActive (activate);
        }

        /// <summary>
        /// Left corners right-align the text and right corners left-align it. The bottom corners
        /// flip the gradient with Rotate, which adds to the gradient's current rotation, so two
        /// bottom calls in a row turn it back; Spawn resets the rotation. Top corners only reset
        /// the gradient offsets, not its rotation.
        /// </summary>
        public void SetTextCorner(TextPosition tp){
            RectTransform rect = (RectTransform)(itemText.transform.parent.parent);

            if (tp == TextPosition.TopLeft) {
                rect.anchoredPosition = TopLeft;
                rect.anchorMin = anchorMin_TopLeft;
                rect.anchorMax = anchorMax_TopLeft;
                rect.pivot = pivot_TopLeft;
                itemText.alignment = TextAnchor.MiddleRight;
                this.gradient.GetComponent<RectTransform>().offsetMin = reset_left_bottom;
                this.gradient.GetComponent<RectTransform>().offsetMax = reset_right_top;
            }
            else if (tp == TextPosition.TopRight) {
                rect.anchoredPosition = TopRight;
                rect.anchorMin = anchorMin_TopRight;
                rect.anchorMax = anchorMax_TopRight;
                rect.pivot = pivot_TopRight;
                itemText.alignment = TextAnchor.MiddleLeft;
                this.gradient.GetComponent<RectTransform>().offsetMin = reset_left_bottom;
                this.gradient.GetComponent<RectTransform>().offsetMax = reset_right_top;
            }
            else if (tp == TextPosition.BottomLeft) {
                rect.anchoredPosition = BottomLeft;
                rect.anchorMin = anchorMin_BottomLeft;
                rect.anchorMax = anchorMax_BottomLeft;
                rect.pivot = pivot_BottomLeft;
                itemText.alignment = TextAnchor.MiddleRight;
                this.gradient.transform.Rotate (new Vector3 (0, 180, 180));
                this.gradient.GetComponent<RectTransform>().offsetMin = left_bottom_BottomLeft;
                this.gradient.GetComponent<RectTransform>().offsetMax = right_top_BottomLeft;
            }
            else if (tp == TextPosition.BottomRight) {
                rect.anchoredPosition = BottomRight;
                rect.anchorMin = anchorMin_BottomRight;
                rect.anchorMax = anchorMax_BottomRight;
                rect.pivot = pivot_BottomRight;
                itemText.alignment = TextAnchor.MiddleLeft;
                this.gradient.transform.Rotate (new Vector3 (0, 180, 180));
                this.gradient.GetComponent<RectTransform>().offsetMin = left_bottom_BottomRight;
                this.gradient.GetComponent<RectTransform>().offsetMax = right_top_BottomRight;
            }
        }

        /// <summary>
        /// Toggles the spinner's GameObject, while other code toggles only its MeshRenderer, so the
        /// spinner is visible only when both are on.
        /// </summary>
        public void SetLoadingWheelActive(bool active) {
            loadingSpinner.gameObject.SetActive (active);
        }

        #endregion
    }
}
