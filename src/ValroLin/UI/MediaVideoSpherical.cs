/*
 * Shows video media on the shared video player. Show picks a mono or stereo material setup, sets
 * alpha to 0, subscribes to player state changes, starts the video from URL[0] with this view as
 * the screen, and plays a pulsing scale tween that drives alpha. The first Ready state calls the
 * completion handler. UpdateTexture puts a given texture on one or both renderers. Hide grows the
 * object, unsubscribes and stops the video if it is still this one, then destroys the object two
 * seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UIPrimitives;
using UnityEngine;
using ValroLin.MVC.Controller;
using ValroLin.Services.Video;

namespace ValroLin.UI
{
  public class MediaVideoSpherical : MonoBehaviour, IMedia, ValroLin.Services.Video.IVideoScreen {

	  /// <summary>
	  /// Assigned to the main renderer for stereo media; the second renderer is cloned from it.
	  /// </summary>
	  public Material SteroScopicMat;
	  public Material MonoScopicMat;

	  #region Variables

    #region Readonly

    protected readonly Vector3 END_SCALE = new Vector3(1000, 1000, 1000);
    protected readonly float EXPAND_DURATION = 0.5f;

    #endregion

    #region Non-State

    protected UITransformAnimator myUITransformAnimator;
    protected Material panoramaMaterial;
    private MediaViewModel mMediaViewModel;
    private VideoPlayer mVideoPLayer;
    private VideoControl mVideoControl;

    public MeshRenderer videoRenderer;
    /// <summary>
    /// Unless set in the inspector, SetupRenderer creates this for the first stereo video and
    /// reuses it afterwards.
    /// </summary>
    public MeshRenderer secondVideoRenderer;

    private bool isUVFlipped;

    private Action<IMedia> loadingCompletedHandler;

    #endregion

    #endregion

    #region Methods

    #region Monobehaviour

    void Awake() {
      myUITransformAnimator = GetComponent<UITransformAnimator>();
      panoramaMaterial = GetComponentInChildren<Renderer>().material;
    }



    void Start() {
    }

    void Update() {
    }


    #endregion

    public void Hide() {
      Debug.logger.Log("HIDENOW");
      Destruct();
    }

    protected void Destruct() {
      StartCoroutine(FadeAndDestruct());
    }

    protected IEnumerator FadeAndDestruct() {
      transform.localScale = new Vector3(transform.localScale.x * 1.15f, transform.localScale.y * 1.15f, transform.localScale.z * 1.15f);
      // Unloading happens before the wait, so the video stops as soon as the scale-up starts.
      UnloadTexture();
      yield return new WaitForSeconds(2f);
      Destroy(gameObject);
    }

    public void Show(MediaViewModel mediaViewModel, Quaternion rotation, Action<IMedia> LoadingCompletedHandler) {
      loadingCompletedHandler = LoadingCompletedHandler;
      mMediaViewModel = mediaViewModel;
      mVideoPLayer = MonoSingletone<VideoPlayer>.Instance;
      mVideoControl = MonoSingletone<VideoControl>.Instance;
      // Replaces any inspector value with the first MeshRenderer found on this object or its
      // children.
      videoRenderer = GetComponentInChildren<MeshRenderer>();
      SetupRenderer();
      SetMaterialAlpha(0f);
      // Subscribes each Show until Hide; Ready is handled only for the first call to the completion
      // handler.
      mVideoPLayer.OnStateChanged += VideoPLayer_OnStateChanged;
      // URL[0] is the video link, and UnloadTexture compares against the same entry.
      mVideoPLayer.InitVideo(mMediaViewModel.URL [0], this, mVideoControl, true, mMediaViewModel.Text);
      // Scale pulses between 500 and 1000 per axis over 0.5 s, and ExpandUpdate feeds the progress
      // to alpha.
      myUITransformAnimator.AddScaleStartAnimation(
        END_SCALE * 0.5f,
        END_SCALE,
        EXPAND_DURATION,
        UIAnimationUtility.EaseType.linear,
        ExpandComplete,
        ExpandUpdate,
        0,
        UIAnimation_Base.LoopType.PingPong
      );
      Crosshair crosshair = this.Resolve<Crosshair>();
      crosshair.SetTooltipText(string.Empty);
    }

    protected void SetMaterialAlpha(float value) {
      videoRenderer.material.SetFloat("_AlphaMultiplier", value);
      if (secondVideoRenderer != null) {
        secondVideoRenderer.material.SetFloat("_AlphaMultiplier", value);
      }
    }

    protected void ExpandUpdate(float percent) {
      SetMaterialAlpha(percent);
    }

    private void VideoPLayer_OnStateChanged(VideoState vState) {
      Crosshair crosshair = this.Resolve<Crosshair>();
      switch (vState) {
        case VideoState.Ready:
          //Callback after video Initialized
          if (loadingCompletedHandler != null) { loadingCompletedHandler.Invoke(this); loadingCompletedHandler = null; }
          break;


        case VideoState.Buffering:
          break;
        case VideoState.Ended:
          break;
      }
    }



    protected void ExpandComplete() {

    }

    protected void UnloadTexture() {
      // The hidden view stops listening, so the shared player neither keeps nor calls it.
      MonoSingletone<VideoPlayer>.Instance.OnStateChanged -= VideoPLayer_OnStateChanged;

      // Stops the player only if its current link is still this media's, so a video started
      // elsewhere keeps playing.
      if (MonoSingletone<VideoPlayer>.Instance.CurrentVideoLink == mMediaViewModel.URL [0]) {
        MonoSingletone<VideoPlayer>.Instance.StopCurrentVideo();
      }
    }

    /// <summary>
    /// Desk expand pauses the shared player and desk shrink resumes it, whichever video it holds.
    /// </summary>
    public void OnDeskExpand() {
      MonoSingletone<VideoPlayer>.Instance.Pause();
    }

    public void OnDeskShrink() {
      MonoSingletone<VideoPlayer>.Instance.Play();
    }

    private void SetupRenderer() {
      if (mMediaViewModel.IsStereo) {
        Debug.logger.Log("WTF");
        if (secondVideoRenderer == null) {
          Debug.logger.Log("SPAWN SECOND STEREO!!");

          // The clone is made after this, so it inherits the stereo material and the Left layer
          // before being moved to Right.
          videoRenderer.material = SteroScopicMat;
		  videoRenderer.gameObject.layer = LayerMask.NameToLayer("Left");

          secondVideoRenderer = Instantiate(videoRenderer.gameObject).GetComponent<MeshRenderer>();
          secondVideoRenderer.transform.parent = videoRenderer.transform.parent;
          // Resetting the local transform puts the clone exactly over the original under the same
          // parent.
          secondVideoRenderer.transform.localScale = Vector3.one;
          secondVideoRenderer.transform.localPosition = Vector3.zero;
          secondVideoRenderer.transform.localEulerAngles = Vector3.zero;
          // On iPhone the original gets _Offset 0.5 and the clone gets 0; elsewhere only the clone
          // is set, to 0.5, and the original keeps the material's value.
          if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
            videoRenderer.material.SetFloat("_Offset", 0.5f);
            secondVideoRenderer.material.SetFloat("_Offset", 0f);
          } else {
            secondVideoRenderer.material.SetFloat("_Offset", 0.5f);
          }
		  secondVideoRenderer.gameObject.layer = LayerMask.NameToLayer("Right");
        } else {
          // Later stereo shows reuse the existing clone.
          secondVideoRenderer.gameObject.SetActive(true);
        }
      } else {
        videoRenderer.material = MonoScopicMat;
      }

    }

    public void UpdateTexture(Texture2D tex) {
      if (videoRenderer.material.mainTexture != tex) {
        videoRenderer.material.mainTexture = tex;
        // Stereo relies on SetupRenderer having created secondVideoRenderer.
        if (mMediaViewModel.IsStereo && secondVideoRenderer.material.mainTexture != tex) {
          secondVideoRenderer.material.mainTexture = tex;

        }
      }
    }
    public void FlipUV() {
    }

    private void FlipUVsForRenderer(MeshFilter filter) {
      Vector2[] uvs = filter.mesh.uv;
      for (int i = 0; i < uvs.Length; i++) {
        // Mirrors V only, so a UV of (0.3, 0.25) becomes (0.3, 0.75); the array is written back
        // whole because Mesh.uv returns a copy.
        uvs [i] = new Vector2(uvs [i].x, 1 - uvs [i].y);
      }
      filter.mesh.uv = uvs;
    }
    #endregion
  }
}
