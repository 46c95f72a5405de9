/*
 * Represents a graph node tagged with a model, carrying string properties and a set of outgoing
 * connections. Connecting routes Modifier objects into Modify(this) instead of storing them, while
 * other objects are told about this node and then kept in the set. Where walks the connections and
 * can recurse into child Nodes, filling one shared list. Equality, hashing and the operators
 * depend only on id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using SimpleJSON;

namespace ValroLin.Internals {
  public class Node : Object {
    public Model model;
    public Id id;

    public Dictionary<string, string> props = new Dictionary<string, string>();
    /// <summary> A list of connections emanating from the node </summary>
    public HashSet<Object> connections = new HashSet<Object>();

    public Node(Model model) { this.model = model; id = new Id((int)model); }
    public Node(Model model, JSONClass value) {
      this.model = model;
      id = new Id((int)model);
      // Dictionary.Add throws on a repeated key, so the JSON object's keys must be distinct.
      foreach (KeyValuePair<string, JSONNode> pair in value) { props.Add(pair.Key, pair.Value); }
    }

    /// <summary> Yields connections in no particular order </summary>
    public IEnumerator GetEnumerator() {
      foreach (var connection in connections) { yield return connection; }
    }
    public void Disconnect(Object child) { connections.Remove(child); }
    public void Connect(List<Object> connections) {
      // The parameter shadows the field, and Reverse changes the caller's list in place, so
      // children connect last-to-first.
      connections.Reverse();
      foreach (var child in connections) {
        Connect(child);
      }
    }
    public void Connect(Object connection) {
      // Modifiers are applied to this node and never added to connections.
      if (connection is Modifier) { Modifier modifier = connection as Modifier;   modifier.Modify(this); }
      else { connection.Connect(this); connections.Add(connection); }
    }

    public bool Is(Model model) { return this.model == model; }
    public IEnumerable<Object> Where(Predicate<Object> lambda, List<Object> list = null, bool Recursive = false) {
      if (list == null) list = new List<Object>();
      foreach (var n in connections) {
        if (lambda(n)) list.Add(n);
        // Recursive calls pass the same list, so matches from every depth collect in one result.
        if (n is Node && Recursive) (n as Node).Where(lambda, list, Recursive);
      }
      return list;
    }
    public IEnumerable<Node> All(Model model) { return Where(x => x is Node && (x as Node).Is(model), null, true).Cast<Node>(); }
    /// <summary>
    /// Only direct connections are searched; a null lambda accepts every IReference.
    /// </summary>
    public IEnumerable<IReference> References(Predicate<IReference> lambda = null) { return Where(x => x is IReference && (lambda == null || lambda != null && lambda(x as IReference))).Cast<IReference>(); }
    public override string ToString() { return string.Format("Node<{0}> {1} [{2}]", model, id, name); }
    public override bool Equals(object o) { var node = o as Node; return node == null ? false : id == node.id; }
    public override int GetHashCode() { return id.GetHashCode(); }
    /// <summary>
    /// object.Equals handles null operands before calling the id-based Equals override.
    /// </summary>
    public static bool operator == (Node x, Node y) { return object.Equals(x, y); }
    public static bool operator != (Node x, Node y) { return !object.Equals(x, y); }
  }
}
