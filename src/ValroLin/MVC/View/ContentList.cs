/*
 * Shows a filtered list of content view models as pages of four items placed along a spline. The
 * visible page sits at spline time 0.5, its neighbours at 0.25 and 0.75, and pages at 0 or 1 are
 * off screen. AddElements and Sort pick the visible subset and rebuild pages from the pool.
 * NextPage and PreviousPage create one new page at an end, then move every page a quarter step;
 * pages that land on an end are returned to the pool in OnPageReachPosition. Item clicks flow
 * through ContentItemSelected into SetSelectedContentItem, which may turn a page, and the
 * pagination widget tracks the visible page number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValroLin.MVC.Controller;

namespace ValroLin.MVC.View
{
    public class ContentList : MonoBehaviour
    {
        public enum SortingMode
        {
            Original,
            Alphabetical,
        }

        private const float PAGE_WIDTH = 4.75f;
        private const float PAGE_HEIGHT = 4.75f;
        private const float SCROLL_SPEED = 4;
        /// <summary>
        /// SCROLL_DRAG and SCROLL_DEADZONE drive the swipe decay in UpdateSwipe.
        /// </summary>
        private const float SCROLL_DRAG = 0.07f;
        private const float SCROLL_DEADZONE = 6f;
        

        /// <summary>
        /// This path doubles as the pool key when pages are stored and fetched.
        /// </summary>
        private readonly string CONTENT_PAGE_RESOURCE_PATH = "UI/ContentPage/ContentPage";
        private const string EMPTY_ITEM_RESOURCE_PATH = "UI/ContentItem/EmptyItem";
        /// <summary>
        /// Every page has exactly four child slots, filled with content items or empty
        /// placeholders. A slot's number also picks the item's text corner.
        /// </summary>
        public const int ITEMS_PER_PAGE = 4;
        public const float HIDE_SHOW_DURATION = 1.0f;

        private ContentList parent;
        

        public ContentPagination contentPagination;
        /// <summary>
        /// Sizes the two page-position arrays allocated in Awake.
        /// </summary>
        protected readonly int NUM_PAGES = 5;
        
        private StopNavigation stopNavigation;
        private ContentItem selectedContentItem;
        public List<ContentItem> contentItems;
	    private ContentView contentView;
        private List<ContentViewModelGroup> contentGroups;
        public List<GameObject> contentPages;
	    
        /// <summary>
        /// allViewModels is the whole list given to AddElements. sortedViewModels is the subset
        /// chosen by currentInfo.sort, and every paging index refers to it, while ShowMediaNav
        /// steps through allViewModels.
        /// </summary>
        private ContentViewModel[] allViewModels;
        private ContentViewModel[] sortedViewModels;

	    private PoolManager poolManager;
        private SplineTransformer splineTransformer;
        /// <summary>
        /// index is the position in sortedViewModels of the first item on the visible page; sort is
        /// the filter character read by UpdateSort.
        /// </summary>
        public ContentListInfo currentInfo;
        private float[] pageGoalPosition;
        private float[] currentPagePosition;
        private string title;

        private float currentSwipe = 0.0f;

        /// <summary>
        /// Invoked after the selection has been updated, with the chosen view model.
        /// </summary>
        public Action<ContentViewModel> OnContentItemSelected;

        public bool allowNav;

        /// <summary>
        /// Blocks further page turns while pages move; the first walker callback to arrive clears
        /// it.
        /// </summary>
        private bool isScrolling;

        public ContentList Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        private void Awake()
        {
            contentPages = new List<GameObject>();
            contentGroups = new List<ContentViewModelGroup>();
            contentItems = new List<ContentItem>();

            pageGoalPosition = new float[NUM_PAGES];
            currentPagePosition = new float[NUM_PAGES];

            poolManager = PoolManager.Instance;
            splineTransformer = GetComponent<SplineTransformer>();
        }

        private void OnEnable()
        {
            // Looked up each time the component is enabled rather than once in Awake.
            stopNavigation = this.Resolve<StopNavigation>();
            contentPagination = this.Resolve<ContentPagination>();
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void Hide(bool left)
        {
            foreach (GameObject go in contentPages)
            {
                go.SetActive(false);
            }
            contentPagination.gameObject.SetActive(false);
        }

        public void Show()
        {
            foreach (GameObject go in contentPages)
            {
                go.SetActive(true);
            }
            contentPagination.gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns currentInfo as it was, then resets the live value to index 0 and sort '*', which
        /// UpdateSort treats as no filter. With no child pages, the reset value is what gets
        /// returned.
        /// </summary>
        public ContentListInfo Clear()
        {
            if (transform.childCount == 0)
            {
                currentInfo.index = 0;
                currentInfo.sort = '*';
                return currentInfo;
            }

            ContentListInfo ret = currentInfo;
            // set the return values to "nothing"
            currentInfo.index = 0;
            currentInfo.sort = '*';
            return ret;
        }

        public void AddElements(ContentViewModel[] viewModels, ContentListInfo startInfo)
        {
            allViewModels = viewModels;
            // startInfo.index is used as given, as the first item of the visible page.
            currentInfo = startInfo;

            UpdateSort();
            InitPages();
        }

        public void Sort(char c)
        {
            currentInfo.sort = c;
            // The index goes back to 0 because the old position may lie past the end of the new
            // filtered list.
            currentInfo.index = 0;
            UpdateSort();
            InitPages();
        }

        /// <summary>
        /// A letter keeps items whose text begins with exactly that character (case-sensitive),
        /// ordered by text. '#' keeps items beginning with a digit in their original order. Any
        /// other character, such as '*', keeps the full list unchanged.
        /// </summary>
        private void UpdateSort()
        {
            // sort normally
            if (char.IsLetter(currentInfo.sort))
            {
                sortedViewModels = allViewModels.Where(vm => vm.Text[0] == currentInfo.sort).OrderBy(vm => vm.Text).ToArray();
            }
            else if (currentInfo.sort == '#')
            {
                sortedViewModels = allViewModels.Where(vm => char.IsDigit(vm.Text[0])).ToArray();
            }
            else
            {
                sortedViewModels = allViewModels;
            }
        }

	    /// <summary>
	    /// Returns every page and its items to the pool, using the view model as key for content
	    /// items and the empty-item path for placeholders, and forgets them. The inner loop ends
	    /// only because pooling detaches each child from the page.
	    /// </summary>
	    private void RemoveAllPages()
	    {
		    // Only the bookkeeping lists are cleared here; the pages themselves are found through
		    // this transform's children below.
		    contentPages.Clear();
		    contentItems.Clear();
		    while (transform.childCount > 0)
		    {
			    Transform pageTransform = transform.GetChild(0);
			    while (pageTransform.transform.childCount > 0)
			    {
				    GameObject go = pageTransform.transform.GetChild(0).gameObject;
				    ContentItem cie = go.GetComponent<ContentItem>();
				    if (cie != null)
				    {
					    // Content items are pooled under their view model, so the same model can
					    // get its object back from GetGameObjectByViewModel.
					    poolManager.StoreGameObject(cie.ContentViewModel, cie.Despawn());
				    }
				    else
				    {
					    poolManager.StoreGameObject(EMPTY_ITEM_RESOURCE_PATH, pageTransform.transform.GetChild(0).gameObject);
				    }
			    }
			    poolManager.StoreGameObject(CONTENT_PAGE_RESOURCE_PATH, pageTransform.gameObject);
		    }
	    }
        
        /// <summary>
        /// Builds the visible page at 0.5, the next at 0.75 if items lie past it, and the
        /// previous at 0.25 if the index is past zero. SetAsFirstSibling keeps the visible page as
        /// the last child, which SetSelectedContentItem relies on.
        /// </summary>
        private void InitPages()
        {
	        RemoveAllPages();
            
	        RectTransform tempPage = CreatePage(currentInfo.index, 0.5f);

			Debug.logger.Log("Created first page");
			// A following page exists only if items remain past the visible four. With index 8 and
			// 12 items, 12 < 12 is false, so no page is made at 0.75.
			if (currentInfo.index + ITEMS_PER_PAGE < sortedViewModels.Length)
			{
	            tempPage = CreatePage(currentInfo.index + ITEMS_PER_PAGE, 0.75f);
				tempPage.SetAsFirstSibling();
			}

            if (currentInfo.index > 0)
            {
                tempPage = CreatePage(currentInfo.index - ITEMS_PER_PAGE, 0.25f);
                tempPage.SetAsFirstSibling();
            }

            // Page count is the number of items divided by four, rounded up. 9 items give 8/4+1 =
            // 3. For 0 items, C# integer division truncates toward zero, so -1/4 is 0 and the
            // count is 1.
            contentPagination.SetPageCount((sortedViewModels.Length - 1) / ITEMS_PER_PAGE + 1);

            // The index is converted to a page number by integer division: index 8 gives page 2.
            if (currentInfo.index > 0)
            {
                contentPagination.SetCurrentIndex(currentInfo.index / ITEMS_PER_PAGE);
            }
        }

	    /// <summary>
	    /// Runs once for each walker that finishes a MoveTo. The spline times are compared exactly,
	    /// so the positions in use must land on the quarter marks 0, 0.25, 0.5, 0.75 and 1.
	    /// </summary>
	    private void OnPageReachPosition(SplineWalker walker)
        {
            isScrolling = false;
            // The page that lands in view becomes the last child, as SetSelectedContentItem expects.
            if (walker.currentTime == 0.5f)
            {
                walker.transform.SetAsLastSibling();
            }

            // check if the page is offscreen
            if (walker.currentTime == 0 || walker.currentTime == 1)
            {
	            contentPages.Remove(walker.gameObject);
	            while (walker.transform.childCount > 0)
	            {
		            GameObject go = walker.transform.GetChild(0).gameObject;
		            ContentItem cie = go.GetComponent<ContentItem>();
		            if (cie != null)
		            {
			            contentItems.Remove(cie);
			            poolManager.StoreGameObject(cie.ContentViewModel, cie.Despawn());
		            }
		            else
		            {
			            poolManager.StoreGameObject(EMPTY_ITEM_RESOURCE_PATH, walker.transform.GetChild(0).gameObject);
		            }
	            }
	            poolManager.StoreGameObject(CONTENT_PAGE_RESOURCE_PATH, walker.gameObject);
            }
        }

        /// <summary>
        /// Example: with index 8, the index becomes 4, and a page for items 0 to 3 is made at time
        /// 0. All pages then step +0.25: 0 to 0.25, 0.25 to 0.5, 0.5 to 0.75, and 0.75 to 1, where
        /// that page is pooled.
        /// </summary>
        public void PreviousPage()
        {
	        if (isScrolling)
		        return;

            if (currentInfo.index <= 0)
            {
                Debug.logger.Log("Beginning Of Pages: " + currentInfo.index);
                return;
            }

            currentInfo.index -= ITEMS_PER_PAGE;
            if (currentInfo.index > 0)
            {
	            RectTransform tempPage = CreatePage(currentInfo.index - ITEMS_PER_PAGE, 0);
                tempPage.SetAsFirstSibling();
            }
            else
            {
                // If the index was not a multiple of four (say 2), subtracting four goes negative
                // and is clamped to 0 here.
                currentInfo.index = 0;
            }
            // Collected after the new page is created, so it moves along with the others.
            SplineWalker[] othersWalkers = transform.GetComponentsInChildren<SplineWalker>();
            for (int i = 0; i < othersWalkers.Length; ++i)
            {
                SplineWalker walker = othersWalkers[i];
                walker.MoveTo(splineTransformer, walker.currentTime + 0.25f, 1f, OnPageReachPosition );
	            isScrolling = true;
            }


            contentPagination.SetCurrentIndex(currentInfo.index / ITEMS_PER_PAGE);
        }

        internal int GetListLength()
        {
	        return allViewModels?.Length ?? 0;
        }

        /// <summary>
        /// Example: with index 4 and 10 items, 8 &gt;= 10 is false, so the index becomes 8. Then 12
        /// &lt; 10 is false, so no page is added at time 1 and only the existing pages step -0.25.
        /// </summary>
        public void NextPage()
        {
	        if (isScrolling)
		        return;

            if (currentInfo.index + ITEMS_PER_PAGE >= sortedViewModels.Length)
            {
                Debug.logger.Log("End Of Pages");
                return;
            }

            currentInfo.index += ITEMS_PER_PAGE;
            if (currentInfo.index + ITEMS_PER_PAGE < sortedViewModels.Length)
            {
	            RectTransform tempPage = CreatePage(currentInfo.index + ITEMS_PER_PAGE, 1);
				tempPage.SetAsFirstSibling();
            }
            else
            {
            }
            SplineWalker[] othersWalkers = transform.GetComponentsInChildren<SplineWalker>();
			for (int i = 0; i < othersWalkers.Length; ++i)
            {
                SplineWalker walker = othersWalkers[i];
                walker.MoveTo(splineTransformer, walker.currentTime - 0.25f, 1f, OnPageReachPosition );
	            isScrolling = true;
            }
            contentPagination.SetCurrentIndex(currentInfo.index / ITEMS_PER_PAGE);
        }

	    /// <summary>
	    /// Takes a page from the pool, parents it under this list and fills its four slots from
	    /// sortedViewModels starting at startItemIndex. It then places the page at spline time pos.
	    /// </summary>
	    private RectTransform CreatePage(int startItemIndex, float pos)
	    {
		    RectTransform page = poolManager.GetGameObjectByResourcePath(CONTENT_PAGE_RESOURCE_PATH).transform as RectTransform;
		    page.parent = transform;
		    page.localPosition = Vector3.zero;
		    page.localRotation = Quaternion.identity;
		    // Pages created at either end of the spline start at zero scale.
		    if (pos == 0 || pos == 1)
		    {
			    page.localScale = Vector3.zero;
		    }
		    contentPages.Add(page.gameObject);
		    // Define the number of items to show on each page
		    int itemsToShow = ITEMS_PER_PAGE;
		    // A negative start shortens the page instead of failing. A start of -2 shows items 0
		    // and 1 in the first two slots. A start of 8 with 10 items shows items 8 and 9. The
		    // remaining slots get placeholders.
		    if (startItemIndex < 0)
		    {
			    itemsToShow = startItemIndex + ITEMS_PER_PAGE;
			    startItemIndex = 0;
		    }
		    else if (startItemIndex + itemsToShow > sortedViewModels.Length)
		    {
			    itemsToShow = sortedViewModels.Length - startItemIndex;
		    }

		    for (int itemNumber = 0; itemNumber < ITEMS_PER_PAGE; ++itemNumber)
		    {
			    if (itemNumber < itemsToShow)
			    {
				    ContentViewModel viewModel = sortedViewModels[itemNumber + startItemIndex];

				    GameObject cieGameObject = poolManager.GetGameObjectByViewModel(viewModel);
				    ContentItem contentItem = cieGameObject.GetComponent<ContentItem>();
				    contentItem.ContentViewModel = viewModel;
				    contentItem.Spawn();
				    // Neighbour links come from the filtered list and are set only where a
				    // neighbour exists.
				    if (itemNumber + startItemIndex > 0)
				    {
					    contentItem.previousContentViewModel = sortedViewModels[itemNumber - 1 + startItemIndex];
				    }
				    if (itemNumber + startItemIndex < sortedViewModels.Length - 1)
				    {
					    contentItem.nextContentViewModel = sortedViewModels[itemNumber + 1 + startItemIndex];
				    }
				    contentItem.transform.parent = page;
				    contentItem.transform.localPosition = Vector3.zero;
				    contentItem.transform.localRotation = Quaternion.identity;
				    contentItem.transform.localScale = Vector3.one;
				    // Clicks on this item are routed to the private
				    // ContentItemSelected(ContentItem) overload.
				    contentItem.SelectedAction = ContentItemSelected;
				    // Slot numbers 0 to 3 are cast straight to TextPosition values 0 to 3.
				    contentItem.SetTextCorner((ContentItem.TextPosition)itemNumber);
				    contentItems.Add(contentItem);
			    }
			    else
			    {
				    GameObject itemGameObject = poolManager.GetGameObjectByResourcePath(EMPTY_ITEM_RESOURCE_PATH);
				    itemGameObject.transform.parent = page;
				    itemGameObject.transform.localPosition = Vector3.zero;
				    itemGameObject.transform.localRotation = Quaternion.identity;
				    itemGameObject.transform.localScale = Vector3.one;
			    }
		    }

		    page.GetComponent<SplineWalker>().SnapTo(splineTransformer, pos);
		    return page;
	    }
	    
	    /// <summary>
	    /// Finds only items on pages that are currently built; returns null for any other view
	    /// model.
	    /// </summary>
	    private ContentItem GetContentItem(ContentViewModel cvm)
	    {
		    ContentItem contentItem = null;
		    foreach (ContentItem ci in contentItems)
		    {
			    if (ci.ContentViewModel == cvm)
			    {
				    contentItem = ci;
				    break;
			    }
		    }

		    return contentItem;
	    }
        
        /// <summary>
        /// Finds the selected item in the unfiltered list and links its previous and next models
        /// from there. The navigation therefore steps through every item, not just the filtered
        /// ones.
        /// </summary>
        public void ShowMediaNav()
        {
            if (selectedContentItem == null)
                return;
            for (int i = 0; i < allViewModels.Length; ++i)
            {
                ContentViewModel cvm = allViewModels[i];
                if (cvm == selectedContentItem.ContentViewModel)
                {
                    // set previous and next
                    selectedContentItem.previousContentViewModel = null;
                    selectedContentItem.nextContentViewModel = null;
                    if (i > 0)
                    {
                        selectedContentItem.previousContentViewModel = allViewModels[i - 1];
                    }
                    if (i < allViewModels.Length - 1)
                    {
                        selectedContentItem.nextContentViewModel = allViewModels[i + 1];
                    }
                }
            }


            // show the media nav
            CreateStopNavigation(selectedContentItem.ContentViewModel.Text, selectedContentItem.previousContentViewModel, selectedContentItem.nextContentViewModel, this);
        }
        
        public void ToggleLoadingWheels(bool active)
        {
	        foreach (var ci in contentItems)
	        {
		        ci.SetLoadingWheelActive(active);
	        }
        }

        private void CreateStopNavigation(string currentStop, ContentViewModel previousContentItem, ContentViewModel nextContentItem, ContentList currentlyActiveList)
        {
            // show the media nav
            stopNavigation.gameObject.SetActive(true);
            // The navigation object is activated in every case, but its buttons are filled only
            // when allowNav is set.
            if (allowNav)
                stopNavigation.ShowNextPreviousButtons(currentStop, previousContentItem, nextContentItem, currentlyActiveList);
        }

        /// <summary>
        /// Depth in the parent chain: a list with no parent returns 1, and its child returns 2.
        /// </summary>
        public int Height()
        {
	        if (parent == null)
	        {
		        return 1;
	        }
		    return 1+parent.Height();
	    }

        /// <summary>
        /// Move list according to any swiping done by the user
        /// </summary>
        private void UpdateSwipe()
        {
            if (Extensions.Abs(currentSwipe) > SCROLL_DEADZONE)
            {
                currentSwipe += Extensions.Sign(currentSwipe) * -1 * SCROLL_DRAG * Time.deltaTime;
            }
            else
            {
                currentSwipe = 0;
            }
        }

        private void ScrollToIndex(int index)
        {
        }

        private void ScrollToGroup(ContentViewModelGroup contentViewModelGroup)
        {
        }

        public void ScrollToPreviousStop()
        {

        }

        public void ScrollToNextStop()
        {
        }

        /// <summary>
        /// Left needs at least one full page before the index. Right compares against the first
        /// index of the last page. With 8 items, 8 % 4 is 0 and the limit is (2-1)*4 = 4. With 10
        /// items the limit is 2*4 = 8.
        /// </summary>
        public bool CanScroll(bool left)
        {
            if (left)
            {
                return currentInfo.index >= ITEMS_PER_PAGE;
            }
            else
            {
                if (sortedViewModels.Length % ITEMS_PER_PAGE == 0)
                {
                    return currentInfo.index < (sortedViewModels.Length / ITEMS_PER_PAGE - 1) * ITEMS_PER_PAGE;
                }
                else
                {
                    return currentInfo.index < (sortedViewModels.Length / ITEMS_PER_PAGE) * ITEMS_PER_PAGE;
                }
            }
        }

	    /// <summary>
	    /// Updates the highlight and page position first, then notifies listeners.
	    /// </summary>
	    private void ContentItemSelected(ContentItem contentItem)
        {
	        SetSelectedContentItem(contentItem.ContentViewModel);
            if (OnContentItemSelected != null)
	        {
		        OnContentItemSelected(contentItem.ContentViewModel);
	        }
        }
	    
	    /// <summary>
	    /// Entry point by view model. It does nothing when that model is not on a built page.
	    /// </summary>
	    public void ContentItemSelected(ContentViewModel cvm)
	    {
		    ContentItem contentItem = null;
		    foreach (ContentItem ci in contentItems)
		    {
			    if (ci.ContentViewModel == cvm)
			    {
				    contentItem = ci;
				    break;
			    }
		    }
		    if (contentItem != null)
		    {
			    ContentItemSelected(contentItem);
		    }
	    }

	    /// <summary>
	    /// Walks the filtered list to see whether the visible page starts before the new selection;
	    /// if the new item is not on the visible page (last child), one page is turned in that
	    /// direction.
	    /// </summary>
	    public void SetSelectedContentItem(ContentViewModel cvm)
	    {
		    ContentItem contentItem = GetContentItem(cvm);

		    if (contentItem == null)
		    {
			    return;
		    }

		    ContentViewModel previouslySelectedContentViewModel = null;
		    // make sure the old content item is reset
		    if (selectedContentItem != null)
		    {
			    // Only the highlight of the previous item is cleared; its page is left where it
			    // is.
			    selectedContentItem.SetSelected(false);
			    previouslySelectedContentViewModel = selectedContentItem.ContentViewModel;
		    }
		    selectedContentItem = contentItem;
		    selectedContentItem.SetSelected(true);
		    bool isForward = true;
		    int position = 0;
		    // isForward becomes false once the walk reaches the visible page's first index before
		    // finding the selection. With index 4, selecting position 6 gives NextPage if the item
		    // is off the visible page, while selecting position 2 gives PreviousPage.
		    foreach (ContentViewModel svm in sortedViewModels)
		    {
			    if (position++ == currentInfo.index)
			    {
				    isForward = false;
			    }
			    if (svm == selectedContentItem.ContentViewModel)
			    {
				    break;
			    }
		    }
		    // The last child is taken as the visible page, which the sibling ordering in InitPages
		    // and OnPageReachPosition maintains.
		    int maxPages = transform.childCount;
		    Transform activePage = transform.GetChild(maxPages - 1);

		    if (selectedContentItem.transform.parent != activePage)
		    {
			    if (!isForward)
			    {
				    NextPage();
			    }
			    else
			    {
				    PreviousPage();
			    }
		    }
	    }

        public void ShowLocationMarkers(bool show)
        {
            foreach (ContentItem contentItem in contentItems)
            {
                contentItem.showMarker = show;
            }
        }

        public void OnSwipeHorizontal(float swipeDelta, float swipeThreshold)
        {
	        // The raw swipe delta is scaled by ten and replaces the previous value rather than
	        // adding to it.
	        currentSwipe = swipeDelta * 10;
        }
    }
}
