using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using evmeNia;
using midaLor.Classes.Solr.Model;
using OA.DB;

namespace midaLor.Classes.Solr
{
    /// <summary>
    /// Reads the search-index settings (table SOLR_INDEXES, query SELECT_SOLR_INDEXES of the
    /// evmeNiaQueriesFilePath file) into SolrIndexes rows. Inside namespace midaLor.Classes.Solr the
    /// simple name Helper binds to this class before the outer namespace midaLor.Helper.
    /// </summary>
    public static class Helper
    {
        /// <summary>The index rows with this INDEX_ID, from the FTUsersConnectionString database.</summary>
        public static List<SolrIndexes> GetSolrIndexesList(int indexId)
        {
            return GetSolrIndexesList(indexId, null);
        }

        /// <summary>
        /// The index rows with this INDEX_ID, read through the given connection string, or
        /// AS[FTUsersConnectionString] when it is null or empty. An empty list when there is no
        /// such row or the rows cannot be read (the error goes to the page trace and stderr):
        /// callers test Count.
        /// </summary>
        public static List<SolrIndexes> GetSolrIndexesList(int indexId, string szConnectionString)
        {
            var list = new List<SolrIndexes>();
            DBReader reader = null;
            try
            {
                if (string.IsNullOrEmpty(szConnectionString))
                    szConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                int nDBEngine;
                int.TryParse(ConfigurationManager.AppSettings["FTUsersDBEngine"], out nDBEngine);

                string szQuery = Common.GetQueryFromXML(ConfigurationManager.AppSettings["evmeNiaQueriesFilePath"], "SELECT_SOLR_INDEXES");
                var args = new Dictionary<string, object> { { "@INDEX_ID", indexId } };
                reader = new DBReader(nDBEngine, szConnectionString, false, szQuery, 0, args);
                while (reader.Read())
                    list.Add(ReadRow(reader));
            }
            catch (Exception ex)
            {
                if (System.Web.HttpContext.Current != null)
                    System.Web.HttpContext.Current.Trace.Warn("Helper.GetSolrIndexesList(" + indexId + "),Exception", ex.ToString());
                System.Console.Error.WriteLine("Helper.GetSolrIndexesList(" + indexId + "): " + ex.Message);
                list.Clear();
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
            return list;
        }

        // Each column fills the SolrIndexes property of the same name (case-insensitive);
        // NULL leaves the property at its default.
        static SolrIndexes ReadRow(DBReader reader)
        {
            var row = new SolrIndexes();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PropertyInfo p = typeof(SolrIndexes).GetProperty(reader.GetName(i),
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p == null || !p.CanWrite || reader.IsDBNull(i))
                    continue;
                object v = reader.GetValue(i);
                if (p.PropertyType == typeof(string))
                    p.SetValue(row, reader.GetString(i), null);
                else
                    p.SetValue(row, Convert.ChangeType(v, p.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return row;
        }
    }
}
