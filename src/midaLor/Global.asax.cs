/*
 * Sets up Solr when the application starts. It reads the NewsIndexID setting, looks up the
 * matching Solr index list, sets explicit commit mode from COMMIT_SOLR, and initializes Solr
 * against the first index URL returned.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;

using OA.DB;
using midaLor.Classes.Solr.Model;
namespace midaLor
{
    public class Global : System.Web.HttpApplication
    {

        void Application_Start(object sender, EventArgs e)
        {
            // Code that runs on application startup
            int index_id = 0;
            int index_id_no_ads = 0;
            // A missing or empty NewsIndexID leaves index_id at 0. A non-numeric value makes
            // int.Parse throw a FormatException during startup.
            if (System.Configuration.ConfigurationManager.AppSettings["NewsIndexID"] != null &&
                System.Configuration.ConfigurationManager.AppSettings["NewsIndexID"].ToString() != "")
                index_id = int.Parse(System.Configuration.ConfigurationManager.AppSettings["NewsIndexID"].ToString());

            List<SolrIndexes> lstSolrIndexes = null;
            lstSolrIndexes = midaLor.Classes.Solr.Helper.GetSolrIndexesList(index_id, null);
            System.Console.Write("lstSolrIndexes Count", lstSolrIndexes.Count.ToString());
            SolrHelper sh = new SolrHelper();
            
            // Only the exact string "1" turns explicit commit on. Any other value, or a missing
            // key, sets it off.
            if (System.Configuration.ConfigurationSettings.AppSettings["COMMIT_SOLR"] == "1")
            {
                sh.CommitExplicit = true;
            }
            else
            {
                sh.CommitExplicit = false;
            }

            // When several indexes come back, only the first entry's INDEX_URL is used, and Solr
            // is initialized for the SolrRequest type.
            if (lstSolrIndexes != null && lstSolrIndexes.Count > 0)
            { 
                SolrRequest sr = new SolrRequest();
                System.Web.HttpContext.Current.Trace.Warn("INDEX_URL", lstSolrIndexes[0].INDEX_URL);
                System.Console.Write(lstSolrIndexes[0].INDEX_URL);
                SolrHelper.InitializeSolr<SolrRequest>(sr, lstSolrIndexes[0].INDEX_URL);
            }
        }

        void Application_End(object sender, EventArgs e)
        {
            //  Code that runs on application shutdown

        }

        void Application_Error(object sender, EventArgs e)
        {
            // Code that runs when an unhandled error occurs

        }
    }
}
