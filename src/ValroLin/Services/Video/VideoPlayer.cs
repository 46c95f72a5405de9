/*
 * A singleton that plays one video at a time through a plugin created in Awake with a cache folder
 * and two callbacks. InitVideo cleans the link, wires the control's play and replay handlers,
 * flips the screen's UVs and loads. Each frame, Update advances the plugin and, while Ready,
 * copies the position and buffered percentage to the control. The plugin reports through SetState
 * and UpdateTexture. SetState shows the control and autoplays on Ready, toggles the buffering
 * message, and raises OnStateChanged. Each load first trims the cache folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ValroLin.Services.Video
{
	public class VideoPlayer : MonoSingletone<VideoPlayer>
	{
		public event Action<VideoState> OnStateChanged;
		public string CurrentVideoLink { get; private set; }
		public VideoState vState { get; private set; }

		private string _lastLink;

		string[] videoQualities;

		/// <summary>
		/// Set on app pause to whether the video was not playing, so returning resumes only a video
		/// that was playing.
		/// </summary>
		private bool isPaused;

		bool mAutoPlay;

		public bool m_bLoop = false;

		BaseVideoPlugin videoPlugin;

		int currentPos;

		IVideoScreen mVideoScreen;
		IVideoControl mVideoControl;


		public string BuildPath(string suffix)
		{
			// Creates the folder under persistentDataPath when it is missing and returns the path.
			var path = UnityEngine.Application.persistentDataPath + suffix;
			if(!Directory.Exists(path))
				Directory.CreateDirectory(path);
			return path;
		}

		void Awake()
		{
			videoPlugin = new AndroidVideoPlugin(gameObject.name, BuildPath("/Videos/"), UpdateTexture, SetState);
			
			
			 // Default control, replaced by whatever InitVideo is given.
			 mVideoControl = GetComponent<VideoControl>();
		}

		void Start()
		{
		}

		void Update()
		{
			videoPlugin.Call_Update();

			if(mVideoControl != null && vState == VideoState.Ready)
			{
				currentPos = videoPlugin.Call_GetSeekPosition();
				int percent = videoPlugin.Call_GetCurrentSeekPercent();

				mVideoControl.CurrentTime = currentPos;
				mVideoControl.CurrentBuffer = percent;
			}

			// Releasing Space also starts playback.
			if(UnityEngine.Input.GetKeyUp(KeyCode.Space))
			{
				Play();
			}
		}
		public void InitVideo(string link, IVideoScreen screen, IVideoControl videoController, bool autoPlay, string title = "")
		{
		    Debug.logger.Log(link);
			// Trims and encodes spaces; for example " my clip.mp4 " becomes "my%20clip.mp4".
			link = link.TrimStart().TrimEnd().Replace(" ", "%20");
			Debug.logger.Log(link);
			mVideoScreen = screen;
			mVideoControl = videoController;
			mAutoPlay = autoPlay;
			CurrentVideoLink = link;

			if(mVideoControl != null)
			{
				mVideoControl.PlayHandler = OnPlayButtonClicked;
				mVideoControl.ReplayHandler = OnRePlayButtonClicked;
				mVideoControl.SetTitle(title);
			}
			

			// The screen is used without a null check, so a screen must be given.
			screen.FlipUV();
			Load(link);
		}


		void OnPlayButtonClicked()
		{
			Debug.logger.Log("PLAY");
			Play();
		}

		void OnRePlayButtonClicked()
		{
			Debug.logger.Log("REPLAY");
			// Ready seeks to the start and keeps playing. Ended reloads the last link, which
			// passes through Ready again and autoplays if that was requested. Any other state
			// plays from 0.
			if(vState == VideoState.Ready)
			{
				videoPlugin.Call_SetSeekPosition(0);
			}
			else if(vState == VideoState.Ended)
			{
				Load(_lastLink);
			}
			else
			{
				videoPlugin.Call_Play(0);
			}
		}

		void OnVideoReady()
		{
			if(mVideoControl != null)
			{
				mVideoControl.SetDuration(videoPlugin.Call_GetDuration());
				mVideoControl.SetVisible(true);
			}


			if(mAutoPlay)
			{
				// Play is started from a coroutine rather than directly inside the state callback.
				StartCoroutine(WaitAndStart(0));
			}
		}
		private void Load(string link)
		{
			// The limit is in megabytes, so 3096 means 3,246,391,296 bytes.
			PurgeCache(3096);
			videoPlugin.Call_Load(link, 0);
			_lastLink = link;
		}

		public void Play()
		{
		    Debug.logger.Log("PLAY");
		    videoPlugin.Call_Play(0);
		}

		public void Resume()
		{
			videoPlugin.Call_Resume();
		}

		public void Pause()
		{
		    Debug.logger.Log("PAUSE");
			videoPlugin.Call_Pause();
		}

		public void StopCurrentVideo()
		{
			videoPlugin.Call_UnLoad();
			StopAllCoroutines();
			if(mVideoControl != null)
			{
				mVideoControl.SetVisible(false);
			}
		}

		void Forward()
		{
			// Moves by 10000 ms, that is ten seconds, from the current position.
			videoPlugin.Call_SetSeekPosition(videoPlugin.Call_GetSeekPosition() + 10000);
		}

		void Backward()
		{
			videoPlugin.Call_SetSeekPosition(videoPlugin.Call_GetSeekPosition() - 10000);
		}

		IEnumerator WaitAndStart(float time)
		{
			yield return new WaitForSeconds(time);
			Play();
		}

		void SetState(VideoState state)
		{
			if(vState != state)
			{
				// Read before vState is overwritten, since the Ready check below depends on the
				// previous state.
				bool wasBuffering = vState == VideoState.Buffering;
				vState = state;
				Debug.logger.Log(vState.ToString());
				// OnVideoReady runs on each entry into Ready except the end of buffering, so
				// autoplay fires once per load, not again after a stall.
				if(vState == VideoState.Ready && !wasBuffering)
				{
					OnVideoReady();
				}
				if(mVideoControl != null)
				{
					// The buffering message is shown exactly while in Buffering and hidden on any
					// other change.
					if(vState == VideoState.Buffering)
					{
						mVideoControl.SetBuffering(true);
					}
					else
					{
						mVideoControl.SetBuffering(false);
					}
				}
				if(OnStateChanged != null)
					OnStateChanged(vState);
			}
		}

		void UpdateTexture(Texture2D tex)
		{
			mVideoScreen.UpdateTexture(tex);
		}

		void OnDestroy()
		{
			videoPlugin.Call_UnLoad();
			videoPlugin.Call_Destroy();
		}

		void OnApplicationPause (bool bPause)
		{
			// Only a video that was playing when the app went to the background plays on return.
			if(bPause)
			{
				isPaused = !IsPlaying();
				Pause();
				Pause();
			}
			else if(!isPaused)
			{
				Resume();
				Resume();
			}

		}

		public void PurgeCache(long maxMB_Size)
		{
			string path = BuildPath("/Videos/");
			if (Directory.Exists (path)) {
				DirectoryInfo d = new DirectoryInfo (path);

				//get file list in dir
				long current_byte_size = 0;
				// Only files directly in the folder are counted; subfolders are not included.
				foreach (FileInfo fi in d.GetFiles()) {
					current_byte_size += fi.Length;
				}


				// Logged in kilobytes.
				Debug.logger.Log ("Current_Byte_Size: " + (current_byte_size / 1024));

				long max_byte_size = maxMB_Size * 1024 * 1024;

				//sort by date created and deletes until under the given MB size
				while (current_byte_size > max_byte_size) {
					// Oldest files are removed first until the total fits.
					var file = d.GetFiles ().OrderBy (fi => fi.CreationTime).First ();
					// The file list is read again on each pass, so every deletion takes the oldest
					// file still present.
					current_byte_size -= file.Length;
					Debug.logger.Log("PURGING!!: " + current_byte_size + " From: " + max_byte_size);
					file.Delete ();
				}
			}
		}

		public bool IsPlaying()
		{
			return videoPlugin.Call_IsPlaying();
		}

		public void SetTrack(int i)
		{
			videoPlugin.Call_SetTrack(i);
		}

		#region iOS Specific

		protected void Receive_OnFrameAvailable(string s)
		{
			// The iOS receivers below pass their string unchanged to the plugin's matching method.
			videoPlugin.Receive_OnFrameAvailable(s);
		}

		protected void Recieve_OnState(string state)
		{
			videoPlugin.Recieve_OnState(state);
		}

		protected void Recieve_OnError(string error)
		{
			videoPlugin.Recieve_OnError(error);
		}
		protected void Recieve_OnVideoSize(string size)
		{
			videoPlugin.Recieve_OnVideoSize(size);
		}
		#endregion
	}


}
