/*
 * Reads values from the application configuration through the static ConfigurationManager and
 * shares no state between calls, so each call rereads the config. KeyValue, Value, ValueLong and
 * ConnectionString raise an ApplicationException naming the key when the appSettings entry is
 * absent. The numeric readers pass through any conversion error from Convert. UseFullTextIndexing
 * instead treats a missing key as false.
 */
using System;
using System.Configuration;
using System.Linq;


namespace midaLor.Classes
{
    public class WebConfig
    {
        /// <summary>
        /// Retrieve the SQL connection string from the Web.Config
        /// </summary>
        /// <param name="key">Key that denotes the SQL connection string</param>
        public static string GetConnectString(string key)
        {
            // When the entry's ConnectionString is null, the caller gets an empty string instead
            // of null.
            if (ConfigurationManager.ConnectionStrings[key].ConnectionString != null) return ConfigurationManager.ConnectionStrings[key].ConnectionString;
            return string.Empty;
        }

        public static string ConnectionString()
        {
            string connectionString = string.Empty;

            try
            {
                if (ConfigurationManager.AppSettings["ConnectionString"] == null) throw new ApplicationException("Please configure ConnectionString in WebConfig.");
                connectionString = ConfigurationManager.AppSettings["ConnectionString"].ToString();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return connectionString;
        }
        public static int DB_CommandTimeOut()
        {
            int outID = Int32.MaxValue;

            string valueSTR = ConfigurationManager.AppSettings["DB_CommandTimeOut"].ToString();

            // An empty value or the literal "-1" means no limit: "-1" returns 2147483647.
            if (string.IsNullOrEmpty(valueSTR) || valueSTR == "-1") return outID;

            // Any other text must parse as an int, so "30" returns 30 and "abc" throws
            // FormatException.
            outID = Convert.ToInt32(valueSTR);    
     
            return outID;
        }
        #region Full-Text Indexing
        public static bool UseFullTextIndexing()
        {
            bool useFTI = false;

            string valueSTR = string.Empty;
            if (ConfigurationManager.AppSettings["Use_FullTextIndexing"] != null)
                valueSTR = ConfigurationManager.AppSettings["Use_FullTextIndexing"].ToString();

            // Only the exact text "1" turns this on; "true", "01" or " 1" all leave it false.
            if (!string.IsNullOrEmpty(valueSTR) && valueSTR == "1")
                useFTI = true;

            return useFTI;
        }
        #endregion
        public static string KeyValue(string key)
        {
            string keyValue = string.Empty;

            try
            {
                // A missing key produces, for example, "Please configure Foo in WebConfig." for
                // key "Foo".
                if (ConfigurationManager.AppSettings[key] == null) throw new ApplicationException("Please configure " + key + " in WebConfig.");
                keyValue = ConfigurationManager.AppSettings[key].ToString();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return keyValue;
        }

        public static int Value(string key)
        {
            int keyValue = 0;

            try
            {
                if (ConfigurationManager.AppSettings[key] == null) throw new ApplicationException("Please configure " + key + " in WebConfig.");
                // Text such as "abc" throws FormatException and "3000000000" throws
                // OverflowException.
                keyValue = Convert.ToInt32(ConfigurationManager.AppSettings[key].ToString());
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return keyValue;
        }
        public static long ValueLong(string key)
        {
            long keyValue = 0;

            try
            {
                if (ConfigurationManager.AppSettings[key] == null) throw new ApplicationException("Please configure " + key + " in WebConfig.");
                // Accepts the full Int64 range, so "3000000000" succeeds here though it overflows
                // in Value.
                keyValue = Convert.ToInt64(ConfigurationManager.AppSettings[key].ToString());
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return keyValue;
        }
    }
}
