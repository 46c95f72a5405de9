/*
 * Plays a guide's audio track. Play skips a guide that is already current, clears the previous one
 * through Stop, records the new view model and, unless muted, starts a coroutine that downloads
 * the clip. Update hands the clip to the AudioSource once its load state is Loading or Loaded, and
 * playedClip keeps that to one Play call per clip. Stop cancels coroutines, halts playback and
 * drops the clip, the request and the current guide. AnalyzeAudio turns the spectrum into the
 * static volume value.
 */
using System.Collections;
using UnityEngine;
using ValroLin.Input;
using ValroLin.MVC.Controller;

namespace ValroLin.UI {
  public class AudioGuide : Guide {
    protected readonly string testURLOGG = "http://cdn.example/media/91932/audio/46151/Spanish.ogg";
    protected readonly string testURLMP3 = "http://cdn.example/media/80618/audio/34910/English.mp3";

    protected AudioSource audioSource;
    protected AudioClip audioClip;
    protected bool playedClip;
    protected WWW www;
    protected float[] samples = new float[SPECTRUM_MAX];
    /// <summary>
    /// Number of bins AnalyzeAudio sums: 128 / 4 = 32.
    /// </summary>
    protected readonly float VOLUME_COUNT = (SPECTRUM_MAX / VOLUME_INTERVAL);
    protected const int SPECTRUM_MAX = 128;
    protected const float VOLUME_MULTIPLIER = 100f;
    protected const int VOLUME_INTERVAL = 4;

    public static float volume;

    protected override void Awake() {
      base.Awake();
      audioSource = GetComponent<AudioSource>();
    }

    protected void Start() {

    }

    protected void Update() {
      if (audioClip != null) {
        if (audioClip.loadState == AudioDataLoadState.Loaded || audioClip.loadState == AudioDataLoadState.Loading) {
          if (!playedClip) {
            audioSource.clip = audioClip;
            audioSource.Play();
            playedClip = true;
          }
        }
      }
    }

    public override void Play(GuideViewModel guideViewModel) {
      if (IsSameGuide(guideViewModel)) { return; }
      Stop();
      currentGuideVM = guideViewModel;
      // When muted, the guide is still recorded as current, so IsSameGuide will match it later,
      // but nothing is loaded.
      if (isMuted) { return; }
      PlayClip(currentGuideVM.URL);
    }

    public override void Stop() {
      StopAllCoroutines();
      CancelInvoke();
      if (audioSource.isPlaying) { audioSource.Stop(); }
      playedClip = false;
      audioClip = null;
      if (www != null) { www.Dispose(); }
      www = null;
      currentGuideVM = null;
    }

    protected void PlayClip(string url) {
      StartCoroutine(LoadURL(url));
    }

    protected IEnumerator LoadURL(string url) {
      www = new WWW(url);
      yield return www;
      // A failed download leaves no clip, so nothing is played.
      if (!string.IsNullOrEmpty(www.error)) { Debug.logger.Log(www.error); yield break; }
      // The clip is decoded as Ogg Vorbis for an .ogg URL and as MPEG otherwise.
      audioClip = www.GetAudioClip(false, true, url.ToLower().EndsWith(".ogg") ? AudioType.OGGVORBIS : AudioType.MPEG);
    }

    protected void AnalyzeAudio() {
      if (!audioSource.isPlaying) { return; }
      audioSource.GetSpectrumData(samples, 0, FFTWindow.Rectangular);
      float volumeValue = 0f;
      // Takes every fourth of the 128 bins (0, 4, ..., 124). For example, 32 bins of 0.005 sum to
      // 0.16, which averages to 0.005 and times 100 gives a volume of 0.5.
      for (int i = 0; i < SPECTRUM_MAX; i += VOLUME_INTERVAL) {
        volumeValue += samples[i];
      }

      volume = Mathf.Clamp01((volumeValue / VOLUME_COUNT) * VOLUME_MULTIPLIER);
    }
  }
}
