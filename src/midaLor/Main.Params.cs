/*
 * Declares the Main SOAP web service's per-instance state and several nested parameter classes
 * whose public fields all start with defaults. It also implements one web method that returns
 * suspected members as XML. The method reads the Credentials SOAP header and validates it, loads a
 * named SQL query from the XML file at strQueriesFilePath, fills that query's placeholders and
 * writes each row into a RECORDS string. That string, a row count and a result element from
 * Common.GetResponseResult are put into a fixed template, which is parsed into the returned
 * XmlDocument. Several configuration values are read with int.Parse, so a missing or non-numeric
 * setting throws.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using evmeNia;
using Newtonsoft.Json;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;

namespace midaLor
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public partial class Main : System.Web.Services.WebService
    {
        /// <summary>
        /// ASP.NET fills this from the incoming header named in the SoapHeader attribute on the web
        /// method; validation receives it by ref, so it may be reassigned during the call.
        /// </summary>
        public Common.SoapCredentials Credentials;
        private string strLang = "EN";
        /// <summary>
        /// Read from app settings each time a Main instance is created; Common.GetQueryFromXML uses
        /// it to look up queries by name.
        /// </summary>
        private string strQueriesFilePath = ConfigurationManager.AppSettings["evmeNiaQueriesFilePath"];
        /// <summary>
        /// GetSuspectedMembers declares a local with the same name, so its record loop reaches this
        /// field explicitly through this.objCommon.
        /// </summary>
        public Common objCommon = new Common();



        public class SoapCredentials : System.Web.Services.Protocols.SoapHeader
        {
            public string UserID = "";
            public string Password = "";
            public string Field1 = "";
            public string Field2 = "";
            public string Field3 = "";
            public string VersionID = "";
            public string AppID = "";
            public string DeviceNo = "";
        }

        public class SearchParam
        {
            public string ID = "";
            public string Type = "";
            public string SubCatID = "";
            public string Time = "";
            public string UserMID = "";
            public string Lang = "";
            public string Sort = "";
            public string SortfField = "";
            public string Mode = "0";
            public long PageNo = 1;
            /// <summary>
            /// Parsed from the PAGE_NO app setting when each SearchParam is constructed, so a
            /// missing or non-numeric setting makes construction throw; PageNo starts at 1 and Mode
            /// at "0".
            /// </summary>
            public long PageSize = int.Parse(ConfigurationManager.AppSettings["PAGE_NO"]);
            public string Gender = "";
            public string VersionID = "";
            public string AppID = "";
            public string Thumbnail = "";
            public string Name = "";
            public string DeviceNo = "";
            public string CountryId = "";
            public string Subject = "";
            public string Date = "";
            public string Comment = "";
            public string CatID = "";
            public int SearchPageNo = 0;
            public int OldRecCount = 0;
            public int Level = 0;
            public string SearchData = "";
            public string SearchID = "";
            public int IsNew = 0;
            public int IsNextLevel = 0;
            public int IsLeb = 0;
            public int iMode = 0;

            public string MobilePhone = "";
            public string InputValidationCode = "";
            public string ThisisMeAutoID = "";
            public string MaxNotifID = "";
            public string AutoId = "";
            public string BinaryData = "";
            public string IMG_WIDTH = "";
            public string IMG_HEIGHT = "";
            public string Filter = "";
            public string Categories = "";
            public int Period = 0;
            public string sourceID = "";
            public string TYPE = "";
            public string FromDate = "";
            public string ToDate = "";
            public string GRP_ID = "";
        }

        public class SearchParamCheckings
        {
            public string XML = "";
            public string AppID = "";
            public string DeviceNo = "";
            public string VersionID = "";
            public string VENDOR_ID = "";
            public string GEN_ID = "";
            public string USER_ID = "";
            public string AutoId = "";
            public string BinaryData = "";
            public string IMG_WIDTH = "";
            public string IMG_HEIGHT = "";
            public string Type = "";
            public string Mode = "";
        }


        /// <summary>
        /// GetSuspectedMembers reads only Username and Lang from this to build the query;
        /// VersionID, AppID and DeviceNo go only into its log text.
        /// </summary>
        public class RegisterCheckingParams
        {
            public string AppID = "";
            public string DeviceNo = "";
            public string VersionID = "";
            public string VENDOR_ID = "";
            public string GEN_ID = "";
            public string USER_ID = "";
            public string Username = "";
            public string Nickname = "";
            public string Password = "";
            public string Type = "";
            public string Mode = "";
            public string Lang = "";
        }

        public class GetRetweets
        {
            public string AutoId = "";
            public string Date = "";
        }


        #region CheckIN WS

        #region Ethereal Items
        /// <summary>
        /// Returns suspected members for rcp.Username as
        /// &lt;ServiceResponse&gt;&lt;RECORDS&gt;…&lt;/RECORDS&gt;
        /// &lt;COUNT&gt;n&lt;/COUNT&gt; &lt;RequestResult&gt;…&lt;/RequestResult&gt;&lt;/ServiceResponse&gt;. Records are read only when the
        /// SOAP header passes validation; otherwise RECORDS is absent and COUNT is 0.
        /// </summary>
        [WebMethod(Description = "Get Suspected Members", EnableSession = true)]
        [SoapHeader("Credentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.In)]
        public XmlDocument GetSuspectedMembers(RegisterCheckingParams rcp)
        {
            System.Web.HttpContext.Current.Trace.Write("GetSuspectedMembers");
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml resolves no external DTDs or entities while parsing the
            // built response.
            doc.XmlResolver = null;
            System.Text.StringBuilder sbRecords = new System.Text.StringBuilder();
            Common objCommon = new Common();
            string strSQL = "";
            string strConnectionString = "";
            string strError = "";
            string strUserName = "";
            // The spaces between the three placeholders remain as whitespace text inside
            // ServiceResponse once they are filled after the try block.
            string strPutData = "<ServiceResponse>%Result% %REC% %RequestResult%</ServiceResponse>";
            string strData = "";
            string strLog = "InsertCheckin:Attempting to add feedbacks on profiles Version ID=" + rcp.VersionID + " AppID=" + rcp.AppID + " Device Number = " + rcp.DeviceNo + " -- IPAD WS";
            int nModuleID = (int)DocType.evmeNia;
            int nActionID = (int)AuditTrailLog.select;
            System.Web.HttpContext.Current.Trace.Write("nModuleID=" + nModuleID);
            System.Web.HttpContext.Current.Trace.Write("nActionID=" + nActionID);
            int nDBEngine = 0;
            bool bSuccess = false;
            // Cache duration and DB engine are parsed before the try block, so a missing or
            // malformed LISTING_CACHE or FTUsersDBEngine setting throws out of the method instead
            // of producing an error response.
            double dCachDuration = int.Parse(System.Configuration.ConfigurationManager.AppSettings["LISTING_CACHE"]);
            System.Web.HttpContext.Current.Trace.Write("dCachDuration=" + dCachDuration);
            strConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            System.Web.HttpContext.Current.Trace.Write("nDBEngine=" + nDBEngine);
            // Declared outside try so that finally can close it; it stays null when validation
            // fails or an exception occurs before the reader is built.
            OA.DB.DBReader reader = null;
            int FieldCount = 0;
            int RecordCount = 0;
            try
            {
                System.Web.HttpContext.Current.Trace.Write("Field1 " + Credentials.Field1);
                System.Web.HttpContext.Current.Trace.Write("Field2 " + Credentials.Field2);
                System.Web.HttpContext.Current.Trace.Write("Field3 " + Credentials.Field3);
                System.Web.HttpContext.Current.Trace.Write("UserID " + Credentials.UserID);
                System.Web.HttpContext.Current.Trace.Write("Role " + Credentials.Role);
                System.Web.HttpContext.Current.Trace.Write("AppID " + Credentials.AppID);

                // When this returns false nothing is queried, bSuccess stays false and strError
                // stays empty, so the response carries a failure result with no message.
                if (Common.ValidateSoapTickleHeader(ref Credentials))
                {
                    System.Web.HttpContext.Current.Trace.Write("Valid");
                    string strMODIFIED_DATE = System.DateTime.Now.ToString("MM/dd/yyyy");
                    strUserName = Common.GetCachedData(Common.GetCacheKey(Credentials, Common.CacheTypes.UserName));

                    strSQL = Common.GetQueryFromXML(strQueriesFilePath, "GET_SUSPECTED_MEMBERS");
                    // Only Lang "1" turns the %LANG token into the _1 suffix; any other value,
                    // including empty, deletes it. The token has no trailing percent sign, unlike
                    // the others.
                    if (rcp.Lang == "1")
                        strSQL = strSQL.Replace("%LANG", "_1");
                    else
                        strSQL = strSQL.Replace("%LANG", "");
                    System.Web.HttpContext.Current.Trace.Write("Username=" + rcp.Username);
                    System.Web.HttpContext.Current.Trace.Write("strSQL=" + strSQL);
                    System.Web.HttpContext.Current.Trace.Write("AgentList=" + System.Configuration.ConfigurationManager.AppSettings["AgentList"]);
                    System.Web.HttpContext.Current.Trace.Write("strSQL=" + strSQL);
                    // A null Username becomes empty, and each single quote is doubled as SQL
                    // literal escaping does, so O'Neil becomes O''Neil. Replace is plain text, so
                    // every %USERNAME% occurrence gets the value.
                    strSQL = strSQL.Replace("%USERNAME%", (rcp.Username ?? "").Replace("'", "''"));
                    System.Web.HttpContext.Current.Trace.Write("strSQL=" + strSQL);
                    // The AgentList setting is inserted as it stands, with no quoting or escaping.
                    strSQL =strSQL.Replace("%GRP%",ConfigurationManager.AppSettings["AgentList"]);
                    System.Web.HttpContext.Current.Trace.Write("strSQL=" + strSQL);
                    // The doubled-percent token becomes the SQL Server NOLOCK table hint, with a
                    // leading space so it follows the preceding table name.
                    strSQL = strSQL.Replace("%%WITHNO%%", " with(nolock)");
                    System.Web.HttpContext.Current.Trace.Write("strSQL=" + strSQL);
                    sbRecords.Append("<RECORDS>");
                    reader = new OA.DB.DBReader(nDBEngine, strConnectionString, false, strSQL, dCachDuration, null);
                    FieldCount = reader.FieldCount;
                    // Both counts come from the reader before any row is read, and RecordCount is
                    // what later appears in COUNT, so COUNT reflects the reader rather than a
                    // tally of written RECORD elements.
                    RecordCount = reader.RecordsCount;
                    string strName = "";
                    string strValue = "";
                    string strPhotoUrl = ConfigurationManager.AppSettings["PhotoUrl"];
                    while (reader.Read())
                    {
                        sbRecords.Append("<RECORD>");
                        for (int i = 0; i < FieldCount; i++)
                        {
                            // The column name becomes the element name, so every column name must
                            // be a valid XML name for the final LoadXml to succeed.
                            strName = reader.GetName(i);
                            strValue = reader.GetValue(i).ToString();

                            if (strName == "IMAGE_URL" && strValue != "" && strValue != null)
                            {
                                // Only non-empty IMAGE_URL values lacking http: or https:
                                // anywhere, checked case-insensitively, are treated as relative
                                // and prefixed; with PhotoUrl "base/" and value "a.jpg" the result
                                // is "base/a.jpg".
                                if (!strValue.ToUpper().Contains("HTTP:") && !strValue.ToUpper().Contains("HTTPS:"))
                                    strValue = strPhotoUrl + strValue;
                            }

                            // Encoding runs after the prefix is added, so the whole URL is encoded
                            // as one value.
                            strValue = this.objCommon.EncodeFormFieldData(strValue);
                            
                            System.Web.HttpContext.Current.Trace.Write(strName + "=" + strValue);
                            System.Web.HttpContext.Current.Trace.Write("Value=", strName + strValue);
                            sbRecords.Append("<" + strName + ">" + strValue + "</" + strName + ">");

                        }

                        sbRecords.Append("</RECORD>");
                    }
                    sbRecords.Append("</RECORDS>");
                    // bSuccess is set only after every row has been written, so an exception mid-read
                    // leaves it false.
                    bSuccess = true;

                }
                else
                {
                    System.Web.HttpContext.Current.Trace.Write("Not Valid");
                }


                nModuleID = (int)DocType.evmeNia;
                // Reached only when no exception occurred, whether or not validation passed.
                nActionID = (int)AuditTrailLog.moreinfo;
            }
            catch (Exception exception)
            {
                // Only the exception message goes into the response; the full exception text goes
                // to the trace below.
                strError = exception.Message;
                strLog = strError;

                nModuleID = (int)DocType.evmeNia;
                nActionID = (int)AuditTrailLog.error;
                System.Web.HttpContext.Current.Trace.Write("Exception=" + exception.ToString());
                // records left open by a failure part way are dropped
                sbRecords.Length = 0;

            }
            finally
            {
                // Runs on success and after exceptions alike, so the reader is closed and then
                // disposed on every path where it was created.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }


            }

            string strResponse = "";
            // strData is empty when validation failed or when the catch block cleared the builder.
            strData = sbRecords.ToString();
            // bSuccess.ToString() gives "True" or "False"; strError is empty unless the catch
            // block ran.
            strResponse = Common.GetResponseResult(bSuccess.ToString(), strError);

            // %REC% and %RequestResult% are replaced before %Result%. This way, record text that
            // happens to contain them is never turned into a count or result element. With 3 rows
            // the tail reads " <COUNT>3</COUNT> <RequestResult>...</RequestResult>".
            strPutData=strPutData.Replace("%REC%","<COUNT>" +  RecordCount + "</COUNT>");
            strPutData = strPutData.Replace("%RequestResult%", strResponse);
            strPutData = strPutData.Replace("%Result%", strData);

            System.Web.HttpContext.Current.Trace.Write("strResponseXML=" + strData);
            // When validation fails, strData is empty, so the document is "<ServiceResponse>
            // <COUNT>0</COUNT> <RequestResult>...</RequestResult></ServiceResponse>" with the error.
            doc.LoadXml(strPutData);
            // LoadXml above sits outside the try block, so a built string that is not well-formed
            // XML throws to the caller instead of being reported in RequestResult.
            return doc;


        }
        #endregion
        #endregion
    }
}
