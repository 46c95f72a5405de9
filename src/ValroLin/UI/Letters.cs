/*
 * Lays out a row of selectable letter objects across the curved screen and reports which one the
 * user picks. AddLetters replaces any previous row and puts an ALL_CHAR entry first. AddLetter
 * places each clone through Screen.GetScreenPosition, turns it relative to the main camera and
 * hooks its OnSelected to LetterSelected. LetterSelected passes the character to the callback set
 * through OnLetterSelected and clears the previous selection's flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ValroLin.UI 
{
	public class Letters : MonoBehaviour 
	{
		public const char ALL_CHAR = '\0';

		[ SerializeField ]
		protected AnimationCurve lettersSelectedCurve;
		
		protected Letter[] letters;
		protected Letter selectedLetter;
		
		protected Action< char > onLetterSelected;

		protected readonly string LETTER_RESOURCE_PATH = "UI/Screen/Letter";
		protected readonly float LETTER_SCALE = 4f;

		protected void Awake()
		{		
		}

		protected void Start()
		{
		}

		protected void Update()
		{		
		}

		public void AddLetters( char[] characters )
		{
			ClearLetters();
			
			// An empty array leaves no letters at all, not even the ALL_CHAR entry.
			if( characters.Length == 0 ) return;
			
			List< char > chars = new List< char >();
			
			chars.Add( ALL_CHAR );
			chars.AddRange( characters );
			
			float offset = 0.5f / chars.Count;
			letters = new Letter[ chars.Count ];
			
			for( int i = 0; i < chars.Count; i ++ )
			{
				// Each letter sits at the centre of an equal slice. With three characters plus
				// ALL_CHAR there are 4 entries, the offset is 0.125, and the positions are 0.125,
				// 0.375, 0.625 and 0.875.
				float xPercent = ( float )i / chars.Count + offset;
				Letter letter = AddLetter( chars[ i ], xPercent );
				letters[ i ] = letter;
			}
		}

		// Add a new letter to the screen at the specified percentage
		protected Letter AddLetter( char character, float xPercent )
		{
			Screen screen = Application.Instance.Resolve< Screen >();

			// Create Letter
			GameObject letterResource = Resources.Load( LETTER_RESOURCE_PATH ) as GameObject;
			GameObject letterClone = Instantiate( letterResource, Vector3.zero, Quaternion.identity );
			letterClone.name = "Letter_" + character;
			Transform letterCloneTransform = letterClone.transform;
			letterCloneTransform.parent = transform;
			letterCloneTransform.position = screen.GetScreenPosition( xPercent, 0.2f );
			letterCloneTransform.localScale = Vector3.one * LETTER_SCALE;
			Vector3 lookPosition = new Vector3( 
				Camera.main.transform.position.x,
				transform.position.y,
				Camera.main.transform.position.z );
			letterCloneTransform.LookAt( lookPosition, Vector3.up );
			// LookAt points the forward axis at the camera on this object's height, and the half
			// turn reverses it so that forward points away from the camera.
			letterCloneTransform.Rotate( 0, 180, 0 );
			
			// Set character
			Letter letter = letterClone.GetComponent< Letter >();
			letter.SetCharacter( character );
			letter.OnSelected = LetterSelected;

			return letter;
		}
		
		protected void ClearLetters()
		{
			if( letters == null ) return;
			
			for( int i = 0; i < letters.Length; i ++ )
			{
				letters[ i ].Destroy();
				Destroy( letters[ i ].gameObject );
			}
			letters = null;
		}

		protected void LetterSelected( Letter letter )
		{
			if( onLetterSelected != null ) onLetterSelected( letter.GetCharacter() );
			// The callback fires before the old selection is cleared.
			if( selectedLetter != null ) selectedLetter.IsSelected = false;
			selectedLetter = letter;
		}

		public Action< char > OnLetterSelected
		{
			set { onLetterSelected = value; }
		}
	}
}
