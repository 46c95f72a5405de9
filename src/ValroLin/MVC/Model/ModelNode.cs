/*
 * Generic wrapper whose NodeID joins the hash code of T's Type with the given model id string.
 */
namespace ValroLin.MVC.Model
{
    public class ModelNode<T> : Model
    {
        string ModelID;
        string NodeID;

        public ModelNode(string modelID, Model model)
        {
            this.ModelID = modelID;
            NodeID = typeof(T).GetHashCode() + ModelID;
        }
        public T Model { get; private set; }
    }
} 
