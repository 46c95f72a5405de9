/*
 * Gives nodes a value identity in which two Ids match only if both model and string value match.
 */
using SimpleJSON;

namespace ValroLin.Internals {
  /// <summary>
  /// A node's identity: a model and a value, compared and hashed by both.
  /// </summary>
  public struct Id {
    public Model model;
    public string value;

    /// <summary>
    /// An int id gets Model.None, so it never equals the same number under another model.
    /// </summary>
    public Id(int value) { model = Model.None; this.value = value.ToString(); }
    public Id(Model model, JSONNode value) { this.model = model; this.value = value.Value; }

    public override bool Equals(object o) { return o is Id && this == (Id)o; }
    /// <summary>
    /// A null value hashes as 0.
    /// </summary>
    public override int GetHashCode() { return ((int)model * 397) ^ (value == null ? 0 : value.GetHashCode()); }
    public override string ToString() { return string.Format("{0}:{1}", model, value); }
    public static bool operator == (Id x, Id y) { return x.model == y.model && x.value == y.value; }
    public static bool operator != (Id x, Id y) { return !(x == y); }
  }
}
