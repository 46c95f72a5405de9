using UnityEngine;

namespace ValroLin.UI
{
	/// <summary>
	/// The desk's dock; its emission is on while the desk is shrunk.
	/// </summary>
	public class Dock : MonoBehaviour
	{
		public static Dock instance;

		protected Renderer dockRenderer;

		protected void Awake()
		{
			instance = this;
			dockRenderer = GetComponentInChildren< Renderer >();
		}

		public void SetDeskState( bool isShrunk )
		{
			dockRenderer.material.SetFloat( "_Emission", isShrunk ? 1f : 0f );
		}
	}
}
