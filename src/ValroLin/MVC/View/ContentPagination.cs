/*
 * Builds a row of page dots between a previous arrow and a next arrow, all as children of this
 * transform, showing at most 36 dots at a time. SetPageCount destroys the old children and builds
 * a new row. SetCurrentIndex then moves the dot tagged "Selector" to the current page's slot and
 * hides or shows the arrows. Children are recognised by the tags "Selector", "PreviousArrow" and
 * "NextArrow", so the prefabs must carry those tags. The row's width is set to one unit per child.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValroLin.MVC.View
{
	public class ContentPagination : MonoBehaviour {
		public GameObject EmptyDot;
		public GameObject SelectorDot;
		public GameObject prevArrow;
		public GameObject nextArrow;

		private int pageCount;
		private int currentIndex;
		private int previousIndex;
		/// <summary>
		/// Largest number of dots shown at once; pages beyond this are shown in blocks of 36.
		/// </summary>
		private int MAX_DOTS = 36;

		void Awake(){
		}
			
		/// <summary>
		/// Lays out the prev arrow at sibling 0, then dots 1 through min(pageCount, 36) with the
		/// selector first, then the next arrow. For example, 5 pages give prev at 0, dots at 1 to 5
		/// and next at 6. The next arrow is hidden when all pages fit in one block.
		/// </summary>
		void Show(){
			int index = 1;

			GameObject prev = GameObject.Instantiate (prevArrow);
			prev.transform.SetParent (transform);
			prev.transform.localScale = Vector3.one;
			prev.transform.position = transform.position;
			prev.transform.localRotation = Quaternion.Euler (Vector3.zero);
			prev.transform.SetSiblingIndex (0);
			
			while (index <= (pageCount > MAX_DOTS ? MAX_DOTS : pageCount)) {
				GameObject go = null;
				if (index == 1) {
					go = Instantiate (SelectorDot);
				} else {
					go = Instantiate (EmptyDot);
				}
				go.transform.SetParent (transform);
				go.transform.localScale = Vector3.one;
				go.transform.position = transform.position;
				go.transform.localRotation = Quaternion.Euler (Vector3.zero);
				go.transform.SetSiblingIndex (index);
				index++;
			}

			GameObject next = GameObject.Instantiate (nextArrow);
			next.transform.SetParent (transform);
			next.transform.localScale = Vector3.one;
			next.transform.position = transform.position;
			next.transform.localRotation = Quaternion.Euler (Vector3.zero);
			next.transform.SetSiblingIndex (index);

			prev.GetComponent<UnityEngine.UI.Image>().enabled = false;
			if (pageCount < 37) {
				next.GetComponent<UnityEngine.UI.Image>().enabled = false;
			}
			SetWidth ();
		}

		/// <summary>
		/// Indices are 1-based, and a previousIndex of -1 tells Reorder that the selector has not
		/// moved yet.
		/// </summary>
		public void SetPageCount(int numOfPages){
			ResetState ();
			pageCount = numOfPages;
			currentIndex = 1;
			previousIndex = -1;
			Show ();
		}

		/// <summary>
		/// Children are copied into a list first because destroying them while iterating the
		/// transform would change it. DestroyImmediate removes them at once, so Show starts from an
		/// empty parent.
		/// </summary>
		private void ResetState(){
			List<GameObject> list = new List<GameObject> ();

			foreach (Transform child in this.transform) {
				list.Add (child.gameObject);
			}

			list.ForEach(child => DestroyImmediate(child));
			SetWidth ();
		}

		/// <summary>
		/// Takes a 0-based page index and stores it 1-based, so 0 becomes 1.
		/// </summary>
		public void SetCurrentIndex(int curIndex){
			currentIndex = curIndex + 1;
			Reorder ();
		}

		/// <summary>
		/// When there are more than 36 pages and the current page lies in a full block of 36, empty
		/// dots are added before the last child until there are 38 children. The loop skips the
		/// selector when counting dot positions. For example, with 40 pages and page 10, the next
		/// arrow shows because 36 &lt; 40; on page 37 it hides because 72 &gt;= 40. Moving from
		/// page 36 to 37 destroys the empty dots at positions 4 and above, since 40 - 36 = 4.
		/// Destroy is deferred, so those dots still count as children during this call.
		/// </summary>
		private void Reorder(){
			int currCount = 1;
			int totalCount = 0;

			GameObject selector = null;
			GameObject emptyObj = null;

			RectTransform rect = this.transform as RectTransform;
			int childCount = rect.childCount;

			if (pageCount > MAX_DOTS && currentIndex <= (pageCount / MAX_DOTS) * MAX_DOTS) {
				while (transform.childCount < MAX_DOTS + 2) {
					int index = transform.childCount;
					GameObject go = Instantiate (EmptyDot);
					go.transform.SetParent (transform);
					go.transform.localScale = Vector3.one;
					go.transform.localRotation = Quaternion.Euler (Vector3.zero);
					go.transform.SetSiblingIndex (index - 1);
				}
			}

			foreach (Transform child in this.transform) {
				
				if (child.gameObject.tag == "Selector") {
					selector = child.gameObject;
					currCount++;
				}
				else if (child.gameObject.tag == "PreviousArrow") {
					if (currentIndex > MAX_DOTS) {
						child.GetComponent<UnityEngine.UI.Image>().enabled = true;
					}
					else {
						child.GetComponent<UnityEngine.UI.Image>().enabled = false;
					}
					child.SetSiblingIndex (0);
				}
				else if (child.gameObject.tag == "NextArrow") {
					if ((((currentIndex - 1) / MAX_DOTS) + 1) * MAX_DOTS < pageCount) {
						child.GetComponent<UnityEngine.UI.Image>().enabled = true;
					}
					else {
						child.GetComponent<UnityEngine.UI.Image>().enabled = false;
					}
					child.SetSiblingIndex (transform.childCount);
				} else if (child.GetSiblingIndex () != (pageCount + 4)) {

					if(currentIndex == (pageCount / MAX_DOTS) * MAX_DOTS + 1 && currCount >= (pageCount - (pageCount / MAX_DOTS) * MAX_DOTS) && previousIndex == currentIndex - 1){
						Destroy(child.gameObject);
					}
					else if (currCount == currentIndex - (currentIndex / MAX_DOTS) * MAX_DOTS) {
						emptyObj = child.gameObject;
					}
					currCount++;
				}
				totalCount++;
			}

			//Reordering dots to show 36 dots at a time

			if (selector != null) {
				// Maps the page to its slot within its block of 36, so page 40 goes to slot 4.
				int swapIndex = currentIndex;
				if (swapIndex > MAX_DOTS) {
					swapIndex = ((swapIndex - 1) % MAX_DOTS) + 1;
				}
				selector.transform.SetSiblingIndex (swapIndex);
			}

			if (emptyObj != null) {
				if (previousIndex == -1) {
					emptyObj.transform.SetSiblingIndex (1);
				} else {
					// The empty dot is moved to the slot where the selector was last, which swaps the two.
					emptyObj.transform.SetSiblingIndex (((previousIndex - 1) % MAX_DOTS) + 1);
				}
			}
			previousIndex = currentIndex;

			SetWidth ();
		}

		/// <summary>
		/// The width is the dot count plus two arrow slots, for example 7 for 5 pages and 38 for
		/// any count above 36.
		/// </summary>
		void SetWidth(){
			RectTransform rect = this.transform as RectTransform;
			int numDots = (pageCount > MAX_DOTS ? MAX_DOTS + 2 : pageCount + 2);
			rect.sizeDelta = new Vector2 (numDots, rect.sizeDelta.y);
		}
		
		/// <summary>
		/// Disables only this object's own Image; the child dots and arrows keep their own state.
		/// </summary>
		public void Hide(){
			GetComponent<UnityEngine.UI.Image>().enabled = false;
		}
	}
}
