// Part of the Solr stand-ins (Solr.ashx: the Solr server; SolrDataInsert.ashx: the Solr insert
// service): a small JSON reader/writer, since this application has no JSON library.
// Values: JsonObject (ordered), List<object>, string, JsonNumber (text kept as sent), bool, null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Stubs
{
    public class JsonNumber
    {
        public JsonNumber(string raw) { Raw = raw; }
        public string Raw { get; private set; }
        public override string ToString() { return Raw; }
    }

    public class JsonObject
    {
        public readonly List<KeyValuePair<string, object>> Members = new List<KeyValuePair<string, object>>();

        public bool Has(string key)
        {
            return Members.FindIndex(m => m.Key == key) >= 0;
        }

        public object Get(string key)
        {
            int i = Members.FindIndex(m => m.Key == key);
            return i >= 0 ? Members[i].Value : null;
        }

        public void Set(string key, object value)
        {
            int i = Members.FindIndex(m => m.Key == key);
            if (i >= 0) Members[i] = new KeyValuePair<string, object>(key, value);
            else Members.Add(new KeyValuePair<string, object>(key, value));
        }
    }

    public static class SolrJson
    {
        // ---- reading ----

        public static object Parse(string text)
        {
            int pos = 0;
            object v = ReadValue(text, ref pos);
            SkipWs(text, ref pos);
            if (pos != text.Length)
                throw new FormatException("JSON: unexpected text at " + pos);
            return v;
        }

        static void SkipWs(string s, ref int p)
        {
            while (p < s.Length && char.IsWhiteSpace(s[p])) p++;
        }

        static object ReadValue(string s, ref int p)
        {
            SkipWs(s, ref p);
            if (p >= s.Length) throw new FormatException("JSON: unexpected end");
            char c = s[p];
            if (c == '{') return ReadObject(s, ref p);
            if (c == '[') return ReadArray(s, ref p);
            if (c == '"') return ReadString(s, ref p);
            if (c == '-' || (c >= '0' && c <= '9')) return ReadNumber(s, ref p);
            if (Word(s, ref p, "true")) return true;
            if (Word(s, ref p, "false")) return false;
            if (Word(s, ref p, "null")) return null;
            throw new FormatException("JSON: unexpected '" + c + "' at " + p);
        }

        static bool Word(string s, ref int p, string w)
        {
            if (string.CompareOrdinal(s, p, w, 0, w.Length) != 0) return false;
            p += w.Length;
            return true;
        }

        static JsonObject ReadObject(string s, ref int p)
        {
            var o = new JsonObject();
            p++; // {
            SkipWs(s, ref p);
            if (p < s.Length && s[p] == '}') { p++; return o; }
            while (true)
            {
                SkipWs(s, ref p);
                if (p >= s.Length || s[p] != '"') throw new FormatException("JSON: member name expected at " + p);
                string key = ReadString(s, ref p);
                SkipWs(s, ref p);
                if (p >= s.Length || s[p] != ':') throw new FormatException("JSON: ':' expected at " + p);
                p++;
                o.Set(key, ReadValue(s, ref p));
                SkipWs(s, ref p);
                if (p < s.Length && s[p] == ',') { p++; continue; }
                if (p < s.Length && s[p] == '}') { p++; return o; }
                throw new FormatException("JSON: ',' or '}' expected at " + p);
            }
        }

        static List<object> ReadArray(string s, ref int p)
        {
            var a = new List<object>();
            p++; // [
            SkipWs(s, ref p);
            if (p < s.Length && s[p] == ']') { p++; return a; }
            while (true)
            {
                a.Add(ReadValue(s, ref p));
                SkipWs(s, ref p);
                if (p < s.Length && s[p] == ',') { p++; continue; }
                if (p < s.Length && s[p] == ']') { p++; return a; }
                throw new FormatException("JSON: ',' or ']' expected at " + p);
            }
        }

        static string ReadString(string s, ref int p)
        {
            var sb = new StringBuilder();
            p++; // "
            while (p < s.Length)
            {
                char c = s[p++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (p >= s.Length) break;
                char e = s[p++];
                switch (e)
                {
                    case '"': sb.Append('"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        if (p + 4 > s.Length) throw new FormatException("JSON: bad \\u escape");
                        sb.Append((char)int.Parse(s.Substring(p, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        p += 4;
                        break;
                    default: throw new FormatException("JSON: bad escape \\" + e);
                }
            }
            throw new FormatException("JSON: unterminated string");
        }

        static JsonNumber ReadNumber(string s, ref int p)
        {
            int start = p;
            if (s[p] == '-') p++;
            while (p < s.Length && "0123456789.eE+-".IndexOf(s[p]) >= 0) p++;
            string raw = s.Substring(start, p - start);
            decimal d; double f;
            if (!decimal.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                && !double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                throw new FormatException("JSON: bad number " + raw);
            return new JsonNumber(raw);
        }

        // ---- writing ----

        public static string Write(object v)
        {
            var sb = new StringBuilder();
            Write(sb, v);
            return sb.ToString();
        }

        public static void Write(StringBuilder sb, object v)
        {
            if (v == null) { sb.Append("null"); return; }
            if (v is bool) { sb.Append((bool)v ? "true" : "false"); return; }
            if (v is JsonNumber) { sb.Append(((JsonNumber)v).Raw); return; }
            if (v is int || v is long || v is decimal || v is double)
            {
                sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
                return;
            }
            if (v is string) { WriteString(sb, (string)v); return; }
            var o = v as JsonObject;
            if (o != null)
            {
                sb.Append('{');
                for (int i = 0; i < o.Members.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    WriteString(sb, o.Members[i].Key);
                    sb.Append(':');
                    Write(sb, o.Members[i].Value);
                }
                sb.Append('}');
                return;
            }
            var a = v as List<object>;
            if (a != null)
            {
                sb.Append('[');
                for (int i = 0; i < a.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    Write(sb, a[i]);
                }
                sb.Append(']');
                return;
            }
            WriteString(sb, Convert.ToString(v, CultureInfo.InvariantCulture));
        }

        public static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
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
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>The text form of a scalar (string, number, bool); null for others.</summary>
        public static string Text(object v)
        {
            if (v is string) return (string)v;
            if (v is JsonNumber) return ((JsonNumber)v).Raw;
            if (v is bool) return (bool)v ? "true" : "false";
            return null;
        }
    }
}
