using System;
using System.Collections;
using System.Text;
using UnityEngine;
using SimpleJSON;

namespace ValroLin.DataService.Utils {
    /// <summary>
    /// Requests over WWW, run as coroutines on the RoutinesManager. A path without a scheme is a
    /// file on the device and is read through file://. Failed requests answer null.
    /// </summary>
    public class HTTP : IHTTP {
        public void Request(string url, Action<string> callback) {
            Fetch(url, (WWW www) => { callback(www.Success() ? Text(www) : null); });
        }

        public void Request(string url, Action<byte[]> callback) {
            Fetch(url, (WWW www) => { callback(www.Success() ? www.bytes : null); });
        }

        public void Request(string url, Action<JSONNode> callback) {
            Request(url, (string text) => { callback(text == null ? null : JSON.Parse(text)); });
        }

        public void Request(string url, Action<JSONNode, int> callback, int index) {
            Request(url, (JSONNode json) => { callback(json, index); });
        }

        public static void Fetch(string url, Action<WWW> callback) {
            RoutinesManager.Instance.StartCoroutine(Get(url.Contains("://") ? url : "file://" + url, callback));
        }

        protected static IEnumerator Get(string url, Action<WWW> callback) {
            WWW www = new WWW(url);
            yield return www;
            callback(www);
        }

        /// <summary>
        /// Text that LocalProvider stored compressed is recognised by its GZip header.
        /// </summary>
        protected static string Text(WWW www) {
            byte[] bytes = www.bytes;
            return bytes.IsCompressed() ? Encoding.UTF8.GetString(bytes.Decompress()) : www.text;
        }
    }
}
