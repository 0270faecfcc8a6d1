/*
 * Runs SQL over ODBC, with the connection string taken from the ImpalaConnection app setting, and
 * writes progress and errors to the ASP.NET page trace. The constructors store an ID, a type code
 * and a normalised statement. GetFriends loads a query by type from an XML file and returns the
 * first column of its rows as a comma list; ExecuteNon and InsertTwDTL run statements that return
 * no rows. Each method opens its own connection and closes it in finally, and all of them read
 * HttpContext.Current, so they need a current web request.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Odbc;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace midaLor.Classes
{
    public class Impala
    {
        public string Auto_ID { get; set; }
        public string FType { get; set; }
        public string Query { get; set; }
        public Impala()
        {
        }

        /// <summary>
        /// Lowercases every "NULL", trims, then replaces the last character with ";", so "INSERT
        /// ... VALUES (NULL)," becomes "INSERT ... VALUES (null);". A null query throws at Replace,
        /// and an empty or blank one throws at Remove.
        /// </summary>
        public Impala(string Query)
        {
            Query = Query.Replace("NULL", "null");
            this.Query = Query;
            this.Query = this.Query.Trim();
            this.Query = this.Query.Remove(this.Query.Length - 1, 1) + ";";
        }

        public Impala(string Auto_ID, string FType)
        {
            this.Auto_ID = Auto_ID;
            this.FType = FType;
        }

        /// <summary>
        /// Normalises Query exactly as the single-argument constructor does.
        /// </summary>
        public Impala(string Auto_ID, string FType, string Query)
        {
            this.Auto_ID = Auto_ID;
            this.FType = FType;
            Query = Query.Replace("NULL", "null");
            this.Query = Query;
            this.Query = this.Query.Trim();
            this.Query = this.Query.Remove(this.Query.Length - 1, 1) + ";";
        }

        /// <summary>
        /// Returns the first-column values joined by commas, so rows 5 and 7 give "5,7". With no
        /// rows it returns "", and after a caught error it returns whatever was read up to that
        /// point.
        /// </summary>
        public string GetFriends()
        {
            HttpContext.Current.Trace.Warn("1");
            OdbcConnection imp_con = new OdbcConnection(System.Configuration.ConfigurationManager.AppSettings["ImpalaConnection"]);
            HttpContext.Current.Trace.Warn("2");
            string strSchema = ConfigurationManager.AppSettings["ImpalaSchema"];
            string strTable = ConfigurationManager.AppSettings["ImpalaTable"];
            // FType picks the entry, so FType "A" reads "SELECT_UNSCREEN_A"; the filter below only
            // takes effect if that text contains %AUTO_ID%.
            string strCommand1 = evmeNia.Common.GetQueryFromXML(ConfigurationManager.AppSettings["ImpalaQueriesFilePath"], "SELECT_UNSCREEN_" + this.FType);
            HttpContext.Current.Trace.Warn("3");
            long autoId;
            // Auto_ID "42" becomes " AND AUTO_ID=42". A value that does not parse as a long
            // becomes " AND 1=0", so no row matches and the raw text never reaches the SQL. An
            // empty or null value drops the filter.
            if (this.Auto_ID != "" && this.Auto_ID != null)
                strCommand1 = strCommand1.Replace("%AUTO_ID%", long.TryParse(this.Auto_ID, out autoId) ? " AND AUTO_ID=" + autoId : " AND 1=0");
            else
                strCommand1 = strCommand1.Replace("%AUTO_ID%", " ");
            HttpContext.Current.Trace.Warn("strCommand1", strCommand1);
            string ids = "";
            int i = 0;
            OdbcDataReader dr = null;
            try
            {
                HttpContext.Current.Trace.Warn("4");
                imp_con.Open();
                HttpContext.Current.Trace.Warn("con.Open");
                OdbcCommand cmd1 = imp_con.CreateCommand();
                cmd1.CommandText = strCommand1;
                dr = cmd1.ExecuteReader();
                HttpContext.Current.Trace.Warn("ExecuteReader");
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // The counter only serves to skip the comma before the first value.
                        if (i != 0)
                            ids = ids + ",";
                        ids = ids + dr[0].ToString();
                        i++;
                    }
                }
                HttpContext.Current.Trace.Warn("ids", ids);
            }
            catch (Exception exp)
            {
                // Errors are traced and not thrown, unlike ExecuteNon and InsertTwDTL.
                HttpContext.Current.Trace.Warn("exp", exp.ToString());
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                    dr.Dispose();
                }
                imp_con.Close();
                HttpContext.Current.Trace.Warn("con.Close");
            }
            HttpContext.Current.Trace.Warn("ids", ids);
            return ids;
        }

        /// <summary>
        /// Runs Query as set by a constructor. A failure is traced and thrown on to the caller.
        /// </summary>
        public void ExecuteNon()
        {
            HttpContext.Current.Trace.Warn("1");
            OdbcConnection imp_con = new OdbcConnection(System.Configuration.ConfigurationManager.AppSettings["ImpalaConnection"]);
            HttpContext.Current.Trace.Warn("query", this.Query);
            try
            {
                HttpContext.Current.Trace.Warn("2");
                imp_con.Open();
                OdbcCommand cmd1 = imp_con.CreateCommand();
                cmd1.CommandText = Query;
                cmd1.ExecuteNonQuery();
            }
            catch (Exception exp)
            {
                HttpContext.Current.Trace.Warn("exp", exp.ToString());
                // Rethrows with the original stack trace after tracing; the finally block still
                // closes the connection.
                throw;
            }
            finally
            {
                imp_con.Close();
            }
        }

        /// <summary>
        /// Runs the given statement exactly as passed, without the NULL, trim and semicolon
        /// handling that the constructors apply to Query.
        /// </summary>
        public void InsertTwDTL(string query)
        {
            OdbcConnection imp_con = new OdbcConnection(System.Configuration.ConfigurationManager.AppSettings["ImpalaConnection"]);
            string strSchema = ConfigurationManager.AppSettings["ImpalaSchema"];
            string strTable = ConfigurationManager.AppSettings["ImpalaTable"];
            HttpContext.Current.Trace.Warn("query", query);
            int i = 0;
            string ICS_DATE = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture);
            try
            {
                imp_con.Open();
                OdbcCommand cmd1 = imp_con.CreateCommand();
                cmd1.CommandText = query;
                cmd1.ExecuteNonQuery();
            }
            catch (Exception exp)
            {
                HttpContext.Current.Trace.Warn("exp", exp.ToString());
                throw;
            }
            finally
            {
                imp_con.Close();
            }
        }
    }
}
