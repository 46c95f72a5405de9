using System;

namespace ValroLin.Internals {
  /// <summary>
  /// A rule's result that changes the node it is connected to instead of joining the tree.
  /// </summary>
  public class Modifier : Object {
    protected Action<Node> action;

    public Modifier(Action<Node> action) { this.action = action; }
    public void Modify(Node node) { action(node); }
  }
}
