// Stand-in for SolrNet (the package is not served here): the query objects the tree builds
// (src/midaLor/Classes/Solr/Saisam.cs). Each renders itself to Solr's standard query syntax, the
// text sent as q= to <core>/select. Written from the callers, not from SolrNet's source.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolrNet
{
    /// <summary>A query that can be sent to Solr.</summary>
    public interface ISolrQuery
    {
        /// <summary>The query in Solr's standard syntax, e.g. <c>DOCNO:"42"</c>.</summary>
        string Render();
    }

    /// <summary>field:value. Quoted (the default) sends field:"value"; otherwise the value's
    /// special characters are backslash-escaped.</summary>
    public class SolrQueryByField : ISolrQuery
    {
        public SolrQueryByField(string field, string value)
        {
            if (string.IsNullOrEmpty(field))
                throw new ArgumentException("field name is required", "field");
            FieldName = field;
            FieldValue = value;
            Quoted = true;
        }

        public string FieldName { get; private set; }
        public string FieldValue { get; private set; }
        public bool Quoted { get; set; }

        public string Render()
        {
            string v = FieldValue ?? "";
            return FieldName + ":" + (Quoted ? Quote(v) : Escape(v));
        }

        public override string ToString()
        {
            return Render();
        }

        internal static string Quote(string value)
        {
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        const string Special = "+-&|!(){}[]^\"~*?:\\/";

        internal static string Escape(string value)
        {
            var sb = new StringBuilder(value.Length + 8);
            foreach (char c in value)
            {
                if (Special.IndexOf(c) >= 0 || char.IsWhiteSpace(c))
                    sb.Append('\\');
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    /// <summary>The given queries joined by an operator ("AND", "OR"), in parentheses:
    /// (A AND B). A blank operator joins with a space (Solr's default operator).</summary>
    public class SolrMultipleCriteriaQuery : ISolrQuery
    {
        public SolrMultipleCriteriaQuery(IEnumerable<ISolrQuery> queries, string oper)
        {
            Queries = (queries ?? Enumerable.Empty<ISolrQuery>()).Where(q => q != null).ToList();
            Oper = oper;
        }

        public IList<ISolrQuery> Queries { get; private set; }
        public string Oper { get; private set; }

        /// <summary>"" when there are no criteria (callers send *:* then).</summary>
        public string Render()
        {
            var parts = Queries.Select(q => q.Render()).Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
            if (parts.Count == 0)
                return "";
            string sep = string.IsNullOrWhiteSpace(Oper) ? " " : " " + Oper.Trim() + " ";
            return "(" + string.Join(sep, parts) + ")";
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
