/*
 * On start, loads a raw texture file from the streaming assets folder, builds a Texture2D from its
 * bytes using the configured size, format and mipmap setting, and assigns it to this object's
 * renderer material.
 */
using UnityEngine;
using System.Collections;

namespace ValroLin
{
	public class RawTextureTest : MonoBehaviour
	{
		/*
		 * http://docs.unity3d.com/ScriptReference/Texture2D.LoadRawTextureData.html
		 */
		
		[ Header( "Texture" ) ]
		public TextureFormat textureFormat;
		public int width = 8192;
		public int height = 4096;
		public bool mipMaps;
		
		[ Header( "Bytes" ) ]
		public int headerBytes = 128;
		
		protected string filePath;
		
		protected void Awake()
		{
		}

		protected void Start()
		{
			StartCoroutine( Example() );
		}

		protected void Update()
		{
		
		}
		
		IEnumerator Example()
		{
			// The file name is fixed, so only the folder changes from platform to platform.
			filePath = System.IO.Path.Combine( UnityEngine.Application.streamingAssetsPath, "out.pvr" );
			Debug.Log( filePath );
			
			WWW www = new WWW( "file:///" + filePath );
			yield return www;
			
			Texture2D tex = new Texture2D( width, height, textureFormat, mipMaps );
			
			Debug.Log( "BytesLength: " + www.bytes.Length );
			
			// The bytes go in unchanged, so their length must match the data that width, height,
			// textureFormat and mipMaps require.
			tex.LoadRawTextureData( www.bytes );
			tex.Apply();
			
			GetComponent< Renderer >().material.mainTexture = tex;
		}
	}
}
