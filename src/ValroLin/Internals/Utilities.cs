using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using ValroLin.DataService.Utils;

namespace ValroLin.Internals {
  public static class Utilities {
    /// <summary>
    /// A JSON object's entry gives its key and value; anything else is left as it is.
    /// </summary>
    public static void AsKeyValuePair(object value, ref string key, ref object rterm) {
      if (value is KeyValuePair<string, JSONNode>) {
        var pair = (KeyValuePair<string, JSONNode>)value;
        key = pair.Key;
        rterm = pair.Value;
      }
    }

    public static T Create<T>(Texture2D texture) where T : Image, new() {
      return new T { texture = texture };
    }
  }

  public static class IReferenceUtilities {
    /// <summary> Calls back with the parsed JSON at the URL, or null when the download fails. </summary>
    public static void Download(Action<JSONNode> callback, string url) {
      new HTTP().Request(url, callback);
    }

    /// <summary> Downloads the reference's URL and calls back with the node its Task returns. </summary>
    public static void Download(Action<Node> callback, IReference reference) {
      HTTP.Fetch(reference.URL(), (WWW www) => { callback(reference.Task(www)); });
    }
  }
}
