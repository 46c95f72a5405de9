/*
 * Presents one paged content list with an optional letter filter, and fades it in and out.
 * CreateList shows or hides the LettersList from the first characters of the item texts, then
 * fills the list and sets both page buttons from the start index. Page buttons, left and right
 * head swipes, and letter picks all drive the same ContentList and then re-sync the enabled and
 * disabled button pairs. SetVisibility runs a CanvasGroup fade coroutine; when the fade reaches
 * zero it also stops raycasts and switches off the list and its utility objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ValroLin.Input;
using ValroLin.MVC.Controller;
using ValroLin.MVC.Model;

namespace ValroLin.MVC.View
{
	public class ContentView : MonoBehaviour, ISwipeDiscrete
	{
		public static readonly float HIDDEN_LEFT_POSITION = 0f; 
		public static readonly float HIDDEN_RIGHT_POSITION = 1f; 
		public static readonly float LIST_RADIUS = 5.95f;
		public static readonly Vector3 ITEM_SPAWN_POSITION = new Vector3 (0, 0, LIST_RADIUS);

		public Action<ContentViewModel> ContentItemSelectedAction {get; set;}
		public Action<char> LetterSelectedAction { get; set; }

		[SerializeField]
		private LettersList lettersList;

		[SerializeField]
		private UnityEngine.UI.Text categoryTitle;

		[Header("List Default Size")]
		[SerializeField]
		private int currentWidth = 2;
		[SerializeField]
		private int currentHeight = 2;

		private float totalListSize = 1;

		[Header ("Buttons")]
		[SerializeField] public GazeButton nextPage;
		[SerializeField] public GazeButton previousPage;
		[SerializeField] private GameObject disabledNext;
		[SerializeField] private GameObject disabledPrevious;

		private Stack<ContentList> contentLists;
		[SerializeField]
		private ContentList contentList;
		[SerializeField]
		private GameObject utilParent;
		private PoolManager poolManager;
		private readonly string CONTENT_LIST_RESOURCE_PATH = "UI/ContentList/ContentList";
		private bool isVisible;
		private CanvasGroup canvasGroup;
		Stack<int> indeciesStack;


		void Awake()
		{
			// Awake registers the view with Application and with InputHandler for discrete swipes
			// and binds the page buttons, so the serialized references must be set before it runs.
			this.poolManager = MonoSingletone<PoolManager>.Instance;
			this.canvasGroup = this.GetComponent<CanvasGroup> ();
			this.contentLists = new Stack<ContentList>();
			this.indeciesStack = new Stack<int>();
			Application.Instance.Register (this);
			nextPage.ClickHandler = NextPage;
			previousPage.ClickHandler = PreviousPage;
			ValroLin.Input.InputHandler.Instance.Register<ISwipeDiscrete> (gameObject);
		}

		void Start()
		{
			// Subscribing in Start, after every Awake, means the letters list already exists; each
			// letter pick re-sorts the list.
			this.lettersList.OnLetterSelected += LettersList_OnLetterSelected;
		}

		void Update()
		{

		}

		void LettersList_OnLetterSelected(char c)
		{
			this.SortList (c);
		}

		public void Register(Action<ContentViewModel> contentSelectedAction, Action<char> letterSelectedAction)
		{
			this.ContentItemSelectedAction = contentSelectedAction;
			this.LetterSelectedAction = letterSelectedAction;
		}


		public void CreateList(ContentViewModel[] viewModels, ContentListInfo info, string title, bool enableSorting, bool allowNav)
		{
			// Null or empty input leaves the letters list, the list and the page buttons as they
			// were.
			if (viewModels == null || viewModels.Length < 1)
			{
				return;
			}

			if (enableSorting)
			{
				ShowLettersList (viewModels, info.sort);
			}
			else
			{
				this.lettersList.Hide ();
			}
			this.CreateContentList (viewModels, info, title, this.contentList, allowNav);
		}

		protected void CreateContentList(ContentViewModel[] cvm, ContentListInfo info, string title, ContentList parentContentList, bool allowNav)
		{
			this.contentList.OnContentItemSelected = OnContentItemSelected;
			this.contentList.Title = title;
			categoryTitle.text = title;
			this.contentList.allowNav = allowNav;
			Debug.Log("START AT INDEX: "+info.index);
			this.contentList.AddElements(cvm, info); 
			// A start index inside the first page leaves no earlier page, so the previous button
			// is swapped for its disabled twin.
			if (info.index < ContentList.ITEMS_PER_PAGE) 
			{
				previousPage.enabled = false; 
				previousPage.gameObject.SetActive (false);
				disabledPrevious.gameObject.SetActive (true);
			} else  
			{
				previousPage.enabled = true; 
				previousPage.gameObject.SetActive (true);
				disabledPrevious.gameObject.SetActive (false);
			}

			// Integer division rounds the index down to the start of its page. With 10 items per
			// page and index 23, this gives 20 + 10 = 30, so next stays available only when there
			// are more than 30 items.
			if (cvm.Length > info.index / ContentList.ITEMS_PER_PAGE * ContentList.ITEMS_PER_PAGE + ContentList.ITEMS_PER_PAGE) 
			{ 
				nextPage.enabled = true; 
				nextPage.gameObject.SetActive (true);
				disabledNext.gameObject.SetActive (false);
			}
			else
			{
				nextPage.enabled = false; 
				nextPage.gameObject.SetActive (false);
				disabledNext.gameObject.SetActive (true);
			}
		}

		private void ShowLettersList(ContentViewModel[] viewModels, char c)
		{
			//Gather all characters that are at the beginning of a string
			HashSet<char> chars = new HashSet<char> ();
			// '#' stands for items that begin with a digit and is kept only when at least one such
			// item exists.
			chars.Add ('#');
			bool displayNumbers = false;
			foreach (ViewModel vm in viewModels)
			{
				if (Char.IsDigit (vm.Text [0]))
				{
					displayNumbers = true; 
				}
				// The HashSet keeps each first character once, however many items share it.
				chars.Add (vm.Text [0]);
			}

			if (!displayNumbers)
			{
				Debug.Log ("Remove chars: " + chars.Remove ('#'));
			}
			//Display the sorting options
			this.lettersList.ShowCharList (chars.ToArray(), c);
		}

		private void SortList(char c)
		{
			if (contentList != null)
			{
				this.contentList.Sort (c);
				// Sorting starts again at the first page, so the page buttons follow the new length.
				FollowPage ();
			}
		}

		// Both page buttons follow the page in view, switched as NextPage and PreviousPage switch them.
		private void FollowPage()
		{
			nextPage.enabled = contentList.CanScroll (false);
			nextPage.gameObject.SetActive (nextPage.enabled);
			disabledNext.SetActive (!nextPage.enabled);
			previousPage.enabled = contentList.CanScroll (true);
			previousPage.gameObject.SetActive (previousPage.enabled);
			disabledPrevious.SetActive (!previousPage.enabled);
		}

		public int GetHeight() {
			return this.contentList.Height ();
		}

		void OnContentItemSelected(ContentViewModel vm)
		{
			if (this.ContentItemSelectedAction != null)
			{
				this.ContentItemSelectedAction (vm);
			}
		}

		public bool CanGoBack()
		{
			return contentList.Height() > 1;
		}

		public ContentListInfo ClearList()
		{
			return contentList.Clear();
		}

		public void NextPage(GazeButton button)
		{
			// Nothing moves when there is no later page. After a move both pairs are re-evaluated,
			// since leaving the first page enables previous and reaching the last page disables
			// next.
			if (contentList.CanScroll (false))
			{
				contentList.NextPage ();
				if (contentList.CanScroll (false)) 
				{
					nextPage.enabled = true;
					nextPage.gameObject.SetActive (true);
					disabledNext.gameObject.SetActive (false);
				} 
				else  
				{
					nextPage.enabled = false;
					nextPage.gameObject.SetActive (false);
					disabledNext.gameObject.SetActive (true);
				}

				if (contentList.CanScroll(true))
				{
					previousPage.enabled = true;
					previousPage.gameObject.SetActive (true);
					disabledPrevious.gameObject.SetActive (false);
				}
				else
				{
					previousPage.enabled = false;
					previousPage.gameObject.SetActive (false);
					disabledPrevious.gameObject.SetActive (true);
				}
			} 
		}

		public void PreviousPage(GazeButton button)
		{
			// Mirrors NextPage: it acts only when an earlier page exists, then refreshes both
			// button pairs.
			if (contentList.CanScroll(true))
			{
				contentList.PreviousPage ();
				if (contentList.CanScroll(true))
				{
					previousPage.enabled = true;
					previousPage.gameObject.SetActive (true);
					disabledPrevious.gameObject.SetActive (false);
				}
				else
				{
					previousPage.enabled = false;
					previousPage.gameObject.SetActive (false);
					disabledPrevious.gameObject.SetActive (true);
				}
				if (contentList.CanScroll (false)) 
				{
					nextPage.enabled = true;
					nextPage.gameObject.SetActive (true);
					disabledNext.gameObject.SetActive (false);
				} 
				else  
				{
					nextPage.enabled = false;
					nextPage.gameObject.SetActive (false);
					disabledNext.gameObject.SetActive (true);
				}
			}
		}

		public void ShowMediaNav()
		{
			contentList.ShowMediaNav ();
		}

		public void SetSelectedContentItem(ContentViewModel cvm)
		{
			Debug.Log ("SETSELECTEDSONONDOASDN"); 
			// A hidden list is switched on so it can take the selection, then switched off again
			// after two seconds unless SetVisibility shows it first.
			if (!isVisible)
			{
				contentList.gameObject.SetActive (true);
				contentList.SetSelectedContentItem (cvm);
				Invoke ("DeactivateListWorkAround", 2.0f);
			} 
			else 
			{
				contentList.SetSelectedContentItem(cvm);
			}
			FollowPage ();
		}
		private void DeactivateListWorkAround()
		{
			contentList.gameObject.SetActive (false);
		}

		public void SetVisibility(bool visible)
		{
			// Repeated calls with the same state are ignored, so a fade in progress is not
			// restarted.
			if (isVisible == visible)
			{
				return;
			}

			// Stopping the running fade first keeps two fades from writing alpha in the same
			// frames.
			this.StopAllCoroutines ();
			if (visible)
			{
				// A list switched on by SetSelectedContentItem while hidden must stay on now.
				CancelInvoke ("DeactivateListWorkAround");
				contentList.gameObject.SetActive (true);
				this.utilParent.SetActive (true);
				StartCoroutine (FadeUIElements (0.0f, 1.0f, 1f));
				this.isVisible = visible;
			} 
			else
			{
				StartCoroutine (FadeUIElements (1.0f, 0.0f, 1f));
				this.isVisible = visible;
			}

			contentList.ShowLocationMarkers (visible);
		}

		private IEnumerator FadeUIElements(float from, float destination, float duration)
		{
			if (duration > 0f)
			{
				float t = 0f;
				// Alpha follows elapsed time: fading 0 to 1 over 1 s gives 0.5 after half a
				// second. The loop ends once t passes duration, so the last value inside it may
				// fall short.
				while (t <= duration)
				{
					if (t > duration)
					{
						t = duration;
					}

					float valueToLerp = Mathf.Lerp (from, destination, t / duration);
					canvasGroup.alpha = valueToLerp;
					yield return null;
					t += Time.deltaTime;
				}
			}

			// Setting the destination exactly covers both a zero duration and a loop that stopped
			// short of it.
			this.canvasGroup.alpha = destination;

			// After a fade-out, input returns only when a later fade-in completes, because
			// raycasts are re-enabled only at its end.
			if (destination == 0)
			{
				this.canvasGroup.blocksRaycasts = false;
				this.contentList.ToggleLoadingWheels (false);
				this.contentList.gameObject.SetActive (false);
				this.utilParent.SetActive (false);
			}
			else
			{
				this.canvasGroup.blocksRaycasts = true;
				this.contentList.ToggleLoadingWheels (true);
			}
		}

		public int GetCurrentListLength()
		{
			if (this.contentList != null)
			{
				return this.contentList.GetListLength ();
			}
			return 0;
		}

		public void HideListFromView()
		{
			this.contentList.Hide (true);
		}

		public void ShowMainNavigation()
		{
			this.contentList.Show ();
		}

		public void OnSwipeDiscrete (HeadEventData eventData)
		{
			// A right swipe goes back a page and a left swipe goes forward. The page handlers do
			// not read their button argument, so null is passed.
			if (eventData.swipeDirection == SwipeDirection.right)
			{
				PreviousPage (null);
			} 
			else if (eventData.swipeDirection == SwipeDirection.left)
			{
				NextPage (null);
			}
		}
	}
}
