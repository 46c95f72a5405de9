/*
 * Declares what a controller asks of a view: showing or hiding lists, categories and media,
 * backgrounds from a path or bytes, hotspots and navigation. RegisterController supplies that
 * controller.
 */
using UnityEngine;
using ValroLin.MVC.Controller;
using System.Collections.Generic;

namespace ValroLin.MVC.View
{
    public interface IView
    {
        void ShowList(ContentViewModel[] contentVM, ContentListInfo info, string title, bool enableSorting, bool AllowNavigation);

        /// <summary>
        /// Returns the same info type that ShowList accepts, so the list state can be passed back
        /// later.
        /// </summary>
        ContentListInfo HideList();

        void ShowCategories(CategoryViewModel[] categories);
        void HideCategories();

        void ShowMedia(MediaViewModel mediaVM, GuideViewModel guideVM, ContentViewModel contentVM);
        void HideMedia();

        void ShowBackground(string resourcePath);
        void ShowBackground(byte[] imageData);
        void ScrollToContentViewModel(ContentViewModel cvm);

        void UpdateNavigation(bool back, bool home, bool recenter);
        void RegisterController(IController controller);

        void ShowHotspots(List<HotspotViewModel> hotspotViewModel);
        void ForceUpdate(bool forceUpdate);
    }
}
