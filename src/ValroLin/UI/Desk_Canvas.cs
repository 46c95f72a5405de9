/*
 * Loads the circle prefab once in Awake; Awake must therefore run before CreateCircle.
 * CreateCircle instantiates the prefab under this canvas with an identity local transform and
 * records it. DestroyCircle removes that record and destroys the object.
 */
using System.Collections.Generic;
using UIPrimitives;
using UnityEngine;

namespace ValroLin.UI
{
    public class Desk_Canvas : MonoBehaviour
    {
        protected readonly string CIRCLE_RESOURCE_PATH = "UI/UIPrimitives/UICircle_TextHolder";
		
        protected GameObject circlePrefab;

        protected List<UICircle> deskUICircles;
        
        protected void Awake()
        {
			circlePrefab = Resources.Load(CIRCLE_RESOURCE_PATH) as GameObject;

            deskUICircles = new List<UICircle>();
        }
        
        protected void Start()
        {

        }

        protected void Update()
        {

        }

        public UICircle CreateCircle()
        {
            GameObject go = Object.Instantiate(circlePrefab);
            Transform transform = go.transform;
            // Reparenting keeps the world pose, so the local position, scale and rotation are
            // reset afterward.
            transform.parent = this.transform;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            transform.localRotation = Quaternion.identity;
            UICircle circle = go.GetComponent<UICircle>();
            deskUICircles.Add(circle);
            return circle;
        }

        public void DestroyCircle(UICircle circleToDestroy)
        {
            deskUICircles.Remove( circleToDestroy );
            Object.Destroy( circleToDestroy.gameObject );
        }
    }
}
