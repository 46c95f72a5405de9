using UnityEngine;

namespace ValroLin.Internals {
  /// <summary>
  /// A tree's leaf: a downloaded texture.
  /// </summary>
  public class Image : Object {
    public Texture2D texture;
  }
}
