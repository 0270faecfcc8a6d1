// Part of the Solr stand-in (Solr.ashx stands in for the Solr server): evaluates the queries the
// program sends against stored documents: field:value, field:"quoted value", a AND b, a OR b and
// ( ... ). Matching is exact (as on Solr "string" fields); a multi-valued field matches when any
// of its values does. An empty query matches nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public static class SolrQueryParser
    {
        // The documents' test: true when doc matches q.
        public static Func<JObject, bool> Parse(string q)
        {
            if (string.IsNullOrWhiteSpace(q))
                return doc => false;
            int p = 0;
            Func<JObject, bool> test = ParseOr(q, ref p);
            SkipWs(q, ref p);
            if (p < q.Length)
                throw new FormatException("query: unexpected '" + q[p] + "' at " + p + " in: " + q);
            return test;
        }

        static void SkipWs(string q, ref int p)
        {
            while (p < q.Length && char.IsWhiteSpace(q[p])) p++;
        }

        // takes the operator word op when it comes next
        static bool Take(string q, ref int p, string op)
        {
            SkipWs(q, ref p);
            if (string.CompareOrdinal(q, p, op + " ", 0, op.Length + 1) != 0)
                return false;
            p += op.Length;
            return true;
        }

        static Func<JObject, bool> ParseOr(string q, ref int p)
        {
            var parts = new List<Func<JObject, bool>> { ParseAnd(q, ref p) };
            while (Take(q, ref p, "OR"))
                parts.Add(ParseAnd(q, ref p));
            return doc => parts.Any(t => t(doc));
        }

        static Func<JObject, bool> ParseAnd(string q, ref int p)
        {
            var parts = new List<Func<JObject, bool>> { ParseClause(q, ref p) };
            while (Take(q, ref p, "AND"))
                parts.Add(ParseClause(q, ref p));
            return doc => parts.All(t => t(doc));
        }

        // ( ... ) or field:value
        static Func<JObject, bool> ParseClause(string q, ref int p)
        {
            SkipWs(q, ref p);
            if (p < q.Length && q[p] == '(')
            {
                p++;
                Func<JObject, bool> inner = ParseOr(q, ref p);
                SkipWs(q, ref p);
                if (p >= q.Length || q[p] != ')')
                    throw new FormatException("query: ')' expected at " + p + " in: " + q);
                p++;
                return inner;
            }
            int colon = q.IndexOf(':', p);
            if (colon <= p)
                throw new FormatException("query: field:value expected at " + p + " in: " + q);
            string field = q.Substring(p, colon - p);
            p = colon + 1;
            var value = new StringBuilder();
            if (p < q.Length && q[p] == '"')
            {
                for (p++; p < q.Length && q[p] != '"'; p++)
                    value.Append(q[p] == '\\' && p + 1 < q.Length ? q[++p] : q[p]);
                if (p++ >= q.Length)
                    throw new FormatException("query: unterminated quote in: " + q);
            }
            else
            {
                for (; p < q.Length && !char.IsWhiteSpace(q[p]) && q[p] != ')'; p++)
                    value.Append(q[p]);
            }
            string text = value.ToString();
            return doc => Values(doc[field]).Contains(text);
        }

        // the text forms of a field's value(s)
        static IEnumerable<string> Values(JToken v)
        {
            var list = v as JArray;
            return list != null ? list.Select(Solr.Text) : new[] { Solr.Text(v) };
        }
    }
}
