/*
 * Static helpers for service code that share no state: they build ErrorDetails outcome records,
 * serialize objects to JSON text, read appSettings values with a fallback or an exception, and
 * turn a quoted JSON literal into a UTF-8 response stream.
 */
using System;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Channels;


namespace evmeNia
{
    public class ServiceHelper
    {
        /// <summary>
        /// Uses the serializer's default length limit, unlike toJSON, so an object whose JSON
        /// exceeds that limit makes Serialize throw.
        /// </summary>
        public static string GetJsonString(object o) 
        {
            var serializer = new JavaScriptSerializer();
            var json = serializer.Serialize(o);
            return json; 
        }

        public static ResponseInfo.ErrorDetails SetErrorDetails(int nErrorCode, int nErrorType, string strErrorDesc)
        {
            ResponseInfo.ErrorDetails errObj = new ResponseInfo.ErrorDetails() { nErrorType = nErrorType, ErrorCode = nErrorCode, ErrorDesc = strErrorDesc };
            return errObj;
        }

        public static ResponseInfo.ErrorDetails SetDefaultErrorDetails()
        {
            int nErrorCode = 0;
            int nErrorType = 0;
            String strErrorDesc = "Success";
            ResponseInfo.ErrorDetails errObj = new ResponseInfo.ErrorDetails() { nErrorType = nErrorType, ErrorCode = nErrorCode, ErrorDesc = strErrorDesc };
            return errObj;
        }
        #region fnGetWebConfigValue
        /// <summary>
        /// When nThrowException is 1, this throws if the key is empty or its setting is missing or
        /// empty. When it is 0, it returns strDefaultKeyValue instead. Any other value, such as 2,
        /// returns an empty string for a missing setting. A null key name throws at Length.
        /// </summary>
        public static string fnGetWebConfigValue(string strKeyName, string strDefaultKeyValue, int nThrowException)
        {
            string strEntryVal = "";

            if (strKeyName.Length > 0)
            {
                strEntryVal = System.Configuration.ConfigurationManager.AppSettings[strKeyName];

                if (strEntryVal == null) strEntryVal = "";
                if (strEntryVal.Length <= 0 && nThrowException == 1) throw new ApplicationException("Please Configure " + strKeyName + " in web.config...");
                if (strEntryVal.Length <= 0 && nThrowException == 0) return strDefaultKeyValue; else return strEntryVal;
            }
            else
            {
                if (nThrowException == 1) throw new ApplicationException("Empty KeyName passed to read value from web.config");
                else return strDefaultKeyValue;
            }
        }
        #endregion fnGetWebConfigValue

        /// <summary>
        /// js needs at least two characters, normally a JSON string literal; the two steps drop its
        /// last character and then its first. The method also needs a current WebOperationContext.
        /// </summary>
        public static Stream toJSON(string js)
        {
            js = js.Remove(js.Length - 1);
            js = js.Substring(1, js.Length - 1);

            string jsResult = js.ToString();

            // Undoes the literal's escapes once, so escapes that belong inside string values stay.
            jsResult = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Deserialize<string>("\"" + jsResult + "\"");
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/json; charset=utf-8";
            return new MemoryStream(Encoding.UTF8.GetBytes(jsResult));
        }

        public static string replacePath(string path)
        {
            path = path.Replace("/", "/");

            // Each backslash pair becomes one slash: two backslashes give one slash, and three
            // give a slash followed by a lone backslash.
            while (path.Contains("\\\\"))
                path = path.Replace("\\\\", "/");

            return path;
        }
    }
}
