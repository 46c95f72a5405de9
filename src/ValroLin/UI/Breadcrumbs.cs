using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ValroLin;

namespace ValroLin.UI 
{
	public class Breadcrumbs : MonoBehaviour 
	{
		protected List< Breadcrumb > breadcrumbs;
		protected readonly string BREADCRUMB_RESOURCE_PATH = "UI/Screen/Breadcrumb";

		protected float currentX = 35.0f;

		protected void Awake()
		{
			breadcrumbs = new List<Breadcrumb>();
		}

		protected void Start()
		{
		}

		protected void Update()
		{		
		}

		/// <summary>
		/// Breadcrumbs already on screen are deleted, newest first, so currentX stays in step with
		/// the trail, and the new trail is laid out in their place.
		/// </summary>
		public void SetBreadcrumbs( string[] titles )
		{
			while( breadcrumbs.Count > 0 ) DeleteBreadcrumb( breadcrumbs.Count - 1 );

			// Reverses the caller's array in place, so the caller sees the new order afterwards.
			Array.Reverse( titles );

			StartCoroutine( AddBreadcrumbs( titles ) );
		}

		// Use this method to make sure the canvas is up to date before we render the breadcrumbs
		protected IEnumerator AddBreadcrumbs( string[] titles )
		{
			// Starts at the current count, which SetBreadcrumbs has emptied, so every title is added.
			for( int i = breadcrumbs.Count; i < titles.Length; i ++ )
			{
				float canvasWidth = Screen.canvas.GetComponent< RectTransform >().sizeDelta.x;
				// Example: with currentX 35 and a canvas 1000 wide, xPercent is 35 / 1200, about
				// 0.029.
				float xPercent = currentX / ( canvasWidth * 1.2f );
				
				string title = Truncate( titles[ i ], 40 );
				
				// Every breadcrumb after the first gets a separator.
				if( i != 0 ) title = " > " + title;
				
				Breadcrumb newBreadcrumb = AddBreadcrumb( title, xPercent );
				
				breadcrumbs.Add( newBreadcrumb );
				
				// Waits one frame so the canvas lays out the new text before its width is read.
				yield return 0;
				
				// The next breadcrumb starts where this one ends.
				currentX += newBreadcrumb.GetWidth();
				
				newBreadcrumb.transform.rotation = newBreadcrumb.GetAnchorRotation();
			}
		}
		
		protected Breadcrumb AddBreadcrumb( string text, float xPercent )
		{
			Screen screen = Application.Instance.Resolve< Screen >();

			// Create Breadcrumb
			GameObject breadcrumbResource = Resources.Load( BREADCRUMB_RESOURCE_PATH ) as GameObject;
			GameObject breadcrumbClone = Instantiate( breadcrumbResource, Vector3.zero, Quaternion.identity );
			breadcrumbClone.name = "Breadcrumb_" + text;
			Transform breadcrumbCloneTransform = breadcrumbClone.transform;
			breadcrumbCloneTransform.parent = transform;
			breadcrumbCloneTransform.position = screen.GetScreenPosition( xPercent, 0.75f );
			breadcrumbCloneTransform.localScale = Vector3.one;
			
			// Set title
			Breadcrumb breadcrumb = breadcrumbClone.GetComponent< Breadcrumb >();
			breadcrumb.SetText( text );
			
			return breadcrumb;
		}
		
		protected void DeleteBreadcrumb( int index )
		{
			// Gives back this breadcrumb's width so the next one added lands in its place.
			currentX -= breadcrumbs[ index ].GetWidth();
			
			Destroy( breadcrumbs[ index ].gameObject );
			breadcrumbs.RemoveAt( index );
		}
		
		protected void DeleteBreadcrumbs()
		{
			if( breadcrumbs == null ) return;
			
			for( int i = breadcrumbs.Count - 1; i >= 0; i -- )
			{
				DeleteBreadcrumb( i );
			}
		}
		
		// Truncate a string to a specified length and add ellipses at the end
		protected string Truncate( string value, int length )
		{
			if( value == null ) return null;
			
			// The result can be up to length + 3 characters because of the ellipsis.
			if( value.Length > length ) value = value.Substring( 0, length ) + "...";
			
			return value;
		}
	}
}
