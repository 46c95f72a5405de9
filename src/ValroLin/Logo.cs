using UnityEngine;
using System.Collections;
using ValroLin;

namespace ValroLin
{
	/// <summary>
	/// Spawns a logo after a delay, placed in front of the cursor and left standing in the world.
	/// </summary>
	public class Logo : MonoBehaviour
	{

		[SerializeField]
		protected GameObject logoPrefab;

		protected GameObject currentLogo;

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		public void Show(float delay)
		{
			StartCoroutine(CreateLogo(delay));
		}

		public void Hide()
		{
			// Also cancels a pending delayed spawn.
			StopAllCoroutines();
			if(currentLogo != null)
				Destroy(currentLogo);
		}

		IEnumerator CreateLogo(float t)
		{
			yield return new WaitForSeconds(t);
			if(currentLogo != null)
			{
				// A second Show replaces an earlier logo instead of stacking them, and leaves other
				// pending spawns running.
				Destroy(currentLogo);
			}

			currentLogo = Instantiate(logoPrefab);
			// Parenting positions it 20 units along the cursor's forward; unparenting leaves it
			// fixed in the world.
			currentLogo.transform.parent = Crosshair.Instance.transform;
			currentLogo.transform.localPosition = new Vector3(0, 0, 20f);
			currentLogo.transform.LookAt (Camera.main.transform.position);
			currentLogo.transform.parent = null;
		}
	}
}
