/*
 * Supplies category thumbnails from textures bundled in Unity's Resources folder instead of
 * storing any. It turns a category's ID into a Category.Names value and looks up a fixed asset
 * path for it.
 */
using System;
using System.Collections.Generic;

using Microsoft.Win32.SafeHandles;

using UnityEngine;

using ValroLin.Internals;
using ValroLin.DataService.Models;

namespace ValroLin.DataService.Providers
{
    public class CategoryResourceProvider : ResourceProvider
    {
        /// <summary>
        /// Only the ten categories listed here have a thumbnail; any other enum value resolves to a
        /// null texture.
        /// </summary>
        protected Dictionary<Category.Names, string> enumToResourcePath = new Dictionary<Category.Names, string>{
            {Category.Names.Business, "UI/CategoryThumbnails/Thumbnail_Category_Businesses"},
            {Category.Names.College, "UI/CategoryThumbnails/Thumbnail_Category_Colleges"},
            {Category.Names.Hotel, "UI/CategoryThumbnails/Thumbnail_Category_Hotels"},
            {Category.Names.Liveevents, "UI/CategoryThumbnails/Thumbnail_Category_LiveEvents"},
            {Category.Names.Mostpopular, "UI/CategoryThumbnails/Thumbnail_Category_MostPopular"},
            {Category.Names.Other, "UI/CategoryThumbnails/Thumbnail_Category_Other"},
            {Category.Names.Realestate, "UI/CategoryThumbnails/Thumbnail_Category_RealEstate"},
            {Category.Names.Restaurant, "UI/CategoryThumbnails/Thumbnail_Category_Restaurants"},
            {Category.Names.Travel, "UI/CategoryThumbnails/Thumbnail_Category_Travel"},
            {Category.Names.Venue, "UI/CategoryThumbnails/Thumbnail_Category_Venues"},
        };



        public CategoryResourceProvider() { }

        public CategoryResourceProvider(IResourceProvider provider, IResourceProvider requester) : base(provider, requester) { }

        /// <summary>
        /// Saving does nothing, and neither does deleting below, because the textures come from
        /// built-in assets.
        /// </summary>
        protected override void _Save<T>(T item, Texture2D texture)
        {

        }

        protected override void _Delete<T>(T item)
        {

        }
                    
        protected override void _Find<T>(T item, Action<T, Texture2D> callback)
        {
            Texture2D texture = null;
            // The ID is read as the enum value, so an item whose ID equals Category.Names.Hotel
            // loads the Thumbnail_Category_Hotels asset.
            Category.Names catName = (Category.Names)item.ID;

            if (enumToResourcePath.ContainsKey(catName))
            {
                texture = LoadTexture(enumToResourcePath[catName]);
            }

            callback.Invoke(item, texture);
        }

        protected Texture2D LoadTexture(string path)
        {
            // Resources.Load returns null for a path it cannot find, and the as-cast gives null if
            // the asset is not a Texture2D.
            return Resources.Load(path) as Texture2D;
        }
    }
}
