using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ValroLin {
    /// <summary>
    /// Small extension methods the data layer, the rewriter and URL use.
    /// </summary>
    public static class Helpers {
        /// <summary>
        /// Binds the first argument: (a, b) => f(a, b) becomes b => f(a, b).
        /// </summary>
        public static Action<B> Curry<A, B>(this Action<A, B> action, A a) {
            return (B b) => { action(a, b); };
        }

        /// <summary>
        /// Wraps a function's single result in a list.
        /// </summary>
        public static Func<A, List<R>> Listify<A, R>(this Func<A, R> func) {
            return (A a) => { return new List<R> { func(a) }; };
        }

        public static T Or<T>(this T value, T fallback) where T: class {
            return value ?? fallback;
        }

        public static bool IsEmpty(this string value) {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// The first dotted number in the text: "Android OS 7.1.1 / API-25" gives "7.1.1". Empty
        /// when there is none.
        /// </summary>
        public static string GetVersionNumber(this string text) {
            return Regex.Match(text, @"\d+(\.\d+)*").Value;
        }

        public static void Log(this object sender, string message) {
            Debug.Log(string.Format("{0}: {1}", sender.GetType().Name, message));
        }

        public static bool Success(this WWW www) {
            return string.IsNullOrEmpty(www.error);
        }
    }
}
