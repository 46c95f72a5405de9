/*
 * Wires the gaze buttons and sub-views, passes user actions to the registered controller as typed
 * messages, and shows categories, content lists, media and backgrounds when the controller asks.
 * Awake binds the buttons and Start subscribes the content, media and category callbacks; both
 * handler paths call controller.Notify, so RegisterController has to run before any of them fire.
 * Each frame Update drains two callback queues and eases the UI root toward targetRotation, which
 * the recenter methods set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ValroLin;
using ValroLin.Input;
using ValroLin.MVC.Controller;

namespace ValroLin.MVC.View
{
    /// <summary>
    /// Concrete implementation of the IView interface. Represents the actual Unity GameObjects.
    /// </summary>
    public class View : MonoBehaviour, IView
    {

		#region Fields + Properties

		[SerializeField]
		[Header("UI Elements")]
		private GameObject UIElements;

		[SerializeField]
		private GameObject loadingSpinner;

		[SerializeField]
		private LoadingScreen loadingScreen;

		[SerializeField]
		private CategoriesList categoriesView;

		[SerializeField]
		private ContentView contentView;

		[SerializeField]
		private MediaView mediaView;

		[SerializeField]
		private StopNavigation stopNav;

		[SerializeField]
		[Header("Other")]
		private Cubemap reflectionCubemap;

		[SerializeField]
		private CameraFader leftCameraFader;

		[SerializeField]
		private CameraFader rightCameraFader;

		[SerializeField]
		private Background background;

		[SerializeField]
		[Header("Buttons")]
		private GazeButton back;

		[SerializeField]
		private GazeButton home;

		[SerializeField]
		private GazeButton recenterButton;

		[SerializeField]
		private GazeButton showMenu;

		[SerializeField]
		private GazeButton hideMenu;

		[Header("User Version")]
		[SerializeField]
		private GameObject forceUpdateScreen;

        private IController controller;
		private bool isGoingBack;
        private Crosshair crosshair;
        private GameObject backgroundGameObject;
        private GuideViewModel currentGuideVM;
		/// <summary>
		/// Both queues are emptied completely, in FIFO order, at the start of each Update; every
		/// loaded callback runs before any analytics callback in that frame.
		/// </summary>
		private Queue<Action> loadedCallbacks = new Queue<Action>();
		private Queue<Action> analyticsCallbacks = new Queue<Action>();
		private readonly float TOAST_DURATION = 4;
		private Stack<string> backgroundResourceStack = new Stack<string>();

		public enum SupplementalMediaButtonState{
			Photo,
			Panorama,
			Hidden,
		}

		public struct TypeID
		{
			public Type type;
			public int ID;
		}

		private string currentBackgroundResource;

		#endregion

		#region Implementation of IView

		private void Awake()
		{
            home.ClickHandler = Home;
            recenterButton.ClickHandler = RecenterView;
            back.ClickHandler = BackHandler;
			showMenu.ClickHandler = ShowMenu;
			hideMenu.ClickHandler = HideMenu;

            // The crosshair is a shared singleton, and this view toggles it: hidden while media
            // plays, shown again in HideMedia.
            crosshair = MonoSingletone<Crosshair>.Instance;

            crosshair.SetHidden(false);
		}

		#region Non-Public Methods

		public void RegisterController(IController controller)
		{
			this.controller = controller;
		}

		void Start () 
		{
			// Selections from the content and media views come back through these callbacks and
			// are turned into controller messages below.
			contentView.Register(ContentSelected, OnLetterSelected);
            mediaView.Register(HotSpotSelected);

			categoriesView.OnCategorySelected += CategoriesView_OnCategorySelected;
		}

		private void CategoriesView_OnCategorySelected(string category)
		{
			controller.Notify(MessageType.Category_Selected, category);
		}

		/// <summary>
		/// The rotation the UI root eases toward in Update; RecenterView sets only this, while
		/// RecenterImmediate also snaps the UI to it.
		/// </summary>
		private Quaternion targetRotation;

		void Update()
		{
			while(loadedCallbacks.Count != 0)
			{
				loadedCallbacks.Dequeue()();
			}
			while(analyticsCallbacks.Count != 0)
			{
				analyticsCallbacks.Dequeue()();
			}
			// The 1-degree threshold stops easing once close enough. Slerp with t = deltaTime
			// covers a fraction of the remaining angle each frame, about 1.7% at 60 fps, so
			// movement slows as it nears the target.
			if(Quaternion.Angle(UIElements.transform.rotation, targetRotation) > 1)
			{
				UIElements.transform.rotation = Quaternion.Slerp(UIElements.transform.rotation, targetRotation, Time.deltaTime);
			}
		}

		public void ForceUpdate(bool forceUpdate)
		{
			if(forceUpdate)
			{
				forceUpdateScreen.SetActive(true);
				// The screen is reparented before Destroy because destroying this GameObject also
				// destroys its children.
				forceUpdateScreen.transform.parent = MonoSingletone<HeadsetManager>.Instance.RotatingChild;
				Destroy(gameObject);
			}
		}

		public void ShowMenu(GazeButton button)
		{
			// If the UI sits more than 58 degrees from where the headset points, it is snapped
			// round to the current heading, offset by -15 degrees of yaw, before the menu opens.
			float headsetTiltAngle = Quaternion.Angle(MonoSingletone<HeadsetManager>.Instance.RotatingChild.rotation, UIElements.transform.rotation);
			if (headsetTiltAngle > 58)
				RecenterImmediate(-15);
			
			// The guide is paused while the menu is open; HideMenu resumes it.
			mediaView.PlayGuide(false);
			contentView.SetVisibility(true);
			showMenu.gameObject.SetActive(false);
			hideMenu.gameObject.SetActive(true);
		}

		public void HideMenu(GazeButton button)
		{
			mediaView.PlayGuide(true);
			contentView.SetVisibility(false);
			showMenu.gameObject.SetActive(true);
			hideMenu.gameObject.SetActive(false);
		}

		public void ContentSelected(ContentViewModel cvm)
		{
			controller.Notify(MessageType.List_Node_Selected, cvm);
		}

        private void OnLetterSelected(char c)
        {
            controller.Notify(MessageType.Letter_Selected, c);
        }

        private void HotSpotSelected(HotspotViewModel hotSpotViewModel) {
            controller.Notify(MessageType.HotSpot_Selected, hotSpotViewModel);
        }

        private void MediaSelected(MediaViewModel mvm)
		{
			controller.Notify(MessageType.List_Node_Selected, mvm);
		}

		#endregion

		#region Implementation of IView Methods

		public void ShowCategories(CategoryViewModel[] categories)
		{
			Debug.Log("SHOW CATEGORIES: " + categories.Length);
			categoriesView.UpdateList(categories);
		}

		public void HideCategories()
		{
            categoriesView.Hide();
		}

		public void ShowList(ContentViewModel[] contentVMs, ContentListInfo info, string title, bool enableSorting, bool allowNav)
		{
			if(!allowNav)
			{
				stopNav.HideNextPreviousButtons();
			}
			loadingSpinner.GetComponent<MeshRenderer>().enabled = false;
			hideMenu.gameObject.SetActive(false);
			stopNav.HideNextPreviousButtons();
			showMenu.gameObject.SetActive(false);
			// Groups are linked before the list is built so that each group's prev/next references
			// are already set when CreateList receives the view models.
			SetDoublyLinkedGroupList(contentVMs);
			Debug.Log(title);
			contentView.CreateList(contentVMs, info, title, enableSorting, allowNav);
			contentView.SetVisibility(true);
			// The camera fade-in runs only for the OVR camera type; other camera types skip it.
			if(MonoSingletone<HeadsetManager>.Instance.ActiveCameraType == HeadsetManager.CameraType.OVR)
			{
				leftCameraFader.FadeIn();
				rightCameraFader.FadeIn();
			}
		}
			
		public ContentListInfo HideList()
		{
			contentView.SetVisibility(false);
			return contentView.ClearList();
		}


		public void Home(GazeButton button)
		{
			RecenterImmediate();
			controller.Notify(MessageType.Navigation_Home, null);
		}

		public void BackHandler(GazeButton button)
		{
			// When media is on screen, Back first tears the media down and shows the content list
			// again, then recenters and lets the controller decide where to navigate.
			if(mediaView.IsViewingMedia())
			{
				HideMedia();
                mediaView.HideGuide();
                contentView.SetVisibility(true);
			}
			RecenterImmediate();
			controller.Notify(MessageType.Navigation_Back, null);
		}

		public void ScrollToContentViewModel(ContentViewModel cvm)
		{
			
		}


		public void ShowMedia(MediaViewModel mediaVM, GuideViewModel guideVM, ContentViewModel selectedCVM)
		{
			HideCategories();
			contentView.SetVisibility(false);
			crosshair.SetHidden(true);
			mediaView.ViewMedia(mediaVM, guideVM);
			SetSelectedContentItem(selectedCVM);
			floatingGUI.ActivateTimer();
			contentView.ShowMediaNav();
			stopNav.UpdateLocationText(mediaVM.Text);

			int contentListLength = contentView.GetCurrentListLength();
			hideMenu.gameObject.SetActive(false);
			// The show-menu button appears only when the current list has at least two entries and
			// the back button is active. For example, a one-item list keeps it hidden.
			if (contentListLength < 2 || !back.gameObject.activeSelf)
			{
				showMenu.gameObject.SetActive(false);
			}
			else
			{
                showMenu.gameObject.SetActive(true);
            }
			// The loading spinner is hidden by disabling its renderer while the GameObject stays
			// active.
			loadingSpinner.GetComponent<MeshRenderer>().enabled = false;
			if(MonoSingletone<HeadsetManager>.Instance.ActiveCameraType == HeadsetManager.CameraType.OVR)
			{
				leftCameraFader.FadeIn();
				rightCameraFader.FadeIn();
			}
        }

        public void HideMedia()
        {
            crosshair.SetHidden(false);
			floatingGUI.DeactivateTimer();
            mediaView.HideGuide();
			mediaView.ClearActiveMedia();
		}

        public void ShowHotspots(List<HotspotViewModel> hotspotViewModels) {
            mediaView.DrawHotspots(hotspotViewModels);
        }

        public FloatingGUI floatingGUI;

        /// <summary>
        /// Sets which floating buttons are visible; the floating GUI's menu button opens the
        /// content view's main navigation and hides the floating GUI.
        /// </summary>
        public void UpdateNavigation(bool back, bool home, bool recenter)
        {
            floatingGUI.OnMenuButtonSelected += ShowMainNavigation;
            floatingGUI.SetButtonsVisible(back, home, recenter);
        }
        
        private void ShowMainNavigation()
        {
            contentView.ShowMainNavigation();
            floatingGUI.gameObject.SetActive(false);
        }

        /// <summary>
        /// Walks adjacent pairs and links group boundaries in both directions. For groups A, A, B:
        /// at i=0 the next item is still in A, so it continues; at i=1 it sets A.nextGroup = B and
        /// B.prevGroup = A. A group that already has a nextGroup is left untouched, and an empty or
        /// one-item array runs no iterations.
        /// </summary>
        private void SetDoublyLinkedGroupList(ContentViewModel[] contentVMs)
        {
            for(int i = 0; i < contentVMs.Length-1; ++i) {
                ContentViewModel curContentVM = contentVMs[i];
                if(curContentVM.ContentViewModelGroup.nextGroup == null) {
                    ContentViewModel nextContentVM = contentVMs[i+1];

                    if(nextContentVM.ContentViewModelGroup == curContentVM.ContentViewModelGroup) {
                        continue;
                    }
                    curContentVM.ContentViewModelGroup.nextGroup = nextContentVM.ContentViewModelGroup;
                    nextContentVM.ContentViewModelGroup.prevGroup = curContentVM.ContentViewModelGroup;
                }
            }
        }
        
		public void ShowBackground(String resourcePath)
		{
			background.SetBackground(resourcePath);
		}
		public void ShowBackground(byte[] imageData)
		{
			background.SetBackground(imageData);
		}

		private void HideBackground(){
		}

		#endregion // Implementation of IView

		#region Private

        private void RecenterView(GazeButton button)
        {
            // Only the headset's yaw is kept, so the UI turns to face the user's heading but stays
            // level. Update then eases toward that rotation.
            float y = MonoSingletone<HeadsetManager>.Instance.RotatingChild.transform.eulerAngles.y;
            Vector3 euler = (new Vector3(0, y, 0));
            targetRotation = Quaternion.Euler(euler);
        }

        /// <summary>
        /// Snaps the UI and also sets targetRotation so that Update does not pull it back toward an
        /// older target. The offset is added to the yaw in degrees; for example, a heading of 350
        /// with offSet -15 gives 335.
        /// </summary>
        public void RecenterImmediate(int offSet = 0)
        {
            float y = MonoSingletone<HeadsetManager>.Instance.RotatingChild.transform.eulerAngles.y;
            y += offSet;
            Vector3 euler = (new Vector3(0, y, 0));
            UIElements.transform.rotation = Quaternion.Euler(euler);
			targetRotation = Quaternion.Euler(euler);

		}

		private void SetSelectedContentItem(ContentViewModel cvm)
		{
			contentView.SetSelectedContentItem(cvm);
		}

		#endregion

		#endregion
	}
}
