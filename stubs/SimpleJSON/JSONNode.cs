// Stand-in for the SimpleJSON library's node types (JSONNode, JSONArray), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal string v;
        internal Dictionary<string, JSONNode> o;
        internal List<JSONNode> l;

        public JSONNode this[string key]
        {
            // A missing key, or a node that is not an object, gives a fresh empty JSONNode here;
            // SimpleJSON instead returns a lazy-creator node that compares equal to null, which
            // this one does not.
            get { return o != null && key != null && o.TryGetValue(key, out JSONNode n) ? n : new JSONNode(); }
        }

        public JSONNode this[int i]
        {
            get { return l != null && i >= 0 && i < l.Count ? l[i] : new JSONNode(); }
        }

        public int Count
        {
            get { return l != null ? l.Count : o != null ? o.Count : 0; }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public static implicit operator string(JSONNode n)
        {
            return n?.v;
        }

        public static implicit operator double(JSONNode n)
        {
            return double.TryParse(n?.v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        }

        public static implicit operator Vector3(JSONNode n)
        {
            // Only arrays convert here and anything else gives zero (identity for the Quaternion
            // below); SimpleJSON's Unity extension also reads objects with x, y, z and w keys.
            return n?.l == null ? Vector3.zero : new Vector3((float)(double)n[0], (float)(double)n[1], (float)(double)n[2]);
        }

        public static implicit operator Quaternion(JSONNode n)
        {
            return n?.l == null ? new Quaternion(0, 0, 0, 1)
                : new Quaternion((float)(double)n[0], (float)(double)n[1], (float)(double)n[2], (float)(double)n[3]);
        }

        public static JSONNode Parse(string s)
        {
            int p = 0;
            JSONNode n = Val(s, ref p);
            while (p < s.Length && char.IsWhiteSpace(s[p]))
            {
                p++;
            }
            if (p != s.Length)
            {
                throw new FormatException("JSON: unexpected data at " + p);
            }
            return n;
        }

        static char Next(string s, ref int p, bool skipWs)
        {
            while (skipWs && p < s.Length && char.IsWhiteSpace(s[p]))
            {
                p++;
            }
            if (p >= s.Length)
            {
                throw new FormatException("JSON: unexpected end");
            }
            return s[p++];
        }

        static void Eat(string s, ref int p, char c)
        {
            if (Next(s, ref p, true) != c)
            {
                throw new FormatException("JSON: expected '" + c + "' at " + (p - 1));
            }
        }

        static bool More(string s, ref int p, char end)
        {
            char c = Next(s, ref p, true);
            if (c != ',' && c != end)
            {
                throw new FormatException("JSON: expected ',' or '" + end + "' at " + (p - 1));
            }
            return c == ',';
        }

        static bool Empty(string s, ref int p, char end)
        {
            Next(s, ref p, true);
            if (s[p - 1] == end)
            {
                return true;
            }
            p--;
            return false;
        }

        static JSONNode Val(string s, ref int p)
        {
            char c = Next(s, ref p, true);
            if (c == '{')
            {
                JSONNode n = new JSONNode { o = new Dictionary<string, JSONNode>() };
                if (!Empty(s, ref p, '}'))
                {
                    do
                    {
                        Eat(s, ref p, '"');
                        string k = Str(s, ref p);
                        Eat(s, ref p, ':');
                        n.o[k] = Val(s, ref p);
                    }
                    while (More(s, ref p, '}'));
                }
                return n;
            }
            if (c == '[')
            {
                JSONArray a = new JSONArray();
                if (!Empty(s, ref p, ']'))
                {
                    do
                    {
                        a.l.Add(Val(s, ref p));
                    }
                    while (More(s, ref p, ']'));
                }
                return a;
            }
            if (c == '"')
            {
                return new JSONNode { v = Str(s, ref p) };
            }
            int st = --p;
            while (p < s.Length && (char.IsLetterOrDigit(s[p]) || "+-.".IndexOf(s[p]) >= 0))
            {
                p++;
            }
            string w = s.Substring(st, p - st);
            if (w == "null")
            {
                return new JSONNode();
            }
            if (w == "true" || w == "false" || (w.Length > 0 && double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
            {
                // Numbers and booleans keep their text exactly as written, so "1.50" reads back as
                // "1.50", whereas SimpleJSON stores numbers as double and gives "1.5".
                return new JSONNode { v = w };
            }
            throw new FormatException("JSON: bad token at " + st);
        }

        static string Str(string s, ref int p)
        {
            StringBuilder b = new StringBuilder();
            for (char c = Next(s, ref p, false); c != '"'; c = Next(s, ref p, false))
            {
                if (c == '\\')
                {
                    c = Next(s, ref p, false);
                    int i = "bfnrt".IndexOf(c);
                    if (i >= 0)
                    {
                        c = "\b\f\n\r\t"[i];
                    }
                    else if (c == 'u' && p + 4 <= s.Length
                        && int.TryParse(s.Substring(p, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out int h))
                    {
                        c = (char)h;
                        p += 4;
                    }
                    else if (c != '"' && c != '\\' && c != '/')
                    {
                        throw new FormatException("JSON: bad escape at " + (p - 1));
                    }
                }
                b.Append(c);
            }
            return b.ToString();
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        public JSONArray()
        {
            l = new List<JSONNode>();
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return l.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return l.GetEnumerator();
        }
    }
}
