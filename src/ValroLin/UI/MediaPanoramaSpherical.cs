/*
 * Shows a single-image sphere panorama. Show starts scale and position tweens toward unit scale
 * and the camera, requests the image from URL[0] and hides the renderer. SetTexture, the download
 * callback, builds the texture, shows the renderer, clears the crosshair tooltip, calls the
 * completion handler once and fades emission from 0 to 1 over half a second. Hide grows the
 * sphere, waits one second, then destroys the texture and the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UIPrimitives;
using UnityEngine;
using ValroLin.MVC.Controller;
namespace ValroLin.UI {
  public class MediaPanoramaSpherical : MonoBehaviour, IMedia {
    #region Variables

    #region Readonly

    protected readonly Vector3 END_SCALE = new Vector3(1, 1, 1);
    protected readonly float EXPAND_DURATION = 0.5f;

    #endregion

    #region Non-State

    protected UITransformAnimator myUITransformAnimator;
    protected Renderer panoramaRenderer;

    private System.Action<IMedia> loadingCompletedHandler;

    #endregion

    #endregion

    #region Methods

    #region Monobehaviour

    protected void Awake() {
      myUITransformAnimator = GetComponent<UITransformAnimator>();
      panoramaRenderer = GetComponentInChildren<Renderer>();
    }

    protected void Start() {
    }

    protected void Update() {
    }

    #endregion

    public void Show(MediaViewModel mvm, Quaternion rotation, Action<IMedia> LoadingCompletedHandler) {
      loadingCompletedHandler = LoadingCompletedHandler;
      // Both tweens take 0.5 s and have no callbacks; the position tween ends where the camera is
      // when Show runs.
      myUITransformAnimator.AddScaleEndAnimation(END_SCALE,
                                                 EXPAND_DURATION,
                                                 UIAnimationUtility.EaseType.easeInCirc,
                                                 null, null,
                                                 0,
                                                 UIAnimation_Base.LoopType.PingPong
                                                 );

      myUITransformAnimator.AddPositionEndAnimation(Camera.main.transform.position,
                                                   EXPAND_DURATION,
                                                   UIAnimationUtility.EaseType.easeInExpo,
                                                   null, null,
                                                   0,
                                                   UIAnimation_Base.LoopType.PingPong);
      transform.rotation = rotation;
      LoadTexture(mvm.URL [0]);
      // The renderer stays off until SetTexture turns it on.
      panoramaRenderer.enabled = false;
      Debug.logger.Log(" In MediaPanoramaSpherical Show()");
    }   

    public void Hide() {
      Destruct();
    }

    protected void ExpandComplete() {
      
    }

    protected void Destruct() {
      StartCoroutine(FadeAndDestruct());
    }

    protected IEnumerator FadeAndDestruct() {
      // Scales by 1.15 on each axis, then waits one second before the texture and the object are
      // destroyed.
      transform.localScale = new Vector3(transform.localScale.x * 1.15f, transform.localScale.y * 1.15f, transform.localScale.z * 1.15f);
      yield return new WaitForSeconds(1f);
      UnloadTexture();
      Destroy(gameObject);
    }

    public void SetTexture(byte[] img) {
      Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
      // Emission is set to 0 so the fade in FadeImageInOut starts from 0.
      panoramaRenderer.enabled = true;
      panoramaRenderer.material.SetFloat("_EmissionIntensity",0f);
      panoramaRenderer.material.mainTexture = tex;
      // A failed download answers null: the texture stays blank and TextureSetter gets nothing.
      if (img != null) MonoSingletone<ValroLin.Services.TextureSetter>.Instance.SetTexture(img, tex);

      Crosshair crosshair = this.Resolve<Crosshair>();
      crosshair.SetTooltipText(string.Empty);
      // The handler is called even after a failed download, and only once, because it is cleared.
      if (loadingCompletedHandler != null) { loadingCompletedHandler.Invoke(this); loadingCompletedHandler = null; }
      StartCoroutine(FadeImageInOut(0f, 1f, 0.5f));
    }

    private void LoadTexture(string url) {
      // SetTexture is the download callback, so everything that follows loading happens there.
      MonoSingletone<ValroLin.Services.DownloaderService>.Instance.DownloadRawImage(url, SetTexture);
    }

    protected void UnloadTexture() {
      Destroy(panoramaRenderer.material.mainTexture);
    }

    IEnumerator FadeImageInOut(float from, float destination, float duration) {
      // A zero or negative duration changes nothing, not even setting the destination value.
      if (duration > 0) {
        float t = 0f;
        // Steps emission from 0 to 1 over 0.5 s, one value per frame, then sets 1.
        while (t <= duration) {
          if (t > duration) {
            t = duration;
          }
          // Progress is t divided by duration, so at t = 0.25 s of 0.5 s the emission is 0.5.
          float valueToLerp = Mathf.Lerp(from, destination, t / duration);
          panoramaRenderer.material.SetFloat("_EmissionIntensity", valueToLerp);
          yield return null;
          t += Time.deltaTime;
        }
        panoramaRenderer.material.SetFloat("_EmissionIntensity", destination);
      }
    }

    #endregion
  }
}
