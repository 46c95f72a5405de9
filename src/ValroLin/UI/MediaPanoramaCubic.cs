/*
 * Shows a cube panorama whose six faces are downloaded separately. Show hides the renderers,
 * starts a pulsing scale animation that drives material alpha, and requests every face. Each
 * download callback only queues work, and Update runs at most one queued face per frame, so
 * texture creation is spread out. After the sixth face, loaded or not, the handler is called once,
 * the renderers are shown and the cube is moved onto the camera. Hide scales the cube up, waits
 * three seconds, then frees the face textures and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UIPrimitives;
using UnityEngine;
using ValroLin.MVC.Controller;
namespace ValroLin.UI
{
	public class MediaPanoramaCubic : MonoBehaviour, IMedia
	{
		[SerializeField]
		protected MeshRenderer[] cubeMeshRenderers;

		protected UITransformAnimator myUITransformAnimator;
		protected Material panoramaMaterial;
		protected Action<byte[]>[] cubicTextureLoadedActions;

		private MediaViewModel mediavm;

		#region Consts
        
		protected  readonly float TEXTURE_LOAD_INTERVAL = 0.01f;
		protected readonly Vector3 END_SCALE = new Vector3(1000f, 1000f, 1000f);
		protected readonly Vector3 HIDDEN_LOCAL_SCALE = new Vector3(0.01f, 0.01f, 0.01f);
		protected readonly Quaternion END_ROTATION = Quaternion.Euler(0.0f, -90f, 0);
		protected readonly float EXPAND_DURATION = 1f;
		/// <summary>
		/// Face indices in request order: NegativeX, PositiveZ, NegativeZ, PositiveX, PositiveY,
		/// NegativeY.
		/// </summary>
		protected readonly int[] cubeTextureLoadOrder = new int[] {1, 4, 5, 0, 2, 3 };

		#endregion
        
        
        
		#region State Variablaes

        
		protected int loadCount;
		protected Queue<Action> textureLoadCalls = new Queue<Action>();
		protected float lastTextureLoadTime;
		protected bool isShowing;
		protected Action<IMedia> loadingCompletedHandler;

		#endregion


		#region Methods

		void Awake() {
			myUITransformAnimator = GetComponent<UITransformAnimator>();
			panoramaMaterial = GetComponentInChildren<Renderer>().material;
			// Entry i handles face i, matching CubemapFace order, so LoadTexture can pick the
			// callback by face index.
			cubicTextureLoadedActions = new Action<byte[]>[] { 
				CubeTexturePositiveXLoaded,
				CubeTextureNegativeXLoaded,
				CubeTexturePositiveYLoaded,
				CubeTextureNegativeYLoaded,
				CubeTexturePositiveZLoaded,
				CubeTextureNegativeZLoaded
			};
		}



		void Start() {
		}

		void Update() {
			if (textureLoadCalls.Count == 0) { return; }
			// With a 0.01 s gap and frames about 0.017 s apart at 60 fps, one face is applied per
			// frame.
			if (Time.time - lastTextureLoadTime > TEXTURE_LOAD_INTERVAL) {
				Action top = textureLoadCalls.Dequeue();
				top.Invoke();
				lastTextureLoadTime = Time.time;
			}
		}

		public void Show(MediaViewModel mvm, Quaternion rotation, Action<IMedia> LoadingComepltedHandler) {
			loadingCompletedHandler = LoadingComepltedHandler;
			SetMaterialAlpha(0);
			mediavm = mvm;
			transform.rotation = rotation;
			LoadTexture();
		}



		/// <summary>
		/// The tween's progress becomes the alpha, so the cube fades in step with the scale pulse.
		/// </summary>
		protected void ExpandUpdate(float percent) {
			SetMaterialAlpha(percent);
		}

		public void Hide() {
			Destruct();
		}

		protected void ExpandComplete() {
		}

		protected void Destruct() {
			StartCoroutine(FadeAndDestruct());
		}

		protected IEnumerator FadeAndDestruct() {
			// Grows the cube by 15% on every axis; the textures are destroyed only after the
			// three-second wait.
			transform.localScale = new Vector3(transform.localScale.x * 1.15f, transform.localScale.y * 1.15f, transform.localScale.z * 1.15f);
			yield return new WaitForSeconds(3f);
			UnloadTexture();
			Destroy(gameObject);
		}

		protected void LoadingCompleted() {
			if (loadingCompletedHandler != null) { loadingCompletedHandler.Invoke(this); loadingCompletedHandler = null; }
			foreach (Renderer meshRenderer in gameObject.GetComponentsInChildren<Renderer>()) {
				meshRenderer.enabled = true;
			}
			Crosshair crosshair = this.Resolve<Crosshair>();
			crosshair.SetTooltipText(string.Empty);

			transform.position = Camera.main.transform.position;
			// The fixed -90° yaw replaces the rotation set in Show.
			transform.rotation = END_ROTATION;
		}

		protected void SetMaterialAlpha(float value) {
			for (int i = 0; i < cubeMeshRenderers.Length; i++) {
				cubeMeshRenderers [i].material.SetFloat("_AlphaMultiplier", value);
			}
		}

		public void SetTexture(byte[] img, CubemapFace cubemapFace) {
			Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
			// Each face gets its own new 2x2 texture, which TextureSetter fills from the image
			// bytes; a failed download (null) leaves it blank.
			cubeMeshRenderers[(int)cubemapFace].material.mainTexture = tex;
			if (img != null) MonoSingletone<ValroLin.Services.TextureSetter>.Instance.SetTexture(img, tex);
		}

		#region Texture Loading

		public void LoadTexture() {
			loadCount = 0;
			// Scale runs from 500 to 1000 on each axis over one second, ping-ponging, and
			// ExpandUpdate maps its progress to alpha.
			myUITransformAnimator.AddScaleStartAnimation(
         END_SCALE * 0.5f,
         END_SCALE,
         EXPAND_DURATION,
         UIAnimationUtility.EaseType.linear,
         ExpandComplete,
         ExpandUpdate,
         0,
         UIAnimation_Base.LoopType.PingPong
			);
			foreach (Renderer meshRenderer in gameObject.GetComponentsInChildren<Renderer>()) {
				meshRenderer.enabled = false;
			}
			for (int i = 0; i < 6; ++i) {
				int textureIndex = cubeTextureLoadOrder [i];
				// URL[0] is not used here: face index n is fetched from URL[n + 1], so NegativeX
				// (1) comes from URL[2].
				MonoSingletone<ValroLin.Services.DownloaderService>.Instance.DownloadRawImage(mediavm.URL [textureIndex + 1], cubicTextureLoadedActions [textureIndex]);
			}
		}

		private void UnloadTexture() {
			for (int i = 0; i < 6; i++) {
				Destroy(cubeMeshRenderers [i].material.mainTexture);
			}
		}



		protected void CubeTextureLoaded(byte[] img, CubemapFace cubemapFace) {
			if (img != null) {
				SetTexture(img, cubemapFace);
			}
			// Failed downloads still count, so completion fires after six callbacks even if some
			// faces have no image.
			loadCount++;
			if (loadCount == 6) { LoadingCompleted(); }
		}

		/// <summary>
		/// Runs when the download completes; the face itself is applied later from Update.
		/// </summary>
		protected void CubeTexturePositiveXLoaded(byte[] img) {
			textureLoadCalls.Enqueue(delegate { CubeTextureLoaded(img, CubemapFace.PositiveX); });
		}

		protected void CubeTextureNegativeXLoaded(byte[] img) {
			textureLoadCalls.Enqueue(delegate { CubeTextureLoaded(img, CubemapFace.NegativeX); });
		}

		protected void CubeTexturePositiveYLoaded(byte[] img) {
			textureLoadCalls.Enqueue(delegate { CubeTextureLoaded(img, CubemapFace.PositiveY); });
		}

		protected void CubeTextureNegativeYLoaded(byte[] img) {
			textureLoadCalls.Enqueue(delegate { CubeTextureLoaded(img, CubemapFace.NegativeY); });
		}

		protected void CubeTexturePositiveZLoaded(byte[] img) {
			textureLoadCalls.Enqueue(delegate { CubeTextureLoaded(img, CubemapFace.PositiveZ); });
		}

		protected void CubeTextureNegativeZLoaded(byte[] img) {
			textureLoadCalls.Enqueue(delegate { CubeTextureLoaded(img, CubemapFace.NegativeZ); });
		}

		public void HideImmediate() {
			Destruct();
		}

		#endregion
        
		#endregion
	}
}
