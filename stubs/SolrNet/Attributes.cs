// Stand-in for SolrNet (the package is not served here): the two mapping attributes the tree's
// index models use. Written from the callers (src/midaLor/Classes/Solr/Model/*.cs,
// src/midaLor/SolrRequest.cs).
using System;

namespace SolrNet.Attributes
{
    /// <summary>Maps a property to the index field of the given name.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SolrFieldAttribute : Attribute
    {
        public SolrFieldAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }

    /// <summary>Maps a property to the index's unique-key field of the given name.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SolrUniqueKeyAttribute : Attribute
    {
        public SolrUniqueKeyAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }
}
