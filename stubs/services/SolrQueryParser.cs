// Part of the Solr stand-in (Solr.ashx stands in for the Solr server): evaluates the subset of
// Solr's standard query syntax the program sends, against stored documents:
//   field:value  field:"quoted value"  field:val*ue (wildcards * ?)  field:*  *:*  value (any field)
//   a AND b, a && b, a OR b, a || b, a b (= OR, Solr's default operator), NOT a, !a, -a, +a,
//   ( ... ), field:( a OR b )
// Matching is exact (as on Solr "string" fields: no text analysis, case-sensitive); numbers also
// match numerically (42 = 42.0); a multi-valued field matches when any of its values does.
// An empty query matches nothing. Ranges ([a TO b], {a TO b}) are not supported and are refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public abstract class SolrQueryNode
    {
        public abstract bool Matches(JObject doc);
    }

    public static class SolrQueryParser
    {
        public static SolrQueryNode Parse(string q)
        {
            if (string.IsNullOrWhiteSpace(q))
                return new NoneNode(); // an empty query finds nothing (and deletes nothing)
            var p = new ParserState { S = q, P = 0 };
            SolrQueryNode n = ParseOr(p, null);
            SkipWs(p);
            if (p.P < p.S.Length)
                throw new FormatException("query: unexpected '" + p.S[p.P] + "' at " + p.P + " in: " + q);
            return n;
        }

        class ParserState
        {
            public string S;
            public int P;
        }

        static void SkipWs(ParserState p)
        {
            while (p.P < p.S.Length && char.IsWhiteSpace(p.S[p.P])) p.P++;
        }

        static bool AtEnd(ParserState p)
        {
            SkipWs(p);
            return p.P >= p.S.Length || p.S[p.P] == ')';
        }

        // Looks at the next operator word without consuming it.
        static string PeekOperator(ParserState p)
        {
            SkipWs(p);
            string s = p.S;
            int i = p.P;
            if (i + 1 < s.Length && s[i] == '&' && s[i + 1] == '&') return "AND";
            if (i + 1 < s.Length && s[i] == '|' && s[i + 1] == '|') return "OR";
            foreach (string w in new[] { "AND", "OR", "NOT" })
                if (string.CompareOrdinal(s, i, w, 0, w.Length) == 0
                    && (i + w.Length == s.Length || char.IsWhiteSpace(s[i + w.Length]) || s[i + w.Length] == '('))
                    return w;
            return null;
        }

        static void TakeOperator(ParserState p, string op)
        {
            SkipWs(p);
            if (p.S[p.P] == '&' || p.S[p.P] == '|') p.P += 2;
            else p.P += op.Length;
        }

        static SolrQueryNode ParseOr(ParserState p, string defaultField)
        {
            var parts = new List<SolrQueryNode> { ParseAnd(p, defaultField) };
            while (!AtEnd(p))
            {
                if (PeekOperator(p) == "OR")
                    TakeOperator(p, "OR");
                // otherwise: adjacent clauses, joined by the default operator (OR)
                parts.Add(ParseAnd(p, defaultField));
            }
            return parts.Count == 1 ? parts[0] : new OrNode(parts);
        }

        static SolrQueryNode ParseAnd(ParserState p, string defaultField)
        {
            var parts = new List<SolrQueryNode> { ParseUnary(p, defaultField) };
            while (!AtEnd(p) && PeekOperator(p) == "AND")
            {
                TakeOperator(p, "AND");
                parts.Add(ParseUnary(p, defaultField));
            }
            return parts.Count == 1 ? parts[0] : new AndNode(parts);
        }

        static SolrQueryNode ParseUnary(ParserState p, string defaultField)
        {
            SkipWs(p);
            if (p.P >= p.S.Length)
                throw new FormatException("query: clause expected at end of: " + p.S);
            if (PeekOperator(p) == "NOT")
            {
                TakeOperator(p, "NOT");
                return new NotNode(ParseUnary(p, defaultField));
            }
            char c = p.S[p.P];
            if (c == '!' || c == '-')
            {
                p.P++;
                return new NotNode(ParseUnary(p, defaultField));
            }
            if (c == '+')
            {
                p.P++;
                return ParseUnary(p, defaultField);
            }
            if (c == '(')
            {
                p.P++;
                SolrQueryNode inner = ParseOr(p, defaultField);
                Expect(p, ')');
                return inner;
            }
            return ParseClause(p, defaultField);
        }

        static void Expect(ParserState p, char c)
        {
            SkipWs(p);
            if (p.P >= p.S.Length || p.S[p.P] != c)
                throw new FormatException("query: '" + c + "' expected at " + p.P + " in: " + p.S);
            p.P++;
        }

        static SolrQueryNode ParseClause(ParserState p, string defaultField)
        {
            string field = defaultField;
            // field name: a bare word directly followed by ':'
            int save = p.P;
            bool escaped;
            string word = ReadBare(p, true, out escaped);
            if (p.P < p.S.Length && p.S[p.P] == ':' && word.Length > 0)
            {
                p.P++;
                field = word;
            }
            else
            {
                p.P = save;
            }

            if (p.P >= p.S.Length || char.IsWhiteSpace(p.S[p.P]))
                throw new FormatException("query: value expected after '" + field + ":' in: " + p.S);
            char c = p.S[p.P];
            if (c == '(')
            {
                p.P++;
                SolrQueryNode inner = ParseOr(p, field);
                Expect(p, ')');
                return inner;
            }
            if (c == '[' || c == '{')
                throw new NotSupportedException("query: range queries are not supported by the Solr stand-in: " + p.S);
            if (c == '"')
                return new TermNode(field, ReadQuoted(p), true, false);
            string value = ReadBare(p, false, out escaped);
            if (field == "*" && value == "*")
                return new AllNode();
            return new TermNode(field == "*" ? null : field, value, false, HasWildcard(p.S, value));
        }

        static bool HasWildcard(string q, string value)
        {
            return value.IndexOf('*') >= 0 || value.IndexOf('?') >= 0;
        }

        // Unquoted text up to white space or a parenthesis (and ':' for a field name); '\' escapes.
        // Escaped wildcard characters are kept as "\*" / "\?" so the matcher can tell them apart.
        static string ReadBare(ParserState p, bool stopAtColon, out bool escaped)
        {
            escaped = false;
            var sb = new StringBuilder();
            while (p.P < p.S.Length)
            {
                char c = p.S[p.P];
                if (char.IsWhiteSpace(c) || c == '(' || c == ')' || (stopAtColon && c == ':'))
                    break;
                if (c == '\\' && p.P + 1 < p.S.Length)
                {
                    char n = p.S[p.P + 1];
                    if (n == '*' || n == '?') sb.Append('\\');
                    sb.Append(n);
                    p.P += 2;
                    escaped = true;
                    continue;
                }
                sb.Append(c);
                p.P++;
            }
            return sb.ToString();
        }

        static string ReadQuoted(ParserState p)
        {
            var sb = new StringBuilder();
            p.P++; // "
            while (p.P < p.S.Length)
            {
                char c = p.S[p.P++];
                if (c == '"')
                {
                    // a proximity / boost suffix (~2, ^3) is ignored
                    while (p.P < p.S.Length && (p.S[p.P] == '~' || p.S[p.P] == '^' || char.IsDigit(p.S[p.P]) || p.S[p.P] == '.'))
                        p.P++;
                    return sb.ToString();
                }
                if (c == '\\' && p.P < p.S.Length)
                    c = p.S[p.P++];
                sb.Append(c);
            }
            throw new FormatException("query: unterminated quote in: " + p.S);
        }

        // ---- nodes ----

        class AllNode : SolrQueryNode
        {
            public override bool Matches(JObject doc) { return true; }
        }

        class NoneNode : SolrQueryNode
        {
            public override bool Matches(JObject doc) { return false; }
        }

        class NotNode : SolrQueryNode
        {
            readonly SolrQueryNode inner;
            public NotNode(SolrQueryNode inner) { this.inner = inner; }
            public override bool Matches(JObject doc) { return !inner.Matches(doc); }
        }

        class AndNode : SolrQueryNode
        {
            readonly List<SolrQueryNode> parts;
            public AndNode(List<SolrQueryNode> parts) { this.parts = parts; }
            public override bool Matches(JObject doc) { return parts.All(n => n.Matches(doc)); }
        }

        class OrNode : SolrQueryNode
        {
            readonly List<SolrQueryNode> parts;
            public OrNode(List<SolrQueryNode> parts) { this.parts = parts; }
            public override bool Matches(JObject doc) { return parts.Any(n => n.Matches(doc)); }
        }

        class TermNode : SolrQueryNode
        {
            readonly string field;   // null: any field
            readonly string value;
            readonly Regex pattern;  // for wildcard values
            readonly bool exists;    // field:*

            public TermNode(string field, string value, bool quoted, bool wildcard)
            {
                this.field = field;
                if (!quoted && wildcard)
                {
                    if (value == "*")
                        exists = true;
                    else
                        pattern = new Regex("^" + WildcardToRegex(value) + "$", RegexOptions.Singleline);
                }
                this.value = quoted ? value : value.Replace("\\*", "*").Replace("\\?", "?");
            }

            static string WildcardToRegex(string v)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < v.Length; i++)
                {
                    char c = v[i];
                    if (c == '\\' && i + 1 < v.Length) { sb.Append(Regex.Escape(v[i + 1].ToString())); i++; }
                    else if (c == '*') sb.Append(".*");
                    else if (c == '?') sb.Append('.');
                    else sb.Append(Regex.Escape(c.ToString()));
                }
                return sb.ToString();
            }

            public override bool Matches(JObject doc)
            {
                if (field != null)
                    return MatchesValue(doc[field], doc.Property(field) != null);
                return doc.Properties().Any(m => MatchesValue(m.Value, true));
            }

            bool MatchesValue(JToken v, bool present)
            {
                if (exists)
                    return present && v != null && v.Type != JTokenType.Null;
                var list = v as JArray;
                if (list != null)
                    return list.Any(x => MatchesValue(x, true));
                string t = Solr.Text(v);
                if (t == null)
                    return false;
                if (pattern != null)
                    return pattern.IsMatch(t);
                if (t == value)
                    return true;
                decimal a, b;
                return (v.Type == JTokenType.Integer || v.Type == JTokenType.Float)
                    && decimal.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                    && decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out b)
                    && a == b;
            }
        }
    }
}
