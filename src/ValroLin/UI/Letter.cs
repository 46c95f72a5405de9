using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValroLin.UI
{
	/// <summary>
	/// One character of the letter filter on the Screen; a gaze click on its Button selects it.
	/// Letters.ALL_CHAR shows as "ALL".
	/// </summary>
	public class Letter : MonoBehaviour
	{
		protected Text text;
		protected ValroLin.Input.Button button;
		protected char character;
		protected Action< Letter > onSelected;

		public bool IsSelected { get; set; }

		protected void Awake()
		{
			text = GetComponentInChildren< Text >();
			button = GetComponentInChildren< ValroLin.Input.Button >();
			button.ClickHandler = Select;
		}

		public void SetCharacter( char value )
		{
			character = value;
			text.text = value == Letters.ALL_CHAR ? "ALL" : value.ToString();
		}

		public char GetCharacter()
		{
			return character;
		}

		protected void Select()
		{
			IsSelected = true;
			if( onSelected != null ) onSelected( this );
		}

		// Unhooks the letter before its GameObject is destroyed.
		public void Destroy()
		{
			button.ClickHandler = null;
			onSelected = null;
		}

		public Action< Letter > OnSelected
		{
			set { onSelected = value; }
		}
	}
}
