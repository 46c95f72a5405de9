/*
 * Collects content view models under a changeable name as an insertion-ordered list without
 * repeats, with public next and previous fields that callers may use to chain groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValroLin.MVC.Controller
{
	public class ContentViewModelGroup
	{

		protected List<ContentViewModel> contentViewModels;
		protected string name;
		public ContentViewModelGroup nextGroup;
		public ContentViewModelGroup prevGroup;

		public ContentViewModelGroup(string name)
		{
			this.name = name;
			contentViewModels = new List<ContentViewModel>();
		}

		/// <summary>
		/// Returns the live list, so items added through it skip the duplicate check in
		/// AddContentVM.
		/// </summary>
		public List<ContentViewModel> ContentViewModels{
			get {
				return contentViewModels;} 
		}

		public string Name {
			get { return name;}
			set {name = value;}
		}

		public int Count(){
			if( contentViewModels == null)
				return 0;
			return this.contentViewModels.Count;
		}
		/// <summary>
		/// Uses the list's Contains, so an item already present is not added twice and the original
		/// order is kept.
		/// </summary>
		public void AddContentVM(ContentViewModel cvm){
			if(!contentViewModels.Contains(cvm))
				contentViewModels.Add (cvm);
		}

		public bool Contains(ContentViewModel cvm){
			return contentViewModels.Contains (cvm);
		}

	}
}
