using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using SolrNet;
using SolrNet.Attributes;

namespace midaLor.Classes.Solr.Model
{
    /// <summary>
    /// The project's Solr helper: InitializeSolr ties a document type to the Solr core at a URL; the
    /// properties marked [SolrField] or [SolrUniqueKey] are the document's fields (null ones are not sent).
    /// </summary>
    public class SolrHelper
    {
        static Dictionary<Type, SolrConnection> dicCores = new Dictionary<Type, SolrConnection>();
        static bool bCommit = true;

        // true: every add and delete is committed at once (update?commit=true)
        public bool CommitExplicit
        {
            get { return bCommit; }
            set { bCommit = value; }
        }

        public static void InitializeSolr<T>(T objDoc, string szUrl)
        {
            dicCores[typeof(T)] = new SolrConnection(szUrl);
        }

        public static void SolrBulkInsert<T>(List<T> lstDocs)
        {
            JArray arrDocs = new JArray();
            foreach (T objDoc in lstDocs)
            {
                JObject objFields = new JObject();
                foreach (PropertyInfo objProperty in typeof(T).GetProperties())
                {
                    string szField = FieldName(objProperty);
                    object objValue = objProperty.GetValue(objDoc, null);
                    if (szField != null && objValue != null)
                        objFields[szField] = JToken.FromObject(objValue);
                }
                arrDocs.Add(objFields);
            }
            dicCores[typeof(T)].Add(arrDocs, bCommit);
        }

        // Deletes the documents matching szQuery from the core of objDoc's type.
        public static void SolrDelete<T>(T objDoc, string szQuery)
        {
            dicCores[objDoc.GetType()].DeleteByQuery(szQuery, bCommit);
        }

        // Adds to lstDocs the documents of T's core that match all the queries.
        public static List<T> SolrSelect<T>(List<T> lstDocs, List<ISolrQuery> lstQueries) where T : new()
        {
            foreach (JObject objFields in dicCores[typeof(T)].SelectAll(new SolrMultipleCriteriaQuery(lstQueries, "AND").Render()))
            {
                T objDoc = new T();
                foreach (PropertyInfo objProperty in typeof(T).GetProperties())
                {
                    string szField = FieldName(objProperty);
                    if (szField != null && objFields[szField] != null)
                        objProperty.SetValue(objDoc, objFields[szField].ToObject(objProperty.PropertyType), null);
                }
                lstDocs.Add(objDoc);
            }
            return lstDocs;
        }

        // the index field of a property, null when it has none
        static string FieldName(PropertyInfo objProperty)
        {
            SolrFieldAttribute objField = (SolrFieldAttribute)Attribute.GetCustomAttribute(objProperty, typeof(SolrFieldAttribute));
            SolrUniqueKeyAttribute objKey = (SolrUniqueKeyAttribute)Attribute.GetCustomAttribute(objProperty, typeof(SolrUniqueKeyAttribute));
            return objField != null ? objField.FieldName : objKey != null ? objKey.FieldName : null;
        }
    }
}
