namespace ValroLin.MVC.Controller
{
    /// <summary>
    /// Values are implicit and follow declaration order; reordering changes each message's number.
    /// </summary>
    public enum MessageType
    {
        Category_Selected, Letter_Selected, List_Node_Selected, HotSpot_Selected, Navigation_Home,
        Navigation_Back, Navigation_NextMedia, Navigation_PreviousMedia, Navigation_Hide
    }

    /// <summary>
    /// Defines an object that can communicate events
    /// from a View to its Controller
    /// </summary>
    public interface IController
    {
        /// <summary>
        /// params lets a message carry zero or more view models; receivers must check count and
        /// types.
        /// </summary>
        void Notify(MessageType message, params object[] viewModel);
    }
}
