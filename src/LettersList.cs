/*
 * Shows a gaze-operated letter filter. Start binds every child GazeButton to one click handler and
 * hides the panel. ShowCharList fades the parent CanvasGroup in, puts every letter button into its
 * inactive animation, and then reactivates only the children that match the given characters. A
 * click raises OnLetterSelected with the label's first character, or '*' for a label containing
 * "ALL".
 */
using ValroLin.Input;
using System;
using UnityEngine;

public class LettersList : MonoBehaviour 
{
	private GazeButton[] buttons;
	private CanvasGroup canvasGroup;

	public event Action<char> OnLetterSelected;

	void Awake()
	{
		// The fade and raycast blocking act on the parent's CanvasGroup, so ShowCharList and Hide
		// depend on this lookup having run.
		canvasGroup = this.transform.parent.GetComponent<CanvasGroup> ();
	}

	void Start () 
	{
		buttons = this.GetComponentsInChildren<GazeButton> ();
		foreach (GazeButton button in buttons)
		{
			button.ClickHandler = LetterSelectedHandler;
		}
		this.Hide ();
	}
		
	public void ShowCharList(char[] charToShow, char selectedLetter)
	{
		//Let them be shown the array provided
		this.canvasGroup.alpha = 1.0f;
		this.canvasGroup.blocksRaycasts = true;
		buttons [0].gameObject.SetActive (true);

		DeactivateAllLetters ();
		//Diable numbers Area
		this.transform.GetChild (1).gameObject.GetComponent<Animator> ().SetTrigger ("InActive");

		foreach (char c in charToShow)
		{
			//populate the designated char if there is an appropriate designation;
			if (c == '#')
			{
				continue;//Ignore;
			}

			if (Char.IsDigit (c))
			{
				this.transform.GetChild (1).gameObject.GetComponent<Animator> ().ResetTrigger ("InActive");
			}

			//Handle the letters if the char is a letter
			if(Char.IsLetter(c))
			{
				//Filter the indexes of the letters in this.transfom.children ('A' -> index == 2)...
				int index = c - 63;
				// Child order is fixed: child 0 is always reactivated, child 1 is the numbers
				// area, and uppercase letters follow, so 'A' (65) maps to 65 - 63 = 2 and 'Z' maps
				// to 27.
				this.transform.GetChild (index).gameObject.GetComponent<Animator> ().ResetTrigger ("InActive");
			}
		}
		this.transform.GetChild (0).gameObject.GetComponent<Animator> ().ResetTrigger ("InActive");
	}

	private void DeactivateAllLetters()
	{
		foreach (GazeButton button in buttons)
		{
			// Buttons whose name contains "*" keep their current animation state.
			if (button.gameObject.name.Contains ("*"))
			{
				continue;
			}
			button.gameObject.SetActive (true);
			button.gameObject.GetComponent<Animator> ().ResetTrigger ("Normal");
			// Play the In Active Animation
			button.gameObject.GetComponent<Animator> ().SetTrigger ("InActive");
		}
	}

	public void Hide()
	{
		foreach (GazeButton button in buttons)
		{
			button.gameObject.GetComponent<Animator> ().ResetTrigger ("InActive");
			button.gameObject.GetComponent<Animator> ().SetTrigger ("Normal");
		}
		this.canvasGroup.alpha = 0.0f;
		this.canvasGroup.blocksRaycasts = false;
	}

	void LetterSelectedHandler(GazeButton button)
	{
		string buttonString = button.GetComponentInChildren<UnityEngine.UI.Text> ().text;
		char c = buttonString[0];
		// The "ALL" label is mapped to '*' in place of its first character.
		if (buttonString.Contains ("ALL"))
		{
			c = '*';
		}
		if (OnLetterSelected != null)
		{
			OnLetterSelected.Invoke (c);
		}
	}
}
