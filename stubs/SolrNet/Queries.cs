// Stand-in for SolrNet (the package is not served here): the query objects the tree builds
// (src/midaLor/Classes/Solr/SolrClass.cs). Each renders itself to Solr's standard query syntax, the
// text sent as q= to <core>/select. Written from the callers.
using System.Collections.Generic;
using System.Linq;

namespace SolrNet
{
    /// <summary>A query that can be sent to Solr.</summary>
    public interface ISolrQuery
    {
        /// <summary>The query in Solr's standard syntax, e.g. <c>DOCNO:"42"</c>.</summary>
        string Render();
    }

    /// <summary>field:value; Quoted sends field:"value".</summary>
    public class SolrQueryByField : ISolrQuery
    {
        public SolrQueryByField(string field, string value)
        {
            FieldName = field;
            FieldValue = value;
        }

        public string FieldName { get; private set; }
        public string FieldValue { get; private set; }
        public bool Quoted { get; set; }

        public string Render()
        {
            string v = FieldValue ?? "";
            return FieldName + ":" + (Quoted ? "\"" + v.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"" : v);
        }
    }

    /// <summary>The given queries joined by an operator ("AND", "OR"), in parentheses: (A AND B);
    /// "" when there are none.</summary>
    public class SolrMultipleCriteriaQuery : ISolrQuery
    {
        public SolrMultipleCriteriaQuery(IEnumerable<ISolrQuery> queries, string oper)
        {
            Queries = queries.ToList();
            Oper = oper;
        }

        public IList<ISolrQuery> Queries { get; private set; }
        public string Oper { get; private set; }

        public string Render()
        {
            return Queries.Count == 0 ? "" : "(" + string.Join(" " + Oper + " ", Queries.Select(q => q.Render())) + ")";
        }
    }
}
