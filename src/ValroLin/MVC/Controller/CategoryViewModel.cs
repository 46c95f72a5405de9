/*
 * Wraps one category's node hash, ID and text, all set once by the constructor.
 */
namespace ValroLin.MVC.Controller
{
	public class CategoryViewModel : ViewModel
	{
		public CategoryViewModel(int nodeHash, string id, string text)
		{
			this.NodeHash = nodeHash;
			this.ID = id;
			this.Text = text;			
		}

		public int NodeHash {get; private set;}
		public string ID {get; private set;}
	}
}
