/*
 * Carries one content item's node hash, ID, text, thumbnail URL and resource path, and links it to
 * an optional group that it joins during construction.
 */
using ValroLin;

namespace ValroLin.MVC.Controller
{
	public class ContentViewModel : ViewModel
	{
		/// <summary>
		/// A non-null group gets this view model added during construction.
		/// </summary>
		public ContentViewModel(int nodeHash, string id, string text, string thumbURL, string resourcePath, ContentViewModelGroup group)
		{
			this.NodeHash = nodeHash;
			this.ID = id;
			this.Text = text;
			this.ThumbnailURL = thumbURL;
			this.ResourcePath = resourcePath;
			this.ContentViewModelGroup = group;
			// Joining here keeps the group's list and this back-reference in step; a repeat add of
			// the same instance is ignored by the group.
			if(group != null){
				group.AddContentVM(this);
 
			}
		}

		public ContentViewModelGroup ContentViewModelGroup {get; private set;}
		public int NodeHash {get; private set;}
		public string ID {get; private set;}
		public string ThumbnailURL {get; private set;}
 

	}
}
