/*
 * A label whose font shrinks with its text length and which supplies a rotation for placing it; it
 * also runs in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroLin.UI
{
	[ExecuteInEditMode]
	public class Breadcrumb : MonoBehaviour {
		protected Text text;
		/// <summary>
		/// The transform object to control the rotation
		/// </summary>
		protected Transform anchor;
		#region Monobehaviour

		protected void Awake() {
			text = GetComponentInChildren<Text>();
			anchor = transform.FindChild("Breadcrumb_Anchor");
		}

		protected void Start() {

		}

		protected void Update() {

		}

		#endregion

		public void SetText(string value) {
			this.text.text = value; 
			// The size drops one point per character, so a 20-character text gets size 50.
			this.text.fontSize = 70-value.Length;
		}

		public float GetWidth() {
			return text.rectTransform.sizeDelta.x;
		}

		public Quaternion GetAnchorRotation() {
			anchor.localPosition = Vector3.right * 0.5f * GetWidth();
			Vector3 target = Camera.main.transform.position;
			// Matching the height limits the turn to yaw only, and the final 180° turn makes the
			// anchor face away from the camera.
			target.y = anchor.transform.position.y;
			anchor.LookAt(target,Vector3.up);
			anchor.Rotate(Vector3.up, 180f);
			return anchor.rotation;
		}
	}
}
