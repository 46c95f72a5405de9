// Stand-in for the third-party SimpleJSON script package (JSON.Parse, JSONNode, JSONClass, JSONArray, JSONData),
// written from the project's callers. A missing key reads as a placeholder that compares equal to null.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            int i = 0;
            var node = Read(text, ref i);
            Skip(text, ref i);
            if (i < text.Length) throw new System.FormatException("JSON: unexpected text at " + i);
            return node;
        }

        static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        static void Expect(string s, ref int i, char c)
        {
            Skip(s, ref i);
            if (i >= s.Length || s[i] != c) throw new System.FormatException("JSON: expected '" + c + "' at " + i);
            i++;
        }

        static JSONNode Read(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length) throw new System.FormatException("JSON: unexpected end");
            char c = s[i];
            if (c == '{')
            {
                var obj = new JSONClass(); i++; Skip(s, ref i);
                if (i < s.Length && s[i] == '}') { i++; return obj; }
                while (true)
                {
                    Skip(s, ref i);
                    string key = ReadString(s, ref i);
                    Expect(s, ref i, ':');
                    obj[key] = Read(s, ref i);
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray(); i++; Skip(s, ref i);
                if (i < s.Length && s[i] == ']') { i++; return arr; }
                while (true)
                {
                    arr.Add(Read(s, ref i));
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    Expect(s, ref i, ']');
                    return arr;
                }
            }
            if (c == '"') return new JSONData(ReadString(s, ref i));
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
            string word = s.Substring(start, i - start);
            double d;
            if (word == "true" || word == "false" || word == "null"
                || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return new JSONData(word, false);
            throw new System.FormatException("JSON: bad value '" + word + "' at " + start);
        }

        static string ReadString(string s, ref int i)
        {
            if (i >= s.Length || s[i] != '"') throw new System.FormatException("JSON: expected string at " + i);
            var sb = new StringBuilder();
            for (i++; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') { i++; return sb.ToString(); }
                if (c != '\\') { sb.Append(c); continue; }
                c = s[++i];
                switch (c)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber)); i += 4; break;
                    default: sb.Append(c); break;
                }
            }
            throw new System.FormatException("JSON: unterminated string");
        }

        internal static string Quote(string v)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in v)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }
    }

    /// <summary>Base node. As itself it is the placeholder for a missing key or index.</summary>
    public class JSONNode
    {
        internal virtual bool IsNull { get { return true; } }

        /// <summary>
        /// Assigning through a missing key or index is dropped in this stub, unlike SimpleJSON,
        /// whose placeholder builds the missing object in its parent when a value is assigned to
        /// it.
        /// </summary>
        public virtual JSONNode this[string key] { get { return new JSONNode(); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONNode(); } set { } }
        public virtual string Value { get { return string.Empty; } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string key, JSONNode item) { }
        public virtual bool Contains(string text) { return false; }

        public int AsInt
        {
            get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
        }
        public JSONArray AsArray { get { return this as JSONArray; } }

        public override string ToString() { return "null"; }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
        public static implicit operator JSONNode(string text) { return text == null ? null : new JSONData(text); }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null) return (object)a == null || a.IsNull;
            if ((object)a == null) return b is JSONNode n && n.IsNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        internal override bool IsNull { get { return false; } }

        int IndexOf(string key) { return items.FindIndex(p => p.Key == key); }

        public override JSONNode this[string key]
        {
            get { int i = IndexOf(key); return i < 0 ? new JSONNode() : items[i].Value; }
            set { Add(key, value); }
        }
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index].Value : new JSONNode(); }
            set { items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value); }
        }
        public override string Value { get { return ToString(); } }
        public override int Count { get { return items.Count; } }
        public override bool Contains(string key) { return IndexOf(key) >= 0; }

        public override void Add(string key, JSONNode item)
        {
            int i = IndexOf(key);
            var pair = new KeyValuePair<string, JSONNode>(key, item);
            if (i < 0) items.Add(pair); else items[i] = pair;
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            foreach (var p in items)
                sb.Append(sb.Length > 1 ? "," : "").Append(JSON.Quote(p.Key)).Append(':').Append(p.Value.ToString());
            return sb.Append('}').ToString();
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        internal override bool IsNull { get { return false; } }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONNode(); }
            set { items[index] = value; }
        }
        public override string Value { get { return ToString(); } }
        public override int Count { get { return items.Count; } }
        public void Add(JSONNode item) { items.Add(item); }
        public override void Add(string key, JSONNode item) { items.Add(item); }

        public IEnumerator<JSONNode> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString()
        {
            var sb = new StringBuilder("[");
            foreach (var n in items) sb.Append(sb.Length > 1 ? "," : "").Append(n.ToString());
            return sb.Append(']').ToString();
        }
    }

    /// <summary>A string, number, true/false or null. JSON null compares equal to null and reads as "".</summary>
    public class JSONData : JSONNode
    {
        readonly string data;
        readonly bool quoted;

        public JSONData(string value) { data = value; quoted = true; }
        public JSONData(int value) { data = value.ToString(CultureInfo.InvariantCulture); }
        internal JSONData(string raw, bool quoted) { data = raw; this.quoted = quoted; }

        internal override bool IsNull { get { return !quoted && data == "null"; } }

        public override string Value { get { return IsNull ? string.Empty : data; } }
        public override bool Contains(string text) { return Value.Contains(text); }
        public override string ToString() { return quoted ? JSON.Quote(data ?? string.Empty) : data; }
    }
}
