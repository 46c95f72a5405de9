/*
 * Fits one line of text into its rect and scrolls it on hover. SetText stores the full text and
 * enables scrolling when the text is wider than the rect. While not hovered, Update resets the
 * position and shortens the text with "..." until it fits. While hovered, OnFocusEnter restores
 * the full text and Update slides it left over scrollSpeed seconds, wrapping in from the right
 * once it has fully left.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValroLin.MVC.View
{
public class ScrollingText : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler 
{
	private bool isHover;
	private bool shouldScroll;

	public Text textHolder; 
	private Vector2 positionOffset;
	private Vector2 startPosition;
	private float timeOfEnter;
	private float timeOfExit;
	private string originalText;
	[SerializeField]
	private float scrollSpeed = 12f;
	private Quaternion textRotation;
	private Vector2 originalStartPosition; //Need this to stop "drifting":
	void Awake()
	{
		RectTransform textRect = (RectTransform)textHolder.transform;
		startPosition = textRect.anchoredPosition;
		originalStartPosition = startPosition;

		isHover = false;
		shouldScroll = false;
		timeOfEnter = Time.time;
		timeOfExit = Time.time;
	}

	void OnEnable()
	{
		// Make sure the start position is the origion of the transform
		RectTransform textRect = (RectTransform)textHolder.transform;
		// Each enable starts the text at the anchor origin.
		textRect.anchoredPosition = Vector2.zero;
	}

	void Update () 
	{
		RectTransform textRect = (RectTransform)textHolder.transform;

		if (shouldScroll == false)
		{
			return;
		}

		if (isHover == true)
		{
			textRect.rotation = textRotation;
			// The target lies one full text width left of the start, so the text has just left the
			// rect when the lerp ends.
			float newOffsetX = originalStartPosition.x + textHolder.preferredWidth;
			positionOffset = Vector2.left * newOffsetX;
		}

		if (isHover == false)
		{
			textRect.anchoredPosition = originalStartPosition;
			//Start at three instead of zero so the current set of characters doesn't get moved.
			//Hack this way in becasue trailing '..' is lost if Wrap Do Not is on.
			int i = 3;
			// Each pass drops one more character: a 20-character text first becomes its first 17
			// characters plus "...", then its first 16, until the width fits.
			while (textHolder.preferredWidth > textRect.sizeDelta.x)
				textHolder.text = originalText.Substring(0,originalText.Length-i++) + "...";
		}

		if (isHover == true)
		{
			// Once the text has moved its scaled width to the left, it is placed the same width
			// right of the start and the timer restarts, so it scrolls back in from the right.
			if (textRect.anchoredPosition.x <= originalStartPosition.x - (textHolder.preferredWidth * textRect.localScale.x))
			{
				Debug.Log(textHolder.preferredWidth * textRect.localScale.x);
				timeOfEnter = Time.time;
				Vector2 swapVec = textRect.anchoredPosition;
				textRect.anchoredPosition = originalStartPosition + (Vector2.right * textHolder.preferredWidth * textRect.localScale.x);
				this.startPosition = textRect.anchoredPosition;
				this.positionOffset = swapVec - textRect.anchoredPosition;
			}
		}

		if (isHover == true)
		{
			// Vector2.Lerp clamps its factor at 1, so the text rests at the target once
			// scrollSpeed seconds have passed.
			textRect.anchoredPosition = Vector2.Lerp(startPosition, originalStartPosition + positionOffset, ((Time.time - timeOfEnter) / (scrollSpeed)));
		}

		textRect.localRotation = Quaternion.identity;

	}

	public void SetText(string newText)
	{
		RectTransform textRect = (RectTransform)textHolder.transform;

		// Back to the start, as Update no longer moves a text that does not scroll.
		textRect.anchoredPosition = originalStartPosition;
		this.shouldScroll = false;
		this.originalText = newText;
		textHolder.text = originalText;

		if (textHolder.preferredWidth > textRect.sizeDelta.x)
		{
			shouldScroll = true;
			// This puts the text into its truncated, non-hover state.
			OnFocusExit ();                                                           
		}
	}

	public void OnFocusEnter()
	{
		RectTransform textRect = (RectTransform)textHolder.transform;
		
		if (shouldScroll == false)
		{
			return;
		}

		textRotation = textRect.rotation;

		timeOfEnter = Time.time;
		timeOfExit = Time.time;
		isHover = true;


		float originalWidth = textHolder.preferredWidth;
		textHolder.text = originalText;
		float newPreferredWidth = textHolder.preferredWidth;
		// Right-aligned text is shifted by the width gained, for example 160 - 100 = 60 to the
		// right, so the visible right edge stays in place.
		if (textHolder.alignment == TextAnchor.LowerRight)
		{
			textRect.anchoredPosition = textRect.anchoredPosition + new Vector2(newPreferredWidth - originalWidth, 0);
		}
		this.startPosition = textRect.anchoredPosition;
	}

	public void OnFocusExit()
	{
		RectTransform textRect = (RectTransform)textHolder.transform;

		if (shouldScroll == false)
		{
			return;
		}

		isHover = false;
		timeOfExit = Time.time;
		positionOffset = Vector2.zero;
		startPosition = textRect.anchoredPosition;
	}

	public void OnPointerEnter(PointerEventData eventData)
    {
		this.OnFocusEnter ();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
		this.OnFocusExit ();
    }
}
}
