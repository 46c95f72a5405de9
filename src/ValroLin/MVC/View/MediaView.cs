/*
 * Shows one media item at a time together with its guide and clickable hotspots. ViewMedia
 * instantiates the media prefab from Resources and shows it facing the headset's current heading.
 * Only in the load callback does it clear the previous media, store the new one, start the guide
 * and show a toast. DrawHotspots places pooled objects at each hotspot's centroid and records
 * them, so ClearActiveMedia can hand them back to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ValroLin.Input;
using ValroLin.MVC.Controller;
using ValroLin.MVC.Model;
using ValroLin.UI;

namespace ValroLin.MVC.View
{
	public class MediaView : MonoBehaviour
	{
		[SerializeField]
		protected Theater theater;

		[SerializeField]
		private VideoGuide videoGuide;

		[SerializeField]
		private AudioGuide audioGuide;

		private Crosshair crosshair;

		protected readonly float TOAST_DURATION = 2.5f;

		protected IMedia activeMedia;
		protected ContentItem activeContentItem;
		protected bool isTheaterVisible = true;
		private PoolManager poolManager;
		private List<GameObject> hotspots;

		void Awake()
		{
			this.crosshair = this.Resolve<Crosshair>();
			hotspots = new List<GameObject>();
			Application.Instance.Register<MediaView>(this);
			this.poolManager = MonoSingletone<PoolManager>.Instance;
		}

		void Start()
		{
			
		}

		private Action<HotspotViewModel> HotSpotSelectedAction;

		public void Register(Action<HotspotViewModel> hotSpotSelected)
		{
			HotSpotSelectedAction = hotSpotSelected;
		}

		public void ViewMedia(MediaViewModel mvm, GuideViewModel guideVM)
		{
			this.rotatingChildTransform = HeadsetManager.Instance.RotatingChild;
			this.crosshair.SetTooltipText("Loading...");
			IMedia media = CreateMedia (mvm.ResourcePath);

			// Only the yaw of the rotating child is kept, so the media faces the viewer's heading
			// without tilting with the head.
			media.Show (mvm, Quaternion.Euler (0, rotatingChildTransform.eulerAngles.y, 0), (IMedia loadedMedia) => 
				{
					// Clearing inside the callback keeps the previous media visible until the new
					// one has loaded.
					ClearActiveMedia();
					this.activeMedia = loadedMedia;
					ShowGuide(guideVM);
					MonoSingletone<ValroLin.UI.Toast>.Instance.StartToast(mvm.Text, TOAST_DURATION);
				});
		}
		private Transform rotatingChildTransform;

		public void ClearActiveMedia()
		{
			if (this.activeMedia == null)
			{
				return;
			}
			
			activeMedia.Hide ();
			PoolManager poolM = MonoSingletone<PoolManager> .Instance;
			// Objects carrying a HotspotBehaviour go back to the pool keyed by their view model;
			// any other object is destroyed.
			foreach (GameObject g in hotspots)
			{
				HotspotBehaviour hb = g.GetComponent<HotspotBehaviour> ();
				if (hb != null)
				{
					poolM.StoreGameObject (hb.hotspotViewModel, g);
				}
				else
				{
					Destroy (g.gameObject);
				}
			}
			hotspots.Clear ();
			this.activeMedia = null;
		}

		protected IMedia CreateMedia(string resourcePath)
		{
			UnityEngine.GameObject prefab = Resources.Load(resourcePath) as GameObject;

			GameObject gameObjectInstance = GameObject.Instantiate (prefab);

			IMedia media = gameObjectInstance.GetComponent<IMedia> ();
			if (media == null)
			{
				UnityEngine.Debug.Log (" This media shiz is ALSO null WTF");
			}
			return  media;
		}

		public void ShowGuide(GuideViewModel gvm)
		{
			if (gvm == null)
			{
				return;
			}

			// A video guide stops the audio guide, while an audio guide leaves the video guide as
			// it is.
			if (gvm.guideType == GuideViewModel.GuideType.Video)
			{
				this.videoGuide.Play (gvm);
				this.audioGuide.Stop ();
			} 
			else
			{
				this.audioGuide.Play (gvm);
			}
		}

		public void HideGuide()
		{
			this.videoGuide.Stop ();
			this.audioGuide.Stop ();
		}

		public void PlayGuide(bool isPlaying)
		{
			// Only the video guide is paused and resumed.
			if (isPlaying)
			{
				this.videoGuide.Resume ();
			} 
			else
			{
				this.videoGuide.Pause ();
			}
		}

		public void DrawHotspots(List<HotspotViewModel> hotspotViewModels)
		{
			foreach (HotspotViewModel hsvm in hotspotViewModels)
			{
				// centroid calculation
				Vector3 centroid = new Vector3(0, 0, 0);
				// The centroid is the mean of the coordinates: (0,0,0), (2,0,0) and (0,2,0) give
				// (2/3, 2/3, 0).
				for(int i = 0; i < hsvm.Coordinates.Length; i++) {
					centroid += hsvm.Coordinates[i];
				}
				centroid /= hsvm.Coordinates.Length;

				// create object
				GameObject hotspot = poolManager.GetGameObjectByViewModel(hsvm);
				hotspot.name = "Hotspot";
				hotspot.transform.position = centroid;

				Button button = hotspot.GetComponent<Button>();
				if (button == null)
				{
					button = hotspot.AddComponent<Button>();
				}

				// A pooled object reused again keeps its one HotspotBehaviour.
				HotspotBehaviour hotspotBehaviour = hotspot.GetComponent<HotspotBehaviour>();
				if (hotspotBehaviour == null)
				{
					hotspotBehaviour = hotspot.AddComponent<HotspotBehaviour>();
				}
				hotspotBehaviour.hotspotViewModel = hsvm;

				// The click handler calls HotSpotSelectedAction, so Register must have been called
				// before a hotspot is clicked.
				button.ClickHandler = () => HotSpotSelectedAction.Invoke (hsvm);
				hotspots.Add (hotspot);
			}
		}

		public bool IsViewingMedia()
		{
			if (activeMedia == null)
			{
				return false;
			}
			return true;
		}
	}
}
