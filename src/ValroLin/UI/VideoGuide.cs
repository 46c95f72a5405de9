/*
 * A guide that plays video on a shared video player and shows its screen half a second after
 * starting. Play ignores a muted state and the current guide, stops the previous video, starts the
 * new one without a video control and stores the view model last. Stop cancels the pending screen
 * show, stops the player's current video, hides the screen and clears the guide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValroLin.MVC.Controller;
using ValroLin.Services.Video;

namespace ValroLin.UI {
  public class VideoGuide : Guide, ValroLin.Services.Video.IVideoScreen {
    [SerializeField]
    protected MeshRenderer videoRenderer;
    [SerializeField]
    protected GameObject screen;

    protected HeadsetManager headset;
    protected VideoPlayer videoPlayer;
    protected bool isFlipped;
    protected Coroutine waitForPlay;
    [SerializeField]
    private Material normalMat;
    [SerializeField]
    private Material iOSMat;

    private bool isUVFlipped;

    protected override void Awake() {
      base.Awake();
      // Init can later replace this player, and it hides the screen.
      videoPlayer = MonoSingletone<VideoPlayer>.Instance;
    }
    public void Update() {
    }

    public void Play() {
      if (currentGuideVM != null) { Play(currentGuideVM); }
    }

    public override void Play(GuideViewModel guideViewModel) {

      // Unlike the audio guide, a muted call does not record the guide.
      if (isMuted) { return; }

      string url = guideViewModel.URL;

      if (IsSameGuide(guideViewModel)) { return; }
      // Stop clears currentGuideVM, so it is set again only after the new video is started.
      Stop();
      videoPlayer.InitVideo(url, this, null, true, string.Empty);
      if (!isFlipped) { isFlipped = true; }
      waitForPlay = StartCoroutine(SetScreenActive());
      currentGuideVM = guideViewModel;
    }

    public void Pause() {
      videoPlayer.Pause();
    }

    public void Resume() {
      videoPlayer.Resume();
    }

    public override void Stop() {
      if (waitForPlay != null) { StopCoroutine(waitForPlay); }
      // Stops whatever video the shared player currently holds.
      videoPlayer.StopCurrentVideo();
      screen.SetActive(false);
      currentGuideVM = null;
    }

    public void Init(HeadsetManager headset, VideoPlayer videoPlayer) {
      this.headset = headset;
      this.videoPlayer = videoPlayer;
      screen.SetActive(false);
    }

    protected IEnumerator SetScreenActive() {
      yield return new WaitForSeconds(0.5f);
      screen.SetActive(true);
    }

    protected void SetRotation() {
      Vector3 origin = Vector3.zero;
      Vector3 target = transform.position;
      Vector3 difference = target - origin;

      // Yaw from the origin toward this object, turned 180° to face the origin: at (1, 0, 1) Atan2
      // gives 45°, so the rotation is 225°.
      float rotationY = Mathf.Atan2(difference.x, difference.z);
      float degree = rotationY * 180 / Mathf.PI;

      transform.rotation = Quaternion.Euler(0f, degree + 180, 0f);
    }

    public void UpdateTexture(Texture2D tex) {
      if (videoRenderer.material.mainTexture != tex) {
        videoRenderer.material.mainTexture = tex;
      }
    }

    public void FlipUV() {
    }
  }
}
