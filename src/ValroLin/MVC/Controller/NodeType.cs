/*
 * Enumerates node kinds; None is 0, the default for unset fields.
 */
namespace ValroLin.MVC.Controller
{
    public enum NodeType { None = 0, Institution_Node, Location_Node, Photo_Node, Panorama_Node, Video_Node, WTF }
}
