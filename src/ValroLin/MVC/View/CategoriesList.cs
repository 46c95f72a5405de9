/*
 * Rebuilds the category menu on each UpdateList: old buttons are destroyed, one prefab copy per
 * category is stacked under this object, and its click raises OnCategorySelected with that
 * category's ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValroLin.Input;
using ValroLin.MVC.Controller;

namespace ValroLin.MVC.View
{
    /// <summary>
    /// Home screen category menu: one copy of buttonPrefab (a GazeButton with a Text below it) per
    /// category, stacked under this object; a click raises OnCategorySelected with the category's ID.
    /// </summary>
    public class CategoriesList : MonoBehaviour
    {
        [SerializeField]
        private GameObject buttonPrefab;

        [SerializeField]
        private float spacing = 1f;

        public event Action<string> OnCategorySelected;

        private readonly List<GameObject> buttons = new List<GameObject>();

        public void UpdateList(CategoryViewModel[] categories)
        {
            // Old buttons are removed even when categories is empty, which leaves the shown list
            // blank.
            foreach (GameObject button in buttons)
            {
                Destroy(button);
            }
            buttons.Clear();
            gameObject.SetActive(true);

            for (int i = 0; i < categories.Length; i++)
            {
                // Copied to a local so each click handler keeps its own category's ID.
                string id = categories[i].ID;
                GameObject go = Instantiate(buttonPrefab);
                go.name = categories[i].Text;
                go.transform.SetParent(transform);
                // Set after parenting, in local units: index 2 with spacing 1 sits 2 below the
                // first.
                go.transform.localPosition = Vector3.down * spacing * i;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                // The prefab needs a Text on itself or a child, and a GazeButton on its root.
                go.GetComponentInChildren<Text>().text = categories[i].Text;
                go.GetComponent<GazeButton>().ClickHandler = b =>
                {
                    if (OnCategorySelected != null)
                    {
                        OnCategorySelected(id);
                    }
                };
                buttons.Add(go);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
