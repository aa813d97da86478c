// Stand-in for the SimpleJSON library: a read-only JSON tree (JSON.Parse -> JSONNode) with forgiving lookups.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public enum JSONNodeType { None, Null, Bool, Number, String, Array, Object }

    /// <summary>One JSON value. Lookups that miss give an empty node (Count 0, Value ""), never null.</summary>
    public class JSONNode
    {
        readonly string text;   // string content, number text, "true"/"false"/"null"
        readonly List<JSONNode> items;                               // array elements or object values
        readonly List<string> keys;                                  // object keys, parallel to items

        JSONNode(JSONNodeType tag, string text = "")
        {
            this.text = text;
            if (tag == JSONNodeType.Array || tag == JSONNodeType.Object) items = new List<JSONNode>();
            if (tag == JSONNodeType.Object) keys = new List<string>();
        }

        internal static JSONNode Empty() { return new JSONNode(JSONNodeType.None); }
        internal static JSONNode Make(JSONNodeType tag, string text = "") { return new JSONNode(tag, text); }
        internal void Add(string key, JSONNode value) { items.Add(value); if (keys != null) keys.Add(key); }

        public int Count { get { return items == null ? 0 : items.Count; } }

        /// <summary>Object member by key (the last one if repeated); an empty node if missing.</summary>
        public JSONNode this[string key]
        {
            // This indexer only has a getter here. In SimpleJSON it also has a setter, and a
            // missing key gives a node that adds the member once something is assigned to it.
            get
            {
                if (keys != null && key != null)
                    for (int i = keys.Count - 1; i >= 0; i--) if (keys[i] == key) return items[i];
                return Empty();
            }
        }

        /// <summary>Array element (or object member) by position; an empty node if out of range.</summary>
        public JSONNode this[int index]
        {
            get { return items != null && index >= 0 && index < items.Count ? items[index] : Empty(); }
        }

        /// <summary>A string's content or a number's / literal's text; "" for arrays, objects and missing nodes.</summary>
        public string Value { get { return text; } }

        public double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
            }
        }
        public float AsFloat { get { return (float)AsDouble; } }
        public int AsInt { get { return (int)AsDouble; } }
        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(text, out b)) return b;
                // Text that is neither "true" nor "false" falls back to the number test here, so a
                // string such as "abc" gives false, while SimpleJSON's JSONNode gives true for any
                // such non-empty value.
                return AsDouble != 0.0;
            }
        }
    }

    /// <summary>Recursive-descent parser. Tolerates a byte-order mark and trailing commas;
    /// throws FormatException on malformed text. Null or blank text gives an empty node.</summary>
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            if (json == null) return JSONNode.Empty();
            int pos = 0;
            if (json.Length > 0 && json[0] == '\uFEFF') pos = 1;
            SkipSpace(json, ref pos);
            if (pos >= json.Length) return JSONNode.Empty();
            JSONNode root = ParseValue(json, ref pos);
            SkipSpace(json, ref pos);
            if (pos < json.Length) throw Error(json, pos, "unexpected text after the value");
            return root;
        }

        static FormatException Error(string s, int pos, string what)
        {
            return new FormatException("JSON parse error at " + pos + ": " + what);
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        static JSONNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw Error(s, pos, "unexpected end of text");
            char c = s[pos];
            if (c == '{') return ParseContainer(s, ref pos, JSONNodeType.Object, '}');
            if (c == '[') return ParseContainer(s, ref pos, JSONNodeType.Array, ']');
            if (c == '"') return JSONNode.Make(JSONNodeType.String, ParseString(s, ref pos));
            if (c == '-' || c == '+' || c == '.' || char.IsDigit(c))
            {
                int start = pos;
                while (pos < s.Length && "+-.eE0123456789".IndexOf(s[pos]) >= 0) pos++;
                string num = s.Substring(start, pos - start);
                double d;
                if (!double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    throw Error(s, start, "bad number '" + num + "'");
                return JSONNode.Make(JSONNodeType.Number, num);
            }
            foreach (string word in new[] { "true", "false", "null" })
                if (string.CompareOrdinal(s, pos, word, 0, word.Length) == 0)
                {
                    pos += word.Length;
                    return JSONNode.Make(word == "null" ? JSONNodeType.Null : JSONNodeType.Bool, word);
                }
            throw Error(s, pos, "unexpected character '" + c + "'");
        }

        static JSONNode ParseContainer(string s, ref int pos, JSONNodeType tag, char close)
        {
            JSONNode node = JSONNode.Make(tag);
            pos++;   // opening bracket
            while (true)
            {
                SkipSpace(s, ref pos);
                if (pos >= s.Length) throw Error(s, pos, "missing '" + close + "'");
                if (s[pos] == close) { pos++; return node; }
                string key = null;
                if (tag == JSONNodeType.Object)
                {
                    if (s[pos] != '"') throw Error(s, pos, "expected a quoted key");
                    key = ParseString(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != ':') throw Error(s, pos, "expected ':'");
                    pos++;
                }
                node.Add(key, ParseValue(s, ref pos));
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ',') pos++;
                else if (pos < s.Length && s[pos] != close) throw Error(s, pos, "expected ',' or '" + close + "'");
            }
        }

        static string ParseString(string s, ref int pos)
        {
            var sb = new StringBuilder();
            pos++;   // opening quote
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) break;
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 't': sb.Append('\t'); break;
                    case 'r': sb.Append('\r'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        int code;
                        if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            throw Error(s, pos, "bad \\u escape");
                        sb.Append((char)code); pos += 4;
                        break;
                    default: sb.Append(e); break;   // \" \\ \/ and anything else: the character itself
                }
            }
            throw Error(s, pos, "unterminated string");
        }
    }
}
