namespace ValroLin.MVC.Controller
{
	public class CategoryViewModel : ViewModel
	{
		/// <summary>
		/// messageType is stored as NodeHash.
		/// </summary>
		public CategoryViewModel(int messageType, string id, string text)
		{
			this.NodeHash = messageType;
			this.ID = id;
			this.Text = text;			
		}

		public int NodeHash {get; private set;}
		public string ID {get; private set;}
	}
}
