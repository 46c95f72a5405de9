/*
 * The on-screen playback panel. It shows the title, total and elapsed time, a progress bar, a
 * buffer bar, play and pause icons and a buffering message. The player feeds it times in
 * milliseconds and the buffer as a percentage. Button presses are forwarded through the Action
 * properties that the owner assigns. Start hides the panel and wires the replay button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using ValroLin.Input;

namespace ValroLin.Services.Video
{
	public class VideoControl : MonoSingletone<VideoControl>, IVideoControl
	{
		private float currentTime;
		private float currentBuffer;
		private float duration;

		public Image navigation;
		public Image bufferNaviagtion;
		public Image playIcon;
		public Image pauseIcon;
		public GazeButton ReplayButton;

		[SerializeField] private GameObject bufferingMessage;
		public Text Title;

		public Text stopTitle;
		public Text durationText;
		public Text currentTimeText;



		// Use this for initialization
		void Start()
		{
			// Only the first child is hidden, so this component stays active and its Update keeps
			// refreshing the time texts.
			SetVisible(false);
			if(ReplayButton != null) ReplayButton.ClickHandler = ReplayButtonSelected;
			bufferingMessage.SetActive(false);
		}

		// Update is called once per frame
		void Update()
		{
			// duration and currentTime are in milliseconds, e.g. 125000 shows as 02:05.
			// Seconds are rounded before the split, so 59.7 s shows as 01:00, not 00:60.
			float minutes = Mathf.Floor(duration / 1000 + 0.5f) / 60;
			float seconds = Mathf.Floor(duration / 1000 + 0.5f) % 60;

			if(durationText != null) durationText.text = string.Format("{00:00}:{1:00}", Mathf.Floor(minutes), seconds);

			// Same rounding and split for the elapsed time.
			minutes = Mathf.Floor(currentTime / 1000 + 0.5f) / 60;
			seconds = Mathf.Floor(currentTime / 1000 + 0.5f) % 60;

			if(currentTimeText != null) currentTimeText.text = string.Format("{00:00}:{1:00}", Mathf.Floor(minutes), seconds);
		}

		private void PlayButtonSelected(GazeButton button)
		{
			if(PlayHandler != null)
				PlayHandler();
		}

		private void ReplayButtonSelected(GazeButton button)
		{
			if(ReplayHandler != null)
				ReplayHandler();
		}

		public void SetDuration(float d)
		{
			duration = d;
		}

		public void SetVisible(bool isVisible)
		{
			if(isVisible)
				stopTitle.text = String.Empty;
			// The panel's visible content is taken to be the first child; without a child this
			// throws.
			transform.GetChild(0).gameObject.SetActive(isVisible);
		}

		public float CurrentTime
		{
			get { return currentTime; }
			set
			{
				currentTime = value;
				// The fill is a fraction of duration, so SetDuration must come first; for example
				// 30000 of 120000 ms fills a quarter.
				if(navigation != null) navigation.fillAmount = currentTime / duration;
			}
		}

		public float CurrentBuffer
		{
			get { return currentBuffer; }
			set
			{
				// Stored as milliseconds; for example 50 percent of 120000 gives 60000, and the
				// bar then fills half.
				currentBuffer = (value / 100f) * duration;
				if(bufferNaviagtion != null) bufferNaviagtion.fillAmount = currentBuffer / duration;
			}
		}
		public void SetPlayingState(bool playing)
		{
			pauseIcon.enabled = playing;
			playIcon.enabled = !playing;
		}

		public void SetBuffering(bool isBuffering)
		{
			bufferingMessage.SetActive(isBuffering);

		}

		public void SetTitle(string title)
		{
			// Every "|" is removed before display.
			title = title.Replace("|", String.Empty);
                        Title.text = title;
		}

		public Action PlayHandler { get; set; }
		public Action PauseHandler { get; set; }
		public Action ReplayHandler { get; set; }
		public Action StopHandler { get; set; }
		public Action ForwardHandler { get; set; }
		public Action BackwardHandler { get; set; }

	}


}
