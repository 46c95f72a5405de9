using UnityEngine;
using ValroLin.MVC.View;
using System;

namespace ValroLin.UI 
{
	public class Screen : MonoBehaviour 
	{
		[ SerializeField ]
		protected Letters letters;
		[ SerializeField ]
		protected Breadcrumbs breadcrumbs;		
		[ SerializeField ]
		protected Title locationTitle;
		[ SerializeField ]
		protected Title stopTitle;

		/// <summary>
		/// Static, so the last Screen to wake sets the canvas that Breadcrumbs reads.
		/// </summary>
		public static Canvas canvas;
		
		/// <summary>
		/// The screen arcs from 133 to 47 degrees, so xPercent 0 is at the start angle and 1 at the
		/// end.
		/// </summary>
		public static readonly float SCREEN_START_ANGLE = 133.0f;
		public static readonly float SCREEN_END_ANGLE = 47.0f;
		public static readonly float SCREEN_HEIGHT = 0.516f;

		protected Action< char > onLetterSelected;

		protected void Awake()
		{
			// Done in Awake so the canvas and letter handler are in place before other scripts'
			// Start.
			canvas = GetComponentInChildren< Canvas >();
			letters.OnLetterSelected = LetterSelected;
		}

		protected void Start()
		{
		}

		protected void Update()
		{	
		}

		// Set the letters on the screen
		public void SetLetters( char[] characters )
		{
			letters.AddLetters( characters );
		}

		// Set breadcrumbs on the screen
		public void SetBreadcrumbs( string[] titles )
		{
			breadcrumbs.SetBreadcrumbs( titles );
		}

		// Set the current location screen title
		public void SetLocationTitle( string text )
		{
			locationTitle.SetText( text );
		}

		// Set the current stop screen title
		public void SetStopTitle( string text )
		{
			stopTitle.SetText( text );
		}

		// Get a location on the screen in world space
		public Vector3 GetScreenPosition( float xPercent, float yPercent )
		{
			// Example: xPercent 0.5 gives 133 + 0.5 × (47 − 133) = 90 degrees, the middle of the
			// arc.
			float angle = SCREEN_START_ANGLE + xPercent * ( SCREEN_END_ANGLE - SCREEN_START_ANGLE );
			float x = ContentView.LIST_RADIUS * Mathf.Cos( angle * Mathf.Deg2Rad ) * transform.lossyScale.x;
			// yPercent 0.5 is the vertical centre; 0 and 1 are half the screen height below and
			// above it.
			float y = ( yPercent - 0.5f ) * SCREEN_HEIGHT * transform.lossyScale.y;
			float z = ContentView.LIST_RADIUS * Mathf.Sin( angle * Mathf.Deg2Rad ) * transform.lossyScale.z;

			return new Vector3( x, y, z ) + transform.position;
		}

		// A letter category has been selected
		protected void LetterSelected( char letter )
		{
			if( onLetterSelected != null ) onLetterSelected( letter );
		}

		public Action< char > OnLetterSelected
		{
			set { onLetterSelected = value; }
		}
	}
}
