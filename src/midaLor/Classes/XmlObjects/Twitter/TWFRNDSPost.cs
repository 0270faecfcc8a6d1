/*
 * Records a Twitter account's friend list in a database, one row per friend id. It also defines
 * two XML-serializable wrappers for friend and user data. A TWFRNDSPost is built with the media
 * record, the data-access object and the friend type, and then one of three save methods takes a
 * session number and the friend ids. Save runs two templated inserts per friend through DBAccess,
 * while SaveI and SaveI2 join every friend into one multi-row insert built from templates in the
 * file named by ImpalaQueriesFilePath. All three fill %NAME% placeholders by string replacement,
 * escaping each value first with SqlText or ImpalaText.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using OA.DB;
using evmeNia;
using evmeNia.Classes;
using System.Configuration;
using midaLor.Classes.XmlObjects.Twitter;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;

namespace midaLor.Classes.XmlObjects.Twitter
{
	/// <summary>
	/// Holds the context the save methods share. objMedia must be set before any save, since each
	/// one reads objMedia.Auto_ID, and Save also needs objDA.
	/// </summary>
	public class TWFRNDSPost
	{
		private Media _objMedia;
		private string _is_proc;
        private DBAccess _objDA;

        private ProfileFriends _obj;
        /// <summary>
        /// Friend type. It is written into %FRIEND_TYPE%, and SaveI and SaveI2 also append it to
        /// "INSERT_TWITTER_FL_" to pick the header template.
        /// </summary>
        private string _type;

		public Media objMedia
		{
			get
			{
				return _objMedia;
			}
			set
			{
				this._objMedia = value;
			}
		}

        public string is_proc
        {
            get
            {
                return _is_proc;
            }
            set
            {
                this._is_proc = value;
            }
        }

        public DBAccess objDA
        {
            get
            {
                return _objDA;
            }
            set
            {
                this._objDA = value;
            }
        }

        public ProfileFriends obj
        {
            get
            {
                return _obj;
            }
            set
            {
                this._obj = value;
            }
        }

        public string type
        {
            get
            {
                return _type;
            }
            set
            {
                this._type = value;
            }
        }
        /// <summary>
        /// Leaves every field null, so the properties must be assigned before a save method is
        /// called.
        /// </summary>
        public TWFRNDSPost() { }
        public TWFRNDSPost( ProfileFriends obj, DBAccess objDA,Media objMedia, string type) 
		{
			this.objDA = objDA;
            this.obj = obj;
            this.objMedia = objMedia;
            this.type = type;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside a quoted SQL literal, e.g. O'Neil becomes
        /// O''Neil. A null value is passed through, and String.Replace with a null replacement
        /// removes the placeholder.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Escapes with backslashes rather than doubled quotes. Backslashes are doubled first so
        /// that the backslash added before each quote is not doubled again: a\b'c becomes a\\b\'c.
        /// </summary>
        internal static string ImpalaText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Runs two commands per friend id, in order: the INSERT_TWITTER_FL row carrying media,
        /// session, friend and type, then the INSERT_TWITTER_FLSCR row keyed only by friend id. An
        /// exception from ExecCommand stops the loop, and rows already sent for earlier friends are
        /// not undone here. An empty array executes nothing.
        /// </summary>
        public void Save(string session, string[] friends)
        {
            string query="";
            string query1 = "";
            
            
            foreach (string id in friends)
            {
                
                query = CONF.GetQueryFromXML("INSERT_TWITTER_FL");
                query = query.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                query = query.Replace("%AUTO_ID%", SqlText(objMedia.Auto_ID));
                query = query.Replace("%SESSION_NBR%", SqlText(session));
                query = query.Replace("%TW_ACCOUNT_NBR%", SqlText(id));
                query = query.Replace("%FRIEND_TYPE%", SqlText(type));
                // DateTime.Now.ToString() gives local time in the current culture's format. It is
                // read separately for each query, so the two rows for one friend can carry
                // slightly different times.
                query = query.Replace("%TIME_STAMP%", DateTime.Now.ToString());


                query1 = CONF.GetQueryFromXML("INSERT_TWITTER_FLSCR");
                query1 = query1.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                query1 = query1.Replace("%TW_ACCOUNT_NBR%", SqlText(id));
                query1 = query1.Replace("%TIME_STAMP%", DateTime.Now.ToString());

                // Only the first of the two queries is traced.
                HttpContext.Current.Trace.Warn("sql", query);
                objDA.ExecCommand(query);
                objDA.ExecCommand(query1);
              
            }

        }

        /// <summary>
        /// Sends every friend in one multi-row insert over a direct ODBC connection. An exception
        /// is written to the trace and thrown on to the caller.
        /// </summary>
        public void SaveI(string session, string[] friends)
        {
          
            OdbcConnection conn = new OdbcConnection(ConfigurationManager.AppSettings["ImpalaConnection"]);
            string schema = ConfigurationManager.AppSettings["ImpalaSchema"];
            string table = ConfigurationManager.AppSettings["ImpalaTable"];

            HttpContext.Current.Trace.Warn("con");
            HttpContext.Current.Trace.Warn("schema", ConfigurationManager.AppSettings["ImpalaSchema"]);
            HttpContext.Current.Trace.Warn("table", ConfigurationManager.AppSettings["ImpalaTable"]);


            // query1 starts as the insert header chosen by type, and criteria is the per-row
            // template appended once per friend.
            string query1 = Common.GetQueryFromXML(ConfigurationManager.AppSettings["ImpalaQueriesFilePath"],"INSERT_TWITTER_FL_"+type);
            string criteria = Common.GetQueryFromXML(ConfigurationManager.AppSettings["ImpalaQueriesFilePath"], "CRITERIA_INSERT_TWITTER_FL");

            HttpContext.Current.Trace.Warn("strCommand1",query1);
            HttpContext.Current.Trace.Warn("criteria1", criteria);
            int i = 0;

            // Read once, in UTC and with the invariant culture, so every row in the batch gets the
            // same time in one fixed format whatever the server culture.
            string server_date = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture);

            foreach (string id in friends)
            {
                string row = criteria;
                row = row.Replace("%AUTO_ID%", ImpalaText(objMedia.Auto_ID));
                row = row.Replace("%SESSION_NBR%", ImpalaText(session));
                row = row.Replace("%TW_ACCOUNT_NBR%", ImpalaText(id));
                row = row.Replace("%FRIEND_TYPE%", ImpalaText(type));
                row = row.Replace("%TIME_STAMP%", server_date);
                // Every row but the last is followed by a comma and the last by a semicolon, so
                // three ids give header + row1,row2,row3;. An empty array appends nothing, and the
                // header alone is sent.
                if (i != friends.Count() - 1)
                {
                    query1 = query1 + row + ",";
                }
                else
                {
                    query1 = query1 + row + ";";
                }

                i++;

            }


            DbTransaction objTrans = null;
            HttpContext.Current.Trace.Warn("strCommand1", query1);

            

            try
            {
                // The whole batch is one statement, so it goes out with a single ExecuteNonQuery.
                conn.Open();
                OdbcCommand cmd = conn.CreateCommand();
                cmd.CommandText = query1;

                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn("exp",ex.ToString());
                // A bare throw rethrows the exception with its original stack trace after it has
                // been traced.
                throw;
            }
            finally
            {
                // The connection is closed on success and when the insert throws.
                conn.Close();
            }
           
        }

        /// <summary>
        /// Same batch as SaveI, but it goes through DBHelper inside a transaction that is rolled
        /// back on error, and the error is thrown on to the caller.
        /// </summary>
        public void SaveI2(string session, string[] friends)
        {
            
            string schema = ConfigurationManager.AppSettings["ImpalaSchema"];
            string table = ConfigurationManager.AppSettings["ImpalaTable"];

            HttpContext.Current.Trace.Warn("con");
            HttpContext.Current.Trace.Warn("schema", ConfigurationManager.AppSettings["ImpalaSchema"]);
            HttpContext.Current.Trace.Warn("table", ConfigurationManager.AppSettings["ImpalaTable"]);


            string query1 = Common.GetQueryFromXML(ConfigurationManager.AppSettings["ImpalaQueriesFilePath"], "INSERT_TWITTER_FL_" + type);
            string criteria = Common.GetQueryFromXML(ConfigurationManager.AppSettings["ImpalaQueriesFilePath"], "CRITERIA_INSERT_TWITTER_FL");

            HttpContext.Current.Trace.Warn("strCommand1", query1);
            HttpContext.Current.Trace.Warn("criteria1", criteria);
            int i = 0;

            string server_date = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture);

            foreach (string id in friends)
            {
                string row = criteria;
                row = row.Replace("%AUTO_ID%", ImpalaText(objMedia.Auto_ID));
                row = row.Replace("%SESSION_NBR%", ImpalaText(session));
                row = row.Replace("%TW_ACCOUNT_NBR%", ImpalaText(id));
                row = row.Replace("%FRIEND_TYPE%", ImpalaText(type));
                row = row.Replace("%TIME_STAMP%", server_date);
                if (i != friends.Count() - 1)
                {
                    query1 = query1 + row + ",";
                }
                else
                {
                    query1 = query1 + row + ";";
                }

                i++;

            }
            HttpContext.Current.Trace.Warn("strCommand1", query1);


            DBHelper objHelper = null;
            DbTransaction objTrans = null;
            

            try
            {
                // Order matters here: the provider is fixed in the constructor, the connection
                // string is set before Open, and the transaction begins only after Open.
                objHelper = new DBHelper(OADBDataProvider.IMPALA_ODBC);
                HttpContext.Current.Trace.Warn("helper init");

                objHelper.ConnectionString = WebConfig.KeyValue("ImpalaConnection");
                HttpContext.Current.Trace.Warn("helper ConnectionString");

                objHelper.Open();
                HttpContext.Current.Trace.Warn("helper open");

                objHelper.BeginTransaction();
                HttpContext.Current.Trace.Warn("helper BeginTransaction");

                // CommandTimeout is in seconds, and Int32.MaxValue gives the batch the largest
                // value the property can hold.
                objHelper.Command.CommandTimeout = Int32.MaxValue;
                HttpContext.Current.Trace.Warn("helper CommandTimeout", Int32.MaxValue.ToString());

                objHelper.Command.Connection = objHelper.Connection;
                objHelper.Command.Transaction = objTrans;
                objHelper.Command.CommandText = query1;
                objHelper.Command.CommandType = CommandType.Text;



                // Runs the text stored on objHelper.Command; the returned row count is only
                // traced.
                int row_1 = objHelper.ExecuteNonQuery(CommandType.Text, objHelper.Command.CommandText);
                HttpContext.Current.Trace.Warn("execute helper Command 1",row_1.ToString());

                objHelper.CommitTransaction();
                HttpContext.Current.Trace.Warn("helper CommitTransaction");



            }
            catch (Exception ex)
            {

                HttpContext.Current.Trace.Warn("helper Exception", ex.ToString());
                HttpContext.Current.Trace.Warn("helper Rolling Back");
                
                // A failing rollback is swallowed so that the original exception is the one
                // rethrown. This includes a NullReferenceException raised when the DBHelper
                // constructor threw and objHelper is still null.
                try
                {
                    objHelper.RollbackTransaction();
                }
                catch
                {
                }
                throw;
            }
            finally
            {
                HttpContext.Current.Trace.Warn("helper Close");
                // The null check covers a failure inside the DBHelper constructor, where there is
                // no helper to close.
                if (objHelper != null) objHelper.Close();
            }
           
        }
	}

    /// <summary>
    /// XmlSerializer maps a DocumentElement root with a TWITTER_FRIENDS_ID child onto this class,
    /// and it needs the public parameterless constructor to create instances.
    /// </summary>
    [XmlRoot(ElementName = "DocumentElement")]
    public class ProfileFriends
    {
        private string _TWITTER_FRIENDS_ID;

        [XmlElement(ElementName = "TWITTER_FRIENDS_ID")]
        public string TWITTER_FRIENDS_ID
        {
            get
            {
                return _TWITTER_FRIENDS_ID;
            }
            set
            {
                this._TWITTER_FRIENDS_ID = value;
            }
        }
        public ProfileFriends() { }
    }

    /// <summary>
    /// Maps a TwitterUserDetails root element, whose UserInfo child is deserialized into the
    /// UserInfo property.
    /// </summary>
    [XmlRoot(ElementName = "TwitterUserDetails")]
    public class TwitterUserDetails
    {
        private UserInfo _UserInfo;

        [XmlElement(ElementName = "UserInfo")]
        public UserInfo UserInfo
        {
            get
            {
                return _UserInfo;
            }
            set
            {
                this._UserInfo = value;
            }
        }
        public TwitterUserDetails() { }
    }

}
