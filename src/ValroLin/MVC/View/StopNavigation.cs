/*
 * Shows the current stop's name with previous and next buttons. ShowNextPreviousButtons stores the
 * neighbouring content items. For each missing neighbour it shows the disabled sprite and makes
 * that button non-interactable. A click on either button forwards its stored item to
 * View.ContentSelected.
 */
using UnityEngine;

using ValroLin.Input;
using ValroLin.MVC.Controller;
namespace ValroLin.MVC.View
{
	public class StopNavigation : MonoBehaviour 
	{

		public ScrollingText currentLocation;

		public GameObject showListButton;
		public GameObject hideListButton;

		public GazeButton previousContentItemButton;
		public GazeButton nextContentItemButton;

		public Sprite disabledPreviousSprite;
		public Sprite disabledNextSprite;
		private Sprite enabledSprite;

		private ContentViewModel previousContentViewModel;
		private ContentViewModel nextContentViewModel;

		private View view;

		void Awake()
		{
			// The previous button's sprite at Awake serves as the enabled look for both buttons.
			enabledSprite = previousContentItemButton.image.sprite;
			this.view = this.Resolve<View> ();
			previousContentItemButton.ClickHandler = OnPrevious;
			nextContentItemButton.ClickHandler = OnNext;
		}

		public void HideNextPreviousButtons()
		{
			nextContentItemButton.gameObject.SetActive (false);
			previousContentItemButton.gameObject.SetActive (false);
			currentLocation.SetText (string.Empty);
		}

		public void UpdateLocationText(string newLocation)
		{
			// Concatenating with string.Empty turns a null location into an empty string.
			currentLocation.SetText (string.Empty + newLocation);
		}

		public void ShowNextPreviousButtons(string currentStop, ContentViewModel prev, ContentViewModel next, ContentList currentlyActiveList)
		{
			nextContentItemButton.gameObject.SetActive (true);
			previousContentItemButton.gameObject.SetActive (true);
			this.nextContentViewModel = next;
			this.previousContentViewModel = prev;

			currentLocation.SetText (string.Empty + currentStop);

			var rect = nextContentItemButton.image.sprite.textureRect;
			if (prev != null)
			{
				previousContentItemButton.image.sprite = enabledSprite;
				ActivateButtons (previousContentItemButton.gameObject, true);
			} 
			else 
			{
				previousContentItemButton.image.sprite = disabledPreviousSprite;
				ActivateButtons(previousContentItemButton.gameObject, false);
			}

			if (next != null)
			{
				nextContentItemButton.image.sprite = enabledSprite;
				ActivateButtons (nextContentItemButton.gameObject, true);
			}
			else
			{
				nextContentItemButton.image.sprite = disabledNextSprite;
				ActivateButtons(nextContentItemButton.gameObject, false);
			}
		}

		void OnNext(GazeButton gazeButton)
		{
			// A missing neighbour leaves the click without effect, even if the button still
			// receives it.
			if (nextContentViewModel != null)
			{
				view.ContentSelected (nextContentViewModel);
			}
		}

		void OnPrevious(GazeButton gazeButton)
		{
			if (previousContentViewModel != null)
			{
				this.view.ContentSelected (previousContentViewModel);
			}
		}

		void ActivateButtons(GameObject buttonParent, bool activate)
		{
			// GetComponentsInChildren also returns a GazeButton on the parent object itself, so
			// the button and any nested buttons change together.
			GazeButton[] buttons = buttonParent.GetComponentsInChildren <GazeButton>();
			foreach (GazeButton b in buttons)
			{
				b.interactable = activate;
			}
		}
	}
}
