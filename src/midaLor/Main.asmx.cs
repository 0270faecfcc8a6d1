/*
 * Serves three SOAP web methods that read album, home-category and home-ad data from the database
 * named in app settings and return each result as an XmlDocument. Each method runs the same path.
 * It validates the Credentials SOAP header and writes an audit entry. It then picks a named SQL
 * template from the queries file by language, category, version and admin status, fills the
 * template's placeholders with quote-doubled request values, and streams the DBReader rows into
 * XML text that is spliced into a ServiceResponse template. The class members Credentials, strLang
 * and strQueriesFilePath are shared by all three methods. Exceptions are caught, audited and
 * reported through the RequestResult element, so callers get a document rather than a fault.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Xml;
using System.Configuration;
using OA.DB;
using System.Text;
using System.Security.Cryptography;
using System.Data;
using System.Runtime.CompilerServices;
using System.Data.SqlClient;
using System.Web.Caching;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Services.Protocols;
using System.Runtime.Serialization.Json;
using System.Web.Configuration;
using System.Web.UI;

namespace midaLor
{
    public partial class Main : System.Web.Services.WebService
    {
        /// <summary>
        /// Builds a user's album list. The request ID fills the query, and the caller's
        /// Credentials.Field1 decides admin status. CatID, Lang and the admin flag together choose
        /// one of twelve query names, and each returned row becomes a RECORD element with one child
        /// element per column.
        /// </summary>
        [WebMethod(Description="Returns the Lists of Albums and Images", EnableSession = true)]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public XmlDocument GetCategorizedAlbumsList(SearchParam SearchParamObj)
        {
            XmlDocument myXD = new XmlDocument();
            DBReader Recordset = null;
            StringBuilder strXML = new StringBuilder();
            evmeNia.Common objCommon = new evmeNia.Common();

            string strSQL = "";
            string strConnString = "";
            string strQueryError = "";
            // Only %MyDocumentCatego% and %RequestResult% are filled by this method, the first
            // after the query and the second after the try block.
            string strRet = "<ServiceResponse>%MyDocumentCatego% %LogsCatego% %OffDocumentCatego% %RequestResult%</ServiceResponse>";
            int iFormID = (int)evmeNia.DocType.evmeNia;
            int iMessageCode = (int)evmeNia.AuditTrailLog.select;
            int iEngine = 0;
            bool bSuccess = false;
            // The setting is parsed as a whole number before the try block, so a missing or
            // non-numeric LISTING_CACHE throws out of the method instead of being reported in
            // RequestResult.
            double dQueryCacheDuration = System.Int32.Parse(ConfigurationManager.AppSettings["LISTING_CACHE"]);
            string strAlbumUserID = "";

            // This ID fills the %1% placeholder of the album query and also appears in every audit
            // message written by this method.
            strAlbumUserID = SearchParamObj.ID;

            string strAuditMessage = "Get Album: " + strAlbumUserID + " Data Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";
            try
            {
                // The header is passed by ref, so validation can replace the Credentials object,
                // and every later read of Credentials sees the result.
                if (evmeNia.Common.ValidateSoapTickleHeader(ref Credentials))
                {
                    objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");

                    // "0" selects Arabic, and any other value, including null, selects English.
                    // strLang is a class member, not a local, so it keeps its value between calls
                    // on the same instance.
                    if (SearchParamObj.Lang == "0")
                        strLang = "AR";
                    else
                        strLang = "EN";

                    bool isAdmin = false;
                    string strAlbumUserFolderName;
                    strAlbumUserFolderName = Credentials.Field1;
                    // Only a non-empty name is upper-cased. A null name passes through, and
                    // fnCheckIsAdmin then sends an empty user name to its query.
                    if (strAlbumUserFolderName != "" && strAlbumUserFolderName != null)
                        strAlbumUserFolderName = strAlbumUserFolderName.ToUpper();

                    
                    // An admin caller gets the ADMIN variant of whichever category query is chosen
                    // below.
                    isAdmin = fnCheckIsAdmin(strAlbumUserFolderName);
                    
                        strConnString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                        iEngine = System.Int32.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);
                        



                        System.Web.HttpContext.Current.Trace.Write("bAdmin", isAdmin.ToString());
                        System.Web.HttpContext.Current.Trace.Write("cat", SearchParamObj.CatID);
                        // CatID "1" and any unmatched value, including null, select the same plain
                        // album queries. "2" selects the INST variants and "3" selects the FB
                        // variants.
                        if (SearchParamObj.CatID == "1")
                        {
                            if (isAdmin == true)
                            {
                                if (strLang == "EN")
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_ADMIN_EN");
                                else
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_ADMIN_AR");
                            }
                            else
                            {
                                if (strLang == "EN")
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_EN");
                                else
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_AR");
                            }
                        }
                        else if (SearchParamObj.CatID == "2")
                        {
                            if (isAdmin == true)
                            {
                                if (strLang == "EN")
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_ADMIN_INST_EN");
                                else
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_ADMIN_INST_AR");
                            }
                            else
                            {
                                if (strLang == "EN")
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_INST_EN");
                                else
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_INST_AR");
                            }
                        }
                        else if(SearchParamObj.CatID == "3")
                        {
                            if (isAdmin == true)
                            {
                            if (strLang == "EN")
                                strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_ADMIN_FB_EN");
                            else
                                strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_ADMIN_FB_AR");
                            }
                            else
                            {
                            if (strLang == "EN")
                                strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_FB_EN");
                            else
                                strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_FB_AR");
                            }
                        }
                        else
                        {
                            if (isAdmin == true)
                            {
                                if (strLang == "EN")
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_ADMIN_EN");
                                else
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_ADMIN_AR");
                            }
                            else
                            {
                                if (strLang == "EN")
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_EN");
                                else
                                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_ALBUMS_AR");
                            }
                        }
                    // Writes the raw template to the trace before its placeholders are filled.
                    System.Web.HttpContext.Current.Trace.Write("strSQL", strSQL);

                    // Quotes in the ID are doubled before it is placed in the SQL, so O'Neil
                    // becomes O''Neil. A null ID makes Replace delete the placeholder, because
                    // String.Replace with a null replacement removes every match. %%WITHNO%%
                    // becomes a NOLOCK table hint, so the read does not wait on locks and may see
                    // uncommitted rows.
                    strSQL = strSQL.Replace("%1%", EscapeSqlValue(strAlbumUserID));
                    strSQL = strSQL.Replace("%%WITHNO%%", " with(nolock)");

                    // The reader takes the engine type and connection string from app settings,
                    // the finished SQL, and the LISTING_CACHE value.
                    Recordset = new DBReader(iEngine, strConnString, false, strSQL, dQueryCacheDuration);
                    strXML.Append("<RECORDS>");
                    while (Recordset.Read())
                    {
                        int iTotalFields = Recordset.FieldCount;
                        string strFieldName = "";
                        string strFieldValue = "";
                        strXML.Append("<RECORD>");

                        // Column names become element names as they stand, so each one must be a
                        // valid XML name, or LoadXml below throws. Only the values pass through
                        // EncodeFormFieldData.
                        for (int iCounter = 0; iCounter < iTotalFields; iCounter++)
                        {
                            strFieldName = Recordset.GetName(iCounter);
                            strFieldValue = objCommon.EncodeFormFieldData(Recordset.GetValue(iCounter).ToString());

                            strXML.Append("<" + strFieldName + ">" + strFieldValue + "</" + strFieldName + ">");
                        }

                        strXML.Append("</RECORD>");
                        // Only a returned row sets bSuccess, so a query with zero rows produces a
                        // False result with empty error text.
                        bSuccess = true;
                    }
                    strXML.Append("</RECORDS>");

                    // Even a query that returns no rows fills the placeholder, with an empty
                    // RECORDS element.
                    strRet = strRet.Replace("%MyDocumentCatego%", strXML.ToString());

                    strAuditMessage = "GetAlbum:Successfully Fetched Categories Data " + strAlbumUserID + " Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + "-- IPAD WS";
                    iFormID = (int)evmeNia.DocType.evmeNia;
                    iMessageCode = (int)evmeNia.AuditTrailLog.moreinfo;
                    objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
                }
                else
                {
                    // If validation fails, no query runs, so strSQL is still empty when it is
                    // written into this audit message.
                    strQueryError = "Profile does not exists";
                    strAuditMessage = "getAlbum:" + strQueryError + " and SQL=" + strSQL + " and Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";
                    iFormID = (int)evmeNia.DocType.evmeNia;
                    iMessageCode = (int)evmeNia.AuditTrailLog.error;
                    objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
                }
            }
            catch (Exception ex)
            {
                // Any exception, from config parsing, the database or the reader, is audited as an
                // error. Its message becomes the error text in RequestResult, and the method still
                // returns a document.
                strQueryError = ex.Message;
                strAuditMessage = strQueryError;
                iFormID = (int)evmeNia.DocType.evmeNia;
                iMessageCode = (int)evmeNia.AuditTrailLog.error;
                objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3,  iFormID, iMessageCode, strAuditMessage, "");
            }
            finally
            {
                // Closing the reader here covers both the success path and the exception path.
                if (Recordset != null)
                    Recordset.Close();
                Recordset = null;
            }

            // Prepare Result //
            string strMyDocuments = "";
            string strRequestResult = evmeNia.Common.GetResponseResult(bSuccess.ToString(), strQueryError);

            // On success this placeholder is already gone, so this replace only takes effect when
            // the query did not finish, and it leaves the element empty rather than holding
            // placeholder text.
            strRet = strRet.Replace("%MyDocumentCatego%", strMyDocuments);
            strRet = strRet.Replace("%RequestResult%", strRequestResult);

            // The assembled string is parsed outside the try block, so malformed markup raises to
            // the caller instead of being reported in RequestResult.
            myXD.LoadXml(strRet);
            return myXD;
        }

        /// <summary>
        /// Lists the home-page categories for the request's AppID. VersionID and the special-people
        /// value derived from Categories choose the query, and each row becomes a Category element.
        /// For AppID "008" the favorites icon paths are rewritten.
        /// </summary>
        [WebMethod(Description="Returns the Lists of Homepage Categories", EnableSession = true)]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public XmlDocument GetCategoryList(SearchParam SearchParamObj)
        {
            XmlDocument myXD = new XmlDocument();
            DBReader Recordset = null;
            StringBuilder strXML = new StringBuilder();
            evmeNia.Common objCommon = new evmeNia.Common();

            string strSQL = "";
            string strServicePath = "";
            string strConnString = "";
            string strQueryError = "";
            string strRet = "<ServiceResponse>%Result% %RequestResult%</ServiceResponse>";
            int iFormID = (int)evmeNia.DocType.evmeNia;
            int iMessageCode = (int)evmeNia.AuditTrailLog.select;

            string strAuditMessage = "GetCategoryList:Attempting to get Categories of Home Page Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";
            int iEngine = 0;
            bool bSuccess = false;
            bool bLSS = false;
            double dQueryCacheDuration = System.Int32.Parse(ConfigurationManager.AppSettings["HOME_CACHE"]);

            string strAppType = SearchParamObj.AppID;
            string strUserID = Credentials.UserID;
            string sCats = SearchParamObj.Categories;
            // Uses the class's objCommon field through this, not the local created above. The call
            // runs before the try block, so its exceptions escape the method. A result of 1
            // selects the SPECIAL query variant.
            int iCatsSpecialPpl = this.objCommon.fnGetCategorySpecialPpl(sCats);

            try
            {
                if (evmeNia.Common.ValidateSoapTickleHeader(ref Credentials))
                {
                    objCommon.SaveAuditInfo(Credentials.UserID, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
                    if (SearchParamObj.Lang == "0")
                        strLang = "AR";
                    else
                        strLang = "EN";

                    strServicePath = ConfigurationManager.AppSettings["PIC_URL"];
                    strConnString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                    iEngine = System.Int32.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);

                    // With bLSS set to true here, the query is chosen by the version branch that
                    // follows.
                    bLSS = true;
                        if (bLSS == false)
                        strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MAIN_CATEGORIES");
                    else
                    {
                        string strVersionID = SearchParamObj.VersionID;

                        // A null or empty version stays 0 and falls below 2, which selects
                        // WITH_FAV. "2.1" parses to 2.1 and selects one of the ART variants.
                        // float.Parse follows the current culture, and a non-numeric value throws
                        // into the catch below.
                        Single sVersionID = 0;
                        if (strVersionID != "" && strVersionID != null)
                        {
                            sVersionID = float.Parse(strVersionID);
                        }

                        if (sVersionID < 2)                        
                            strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MAIN_CATEGORIES_WITH_FAV");
                        else
                        {
                            if (iCatsSpecialPpl == 1)
                                strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MAIN_CATEGORIES_SPECIAL_WITH_ART");
                            else
                                strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MAIN_CATEGORIES_WITH_ART");
                        }                        
                    }

                    // The Categories string is inserted with its quotes doubled. %1% receives the
                    // AppID the same way.
                    strSQL = strSQL.Replace("%%CAT%%", EscapeSqlValue(sCats));

                    strSQL = strSQL.Replace("%1%", EscapeSqlValue(strAppType));
                    strSQL = strSQL.Replace("%%WITHNO%%", " with(nolock)");

                    Recordset = new DBReader(iEngine, strConnString, false, strSQL, dQueryCacheDuration);
                    strXML.Append("<Categories>");
                    while (Recordset.Read())
                    {
                        int iTotalFields = Recordset.FieldCount;
                        string strFieldName = "";
                        string strFieldValue = "";
                        strXML.Append("<Category>");
                        for (int iCounter = 0; iCounter < iTotalFields; iCounter++)
                        {

                            strFieldName = Recordset.GetName(iCounter);
                            strFieldValue = Recordset.GetValue(iCounter).ToString();
                            if (SearchParamObj.AppID == "008")
                            {
                                if (strFieldValue.IndexOf("/favorites.png") > 10)
                                    strFieldValue = strFieldValue.Replace("/favorites.png", "/pom/favorites.png");
                            }
                            else
                                strFieldValue = strFieldValue.Replace("%pw%", "");

                            // Here encoding runs after the path rewrite, whereas the album list
                            // encodes each value as soon as it is read.
                            strXML.Append("<" + strFieldName + ">" + objCommon.EncodeFormFieldData(strFieldValue) + "</" + strFieldName + ">");
                        }

                        strXML.Append("</Category>");

                        bSuccess = true;
                    }

                     // The reader is closed only on the success path. On an exception, the finally
                     // block just drops the reference.
                     Recordset.Close();
                    
                    strXML.Append("</Categories>");
                    strRet = strRet.Replace("%Result%", strXML.ToString());

                    strAuditMessage = "GetCategoryList:Successfully Fetched Categories Data Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + "-- IPAD WS";
                    iFormID = (int)evmeNia.DocType.evmeNia;
                    iMessageCode = (int)evmeNia.AuditTrailLog.moreinfo;
                    objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
                }
                else
                {
                    strQueryError = "Profile does not exists";
                    strAuditMessage = "GetCategoryList:" + strQueryError + " and SQL=" + strSQL + " and Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";
                    iFormID = (int)evmeNia.DocType.evmeNia;
                    iMessageCode = (int)evmeNia.AuditTrailLog.error;
                    objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
                }

            }
            catch (Exception ex)
            {
                strQueryError = ex.Message;
                strAuditMessage = strQueryError;
                iFormID = (int)evmeNia.DocType.evmeNia;
                iMessageCode = (int)evmeNia.AuditTrailLog.error;
                objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
            }

            finally
            {
                Recordset = null;
            }

            // Prepare Result //
            string strRequestResult = evmeNia.Common.GetResponseResult(bSuccess.ToString(), strQueryError);
            strRet = strRet.Replace("%RequestResult%", strRequestResult);
            myXD.LoadXml(strRet);
            // Traces the complete response text after it has parsed.
            System.Web.HttpContext.Current.Trace.Write("category=", strRet);
            return myXD;
        }

        /// <summary>
        /// Runs three queries against the same connection settings: the ad rows, the category names
        /// with a minimum category, and one random quote. It then assembles them into a
        /// ServiceResponse holding ADS, CAT, MIN_CAT, VERSION and the quote fields.
        /// </summary>
        [WebMethod(Description="Returns the Lists of Homepage Ads", EnableSession = true)]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public XmlDocument GetAdsList(SearchParam SearchParamObj)
        {
            XmlDocument myXD = new XmlDocument();
            DBReader Recordset = null;
            StringBuilder strXML = new StringBuilder();
            evmeNia.Common objCommon = new evmeNia.Common();

            string strSQL = "";
            string strConnString = "";
            string strQueryError = "";
            string strResult = "";
            // The space before %CAT% is removed along with the placeholder by the replace near the
            // end of the method.
            string strRet = "<ServiceResponse>%Result% %RequestResult% %CAT%%QUOTES%</ServiceResponse>";
            int iFormID = (int)evmeNia.DocType.evmeNia;
            int iMessageCode = (int)evmeNia.AuditTrailLog.select;
            string strAuditMessage = "GetAdsList:Attempting to get Ads of Home Page Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";
            int iEngine = 0;
            bool bSuccess = false;
            double dQueryCacheDuration = System.Int32.Parse(ConfigurationManager.AppSettings["HOME_CACHE"]);
            string strQuoteText = "";
            string strQuoteAuthor = "";
            string strQuoteID = "";
            string strQuoteUserID = "";
            string strCatNames = "";
            string strMinCat = "";
            string strFolderPath = "";
            // Reads POL_VERSION from config with "0" as the default. It is reported as VERSION
            // only for AppID "001".
            string strPOLVersion = this.objCommon.GetWebConfigValue("POL_VERSION", "0");
            string strVersion = "0";
            string strAppID = SearchParamObj.AppID;
            string strCategory = SearchParamObj.Categories;
            string strUserID = Credentials.UserID;
            int iCatSpecialPpl = this.objCommon.fnGetCategorySpecialPpl(strCategory);

            // This default applies only to strAppID, which fills %1% in the ads query. The
            // category and quote queries use SearchParamObj.AppID as sent.
            if (strAppID == "" || strAppID == null)
                strAppID = "001";

            try
            {
                if (evmeNia.Common.ValidateSoapTickleHeader(ref Credentials))
                {
                    objCommon.SaveAuditInfo(Credentials.UserID, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
                    if (SearchParamObj.Lang == "0")
                        strLang = "AR";
                    else
                        strLang = "EN";

                    strFolderPath = ConfigurationManager.AppSettings["PIC_URL"];
                    strConnString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                    iEngine = System.Int32.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);

                    Single sVersionID = 0;
                    string strVersionID = SearchParamObj.VersionID;

                    if (strVersionID != "" && strVersionID != null)
                    {
                        sVersionID = float.Parse(strVersionID);
                    }

                    // Uses the same version rule as the category list: a value below 2, including
                    // a missing one, selects POL_OLD. Otherwise a special-people value of 1
                    // selects LOGIN.
                    if (sVersionID < 2)
                        strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MAIN_ADS_POL_OLD");
                    else
                    {
                        if (iCatSpecialPpl == 1)
                            strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MAIN_ADS_LOGIN");
                        else
                            strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MAIN_ADS");                    
                    }
                        strSQL = strSQL.Replace("%%CAT%%", EscapeSqlValue(strCategory));

                    strSQL = strSQL.Replace("%1%", EscapeSqlValue(strAppID));
                    strSQL = strSQL.Replace("%%WITHNO%%", " with(nolock)");

                    Recordset = new DBReader(iEngine, strConnString, false, strSQL, dQueryCacheDuration);
                    string strFieldName = "";
                    string strFieldValue = "";
                    strXML.Append("<ADS>");
                    while (Recordset.Read())
                    {
                        int iTotalFields = Recordset.FieldCount;
                        
                        strFieldName = "";
                        strFieldValue = "";

                        strXML.Append("<AD>");

                        for (int iCounter = 0; iCounter < iTotalFields; iCounter++)
                        {

                            strFieldName = Recordset.GetName(iCounter);
                            strFieldValue = objCommon.EncodeFormFieldData(Recordset.GetValue(iCounter).ToString());

                            strXML.Append("<" + strFieldName + ">" + strFieldValue + "</" + strFieldName + ">");
                        }
                        strXML.Append("</AD>");

                        bSuccess = true;
                    }
                    Recordset.Close();

                    strXML.Append("</ADS>");
                    strResult = strXML.ToString();

                    string strRequestAppID = SearchParamObj.AppID;
                    bool bShowVersion = false;

                    bShowVersion = true;

                    // For the second query, the special-people flag chooses between the SPECIAL
                    // and plain category-name templates.
                    if (iCatSpecialPpl == 1)
                        strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MAIN_CAT_SPECIAL");
                    else
                        strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MAIN_CAT");

                        strSQL = strSQL.Replace("%%CAT%%", EscapeSqlValue(strCategory)); 
                    
                    strSQL = strSQL.Replace("%1%", EscapeSqlValue(strRequestAppID));
                    strSQL = strSQL.Replace("%%WITHNO%%", " with(nolock)");

                    Recordset = new DBReader(iEngine, strConnString, false, strSQL, dQueryCacheDuration);
                    // Names are joined with ", ", so rows Art and News give "Art, News". strMinCat
                    // keeps the second column of the last row read.
                    while (Recordset.Read())
                    {
                        strFieldName = objCommon.EncodeFormFieldData(Recordset.GetString(0));
                        strMinCat = Recordset.GetString(1);

                        if (strCatNames == "" || strCatNames == null)
                            strCatNames = strFieldName;
                        else
                            strCatNames = strCatNames + ", " + strFieldName;

                        bSuccess = true;
                    }

                    if (bShowVersion == false)
                    {
                        if (SearchParamObj.AppID == "001")
                            strMinCat = "1";
                        else if (SearchParamObj.AppID == "009")
                            strMinCat = "13";
                    }

                    // VERSION carries POL_VERSION only for AppID "001", and "0" for every other
                    // app.
                    if (SearchParamObj.AppID == "001")
                        strVersion = strPOLVersion;


                    Recordset.Close();

                    // For the third query, %%COUNTRY3%% becomes a country filter clause for AppID
                    // "001" and is removed for every other AppID.
                    strSQL = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_RANDOM_QUOTE");

                    strSQL = strSQL.Replace("%1%", EscapeSqlValue(strRequestAppID));
                    strSQL = strSQL.Replace("%%WITHNO%%", " with(nolock)");
                    if (strRequestAppID == "009")
                        strSQL = strSQL.Replace("%%COUNTRY3%%", "");
                    else if (strRequestAppID == "001")
                        strSQL = strSQL.Replace("%%COUNTRY3%%", " AND FM.COUNTRY_ID = 321");
                    else
                        strSQL = strSQL.Replace("%%COUNTRY3%%", "");
                    
                    Recordset = new DBReader(iEngine, strConnString, false, strSQL, dQueryCacheDuration);
                    // Only the first row is read. With no row, the quote fields stay empty
                    // strings.
                    if (Recordset.Read())
                    {
                        strQuoteAuthor = Recordset.GetString(0);
                        strQuoteID = Recordset.GetString(1);
                        strQuoteText = Recordset.GetString(2);
                        // This overwrites the class member strLang, so Q_LANG reports the quote
                        // row's language rather than the language requested.
                        strLang = Recordset.GetString(3);
                        strQuoteUserID = Recordset.GetString(4);
                    }
                    Recordset.Close();

                    // Author and text are encoded, while the quote ID and user ID are inserted as
                    // read.
                    strQuoteAuthor = this.objCommon.EncodeFormFieldData(strQuoteAuthor);
                    strQuoteText = this.objCommon.EncodeFormFieldData(strQuoteText);

                    strAuditMessage = "GetAdsList:Successfully Fetched Ads Data Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + "-- IPAD WS";
                    iFormID = (int)evmeNia.DocType.evmeNia;
                    iMessageCode = (int)evmeNia.AuditTrailLog.moreinfo;
                    objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
                }
                else
                {
                    strQueryError = "Profile does not exists";
                    strAuditMessage = "GetAdsList:" + strQueryError + " and SQL=" + strSQL + " and Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";
                    iFormID = (int)evmeNia.DocType.evmeNia;
                    iMessageCode = (int)evmeNia.AuditTrailLog.error;
                    objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
                }
            }
            catch (Exception ex)
            {
                strQueryError = ex.Message;
                strAuditMessage = strQueryError;
                iFormID = (int)evmeNia.DocType.evmeNia;
                iMessageCode = (int)evmeNia.AuditTrailLog.error;
                objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, iFormID, iMessageCode, strAuditMessage, "");
                System.Web.HttpContext.Current.Trace.Write("ads error=", strQueryError);
            }
            finally
            {
                Recordset = null;
            }
            // These elements are built after the try block, so the response carries them even
            // after a failure, empty or partly filled.
            strCatNames = "<CAT>" + strCatNames + "</CAT><MIN_CAT>" + strMinCat + "</MIN_CAT><VERSION>" + strVersion + "</VERSION>";

            string strQuote = "";

            strQuote = "<Q_TEXT>" + strQuoteText + "</Q_TEXT><Q_AUTHOR>" + strQuoteAuthor + "</Q_AUTHOR><Q_ID>" + strQuoteID + "</Q_ID><Q_LANG>" + strLang + "</Q_LANG><QU_ID>" + strQuoteUserID + "</QU_ID>";

            string strRequestResult = evmeNia.Common.GetResponseResult(bSuccess.ToString(), strQueryError);
            strRet = strRet.Replace("%RequestResult%", strRequestResult);
            strRet = strRet.Replace("%Result%", strResult);
            // Matching the leading space as well removes the separator, so CAT follows
            // RequestResult with no space between them.
            strRet = strRet.Replace(" %CAT%", strCatNames);
            strRet = strRet.Replace("%QUOTES%", strQuote);
            System.Web.HttpContext.Current.Trace.Write("ads=", strRet);
            // The quote ID and user ID are not encoded, and parsing happens outside the try block,
            // so markup characters in them would raise to the caller.
            myXD.LoadXml(strRet);
            return myXD;
        }

        // Whether the user (upper-cased user name) is an administrator account.
        private bool fnCheckIsAdmin(string szUserName)
        {
            // The user name is passed as a parameter, not spliced into the template, and null
            // becomes an empty string. A cache duration of 0 is passed, and the user counts as
            // admin when the query returns more than zero records.
            System.Collections.Generic.Dictionary<string, object> dicParams = new System.Collections.Generic.Dictionary<string, object>();
            dicParams.Add("@USER_NAME", szUserName ?? "");
            DBReader objReader = new DBReader(System.Int32.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]), ConfigurationManager.AppSettings["FTUsersConnectionString"], false, evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_IS_ADMIN"), 0, dicParams);
            bool bAdmin = objReader.RecordsCount > 0;
            objReader.Close();
            return bAdmin;
        }

        /// <summary>
        /// Doubles single quotes so a value can be placed inside a quoted SQL literal
        /// </summary>
        private static string EscapeSqlValue(string strValue)
        {
            // A null value is returned unchanged, and the callers' Replace then deletes the
            // placeholder.
            if (strValue == null)
                return null;
            return strValue.Replace("'", "''");
        }
    }
}
