/*
 * Serves web-service calls that build profile text, social-feed node lists and SMS phone checks
 * for one person or node ID. Each method loads SQL text by key from the queries file, fills its
 * placeholder tokens by string replacement and runs it through DBReader for reads or DBAccess for
 * transactional writes. GetFacebookNews and GetYouTube assign the shared strLang member from the
 * request, and GetPersonCategory reads it to pick the English or Arabic query. GenerateSMS stores
 * a generated code for a phone number and then sends it. ValidateSMS later looks up that phone and
 * code pair, and on a match updates the phone row and the ThisIsMe record in one transaction.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using evmeNia.Classes;

using OA.DB;

using System.Data.SqlClient;

using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Data;



namespace midaLor
{
    public partial class Main : System.Web.Services.WebService
    {
        /// <summary>
        /// Builds an HTML fragment from the rows that SELECT_MORTALITY_DETAILS returns for szMID,
        /// one block per row with the name parts on one line and an optional date range on the
        /// next. Column 0 is printed in bold only when it differs from the previous row's id, so
        /// rows sharing an id must arrive next to each other to appear under one heading. For ids
        /// A, A, B the output shows A in bold, then a block with no heading, then B in bold.
        /// </summary>
        public string GetMortalityDesc(string szMID)
        {
            // previd carries the last printed id across loop iterations; because it starts empty,
            // the first row gets a bold heading unless its own id is empty.
            String previd = "";
            String allDesc = "";
            String id = "";
            String prefix = "";
            String title = "";
            String firstName = "";
            String day = "";
            String month = "";
            String year = "";
            String datetype = "";
            String endday = "";
            String endmonth = "";
            String fromdate = "";
            String enddate = "";

            // The SQL text is taken from the queries file by key, szMID is spliced in by plain
            // text replacement of %MID%, and %%WITHNO%% becomes a nolock table hint.
            string strSel = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MORTALITY_DETAILS");
            strSel = strSel.Replace("%MID%", szMID);
            strSel = strSel.Replace("%%WITHNO%%", " with(nolock)");
            string FTUsersConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            // int.Parse throws when FTUsersDBEngine is missing or not numeric, so a configuration
            // gap fails the call before any HTML is produced.
            int FTUsersDBEngine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);

            // The P and table wrapper is opened once here and closed once after the loop, so a
            // query with no rows still returns the wrapper with nothing inside it.
            allDesc = "<P style='font-Family:helvetica neue;font-size:11'><table cellspacing=0 cellpadding=0 width=100% height=100% style='font-Family:helvetica neue;font-size:11'>";
            DBReader DBReaderObj = new DBReader(FTUsersDBEngine, FTUsersConnectionString, false, strSel, 0, null);

            while (DBReaderObj.Read())
            {
                // Both dates are reset for every row; without this, a row with no day would repeat
                // the previous row's From text.
                fromdate = "";
                enddate = "";
                // Columns are read by position, so the select list must keep id, prefix, title,
                // first name, day, month, date type, end day, end month and year at indexes 0
                // through 9.
                id = DBReaderObj.GetString(0);
                prefix = DBReaderObj.GetString(1);
                title = DBReaderObj.GetString(2);
                firstName = DBReaderObj.GetString(3);
                day = DBReaderObj.GetString(4);
                month = DBReaderObj.GetString(5);
                datetype = DBReaderObj.GetString(6);
                endday = DBReaderObj.GetString(7);
                endmonth = DBReaderObj.GetString(8);
                year = DBReaderObj.GetString(9);
                if (id != previd)
                {
                    allDesc = allDesc + "<tr><td style='font-Family:helvetica neue;font-size:11'><B>" + id + "</B></BR>";
                    previd = id;
                }
                else
                {
                    allDesc = allDesc + "<tr><td style='font-Family:helvetica neue;font-size:11'>";
                }
                // Each name part is written only when it is non-empty, and prefix and title carry
                // a trailing ", ". With prefix P, no title and first name F, the line reads "P,
                // F".
                if (prefix != "" && prefix != null)
                {
                    allDesc = allDesc + prefix + ", ";
                }
                if (title != "" && title != null)
                {
                    allDesc = allDesc + title + ", ";
                }
                if (firstName != "" && firstName != null)
                {
                    allDesc = allDesc + firstName;
                }
                allDesc = allDesc + "</BR>";

                // A day that is null, empty or "0" means there is no start date; otherwise year,
                // month and day go to objCommon.fullDate to be formatted.
                if (day != null && day != "" && day != "0")
                {
                    fromdate = objCommon.fullDate(year, month, day);
                }

                // The end date takes its month and day from the end columns but reuses the same
                // year column as the start date.
                if (endday != null && endday != "" && endday != "0")
                {
                    enddate = objCommon.fullDate(year, endmonth, endday);
                }

                // With day 5 and endday 0, the line is "From " plus the formatted start. When
                // endday is also set, " To " and the end date follow on the same line. When there
                // is an end but no start, the line begins with " To ".
                if (fromdate != "" && fromdate != "0" && fromdate != null)
                {
                    allDesc = allDesc + "From " + fromdate;
                }

                if (enddate != "" && enddate != "0" && enddate != null)
                {
                    allDesc = allDesc + " To " + enddate;
                }

                allDesc = allDesc + "</BR>";
            }
            DBReaderObj.Dispose();
            DBReaderObj.Close();

            // The cell, row, table and paragraph are closed here after the last row.
            allDesc = allDesc + "</td></tr></table></P>";

            return allDesc;
        }
        /// <summary>
        /// Returns column 0 of the last row that the timeline category query yields for szMID
        /// (token %%M%%), or an empty string when no row comes back.
        /// </summary>
        public string GetPersonCategoryTimeline(string szMID)
        {
            string query = "";
            string FTUsersConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            int FTUsersDBEngine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            DBReader DBReaderObj = null;
            // LISTING_CACHE is parsed as an int and widened to double for the DBReader argument; a
            // missing or non-numeric value throws here before any query runs.
            double cachetime = int.Parse(ConfigurationManager.AppSettings["LISTING_CACHE"]);
            if (strLang.ToUpper() == "EN")
                query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_PEOPLE_CAT_TIMELINE_EN");
            else
                query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_PEOPLE_CAT_TIMELINE_EN");

            query = query.Replace("%%M%%", szMID);

            query = query.Replace("%%WITHNO%%", " with(nolock)");

            DBReaderObj = new DBReader(FTUsersDBEngine, FTUsersConnectionString, false, query, cachetime);

            string desc = "";
            string strDesc = "";

            // Each row overwrites strDesc, so only the value from the final row is returned.
            while (DBReaderObj.Read())
            {
                strDesc = DBReaderObj.GetString(0);
            }

            DBReaderObj.Close();
            DBReaderObj.Dispose();

            return strDesc;
        }
        /// <summary>
        /// Joins column 3 of every category row for szMID into one comma-separated string and skips
        /// values it has already seen. The English or Arabic query is chosen by strLang, the member
        /// that GetFacebookNews and GetYouTube assign from SearchParamObj.Lang. The result is empty
        /// when the query yields no rows.
        /// </summary>
        public string GetPersonCategory(string szMID)
        {
            string query = "";
            string FTUsersConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            int FTUsersDBEngine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            DBReader DBReaderObj = null;
            double cachetime = int.Parse(ConfigurationManager.AppSettings["LISTING_CACHE"]);
            if (strLang.ToUpper() == "EN")
                query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_PEOPLE_CAT_EN");
            else
                query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_PEOPLE_CAT_AR");

            query = query.Replace("%%M%%", szMID);

            query = query.Replace("%%WITHNO%%", " with(nolock)");

            DBReaderObj = new DBReader(FTUsersDBEngine, FTUsersConnectionString, false, query, cachetime);

            string desc = "";
            string strDesc = "";
            string id = "";

            while (DBReaderObj.Read())
            {
                strDesc = DBReaderObj.GetString(3);
                id = DBReaderObj.GetString(0);
                // The first value starts the list as is; each later one is appended after ", ".
                if (desc == "")
                    desc = strDesc;
                else
                {
                    // The repeat check is a substring search over the joined text. A second "Art"
                    // is skipped, and "Poet" is also skipped once "Poetry" is already in the list.
                    if (desc.IndexOf(strDesc) == -1)
                        desc = desc + ", " + strDesc;
                }

            }

            DBReaderObj.Close();
            DBReaderObj.Dispose();

            return desc;

        }

        /// <summary>
        /// Returns an XML node list for a graph view. A root node for the requested ID is read from
        /// the FTUsers database, then one node is added for each SELECT_FACEBOOK row read through
        /// the SM_CONNECTIONSTRING connection, and each of those nodes points back to the root.
        /// Exceptions inside the try are caught and the document built so far is returned, so a
        /// failure in the second query still yields the root node alone, with no error marker.
        /// </summary>
        [WebMethod(Description = "Returns the Lists of Facebook Status", EnableSession = true)]
        public string GetFacebookNews(SearchParam SearchParamObj)
        {
            XmlDocument xmlDoc = new XmlDocument();
            DBReader DBReaderObj = null;
            StringBuilder responseXml = new StringBuilder();
            evmeNia.Common objCommon = new evmeNia.Common();
            String Query = "";
            String catquery = "";
            String inner1query = "";
            string strResponse = "<DocumentElement>%RequestResult%</DocumentElement>";
            int nFormID = (int)evmeNia.DocType.evmeNia;
            int nActionID = (int)evmeNia.AuditTrailLog.select;
            int iProvider = 0;
            // This parse, like the encoding and config lookup below, runs before the try, so bad
            // configuration here propagates to the caller instead of returning a partial document.
            double cachetime = int.Parse(ConfigurationManager.AppSettings["LISTING_CACHE"]);

            string auditNote = "";

            string nodeId = "";
            auditNote = SearchParamObj.ID;
            nodeId = SearchParamObj.ID;
            auditNote = "GetFacebookNews:Facebook News " + auditNote + " Data Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";

            // Encoding uses the instance objCommon, not the local one declared above. Both queries
            // receive the encoded ID, while the raw ID goes into the XML attributes and elements.
            string queryId = this.objCommon.EncodeFormFieldData(nodeId);

            string tickleconnectionstring = objCommon.GetWebConfigValue("SM_CONNECTIONSTRING", "0");

            // The declaration set here does not appear in the returned text, because
            // XDocument.ToString omits it.
            XDocument doc = new XDocument(
                    new XDeclaration("1.0", "utf-8", "Yes"),
                    new XElement("DocumentElement"));
            try
            {

                // Lang "0" selects Arabic and any other value, null included, selects English;
                // this assigns the shared strLang member that GetPersonCategory reads.
                if (SearchParamObj.Lang == "0")
                    strLang = "AR";
                else
                    strLang = "EN";

                string FTUsersConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                iProvider = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);

                string category_id = "";
                string category_name = "";
                string parent_category_id = "";
                string category_file_name = "";
                string childs = "";
                string ismultipleparent = "";

                if (strLang == "EN")
                    Query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_CURRENT_NODE_INFO");
                else
                    Query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_TIMELINE_AR");



                // The root query uses the %1% token, while the child query below uses %%1%%; each
                // replacement must match its own query text.
                Query = Query.Replace("%1%", queryId);
                Query = Query.Replace("%%WITHNO%%", " with(nolock)");

                DBReaderObj = new DBReader(iProvider, FTUsersConnectionString, false, Query, cachetime);

                // Only the first row is used. When there is no row the document has no root node,
                // yet every child node still points to nodeId.
                if (DBReaderObj.Read())
                {
                    category_id = DBReaderObj.GetString(0);
                    category_name = DBReaderObj.GetString(1);
                    parent_category_id = DBReaderObj.GetString(2);
                    category_file_name = DBReaderObj.GetString(3);
                    ismultipleparent = DBReaderObj.GetString(4);
                    doc.Element("DocumentElement")
                     .Add(new XElement("data",
                         new XAttribute("id", nodeId),
                         new XAttribute("NodeBgColor", "Red"),
                         new XAttribute("NodeForeColor", "White"),
                         new XAttribute("NodeFontFamily", "Verdana"),
                         new XAttribute("NodeFontSize", "12"),
                         new XAttribute("NodeTextAlign", "center"),
                         new XElement("ID", nodeId),
                         new XElement("NAME", category_name),
                         new XElement("DEFINITION", "5550100000"),
                         new XElement("PICTURE", category_file_name),
                         new XElement("RELATIONSHIP", new XElement("RELATION", ""))
                     ));
                }
                // The first reader is closed before the variable is reused; the finally block only
                // closes the reader the variable holds at that point.
                DBReaderObj.Close();


                Query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_FACEBOOK");

                Query = Query.Replace("%%1%%", queryId);

                Query = Query.Replace("%%WITHNO%%", " with(nolock)");

                // The engine type comes from FTUsersDBEngine but is paired with the SM connection
                // string, so both databases must use the same engine.
                DBReaderObj = new DBReader(iProvider, tickleconnectionstring, false, Query, cachetime);

                while (DBReaderObj.Read())
                {
                    category_id = DBReaderObj.GetString(0);
                    category_name = DBReaderObj.GetString(1);
                    category_file_name = DBReaderObj.GetString(2);
                    parent_category_id = DBReaderObj.GetString(3);

                    string strColor = "Aqua";

                    // nodeId becomes both the text and the id attribute of each child's RELATION.
                    // For root 42 and row 7 this gives a data element with id 7 whose RELATIONSHIP
                    // holds a RELATION element with id 42 and text 42.
                    var relation = new XAttribute("id", nodeId);

                    // then create element
                    var focuselement = new XElement("RELATION", nodeId);
                    focuselement.Add(relation);

                    // add relation to root
                    doc.Element("DocumentElement")
                        .Add(new XElement("data",
                            new XAttribute("id", category_id),
                            new XAttribute("NodeBgColor", strColor ?? ""),
                            new XAttribute("NodeForeColor", "Black"),
                            new XAttribute("NodeFontFamily", "Verdana"),
                            new XAttribute("NodeFontSize", "15"),
                            new XAttribute("NodeTextAlign", "center"),
                            new XElement("ID", category_id),
                            new XElement("NAME", category_name),
                            new XElement("DEFINITION", "5550100000"),
                            new XElement("PICTURE", category_file_name),
                            new XElement("RELATIONSHIP", focuselement)
                        ));

                }

                string strfinalResponse = "";

                if (responseXml != null)
                {
                    strfinalResponse = responseXml.ToString();
                }

                strResponse = strResponse.Replace("%RequestResult%", strfinalResponse);

                auditNote = "GetFacebookNews:Successfully Fetched Facbook Data Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + "-- IPAD WS";
                nFormID = (int)evmeNia.DocType.evmeNia;
                nActionID = (int)evmeNia.AuditTrailLog.moreinfo;
            }
            catch (Exception ex)
            {
                // The exception is swallowed here; only its message is kept in auditNote, and the
                // method still returns the partial document.
                string strErr = "";
                strErr = ex.Message;
                auditNote = strErr;
                nFormID = (int)evmeNia.DocType.evmeNia;
                nActionID = (int)evmeNia.AuditTrailLog.error;
            }
            finally
            {
                // The finally block closes whichever reader is current, on success or on error,
                // and clears the reference.
                if (DBReaderObj != null)
                    DBReaderObj.Close();
                DBReaderObj = null;
            }


            // The returned string is the element tree only, with no XML declaration.
            return doc.ToString();
        }

        /// <summary>
        /// Follows the same flow as GetFacebookNews: a root node from the FTUsers database, then
        /// one linked child node for each row of SELECT_YOUTUBE read through the SM connection.
        /// Errors after the try begins leave the document as built so far.
        /// </summary>
        [WebMethod(Description = "Returns the Lists of YouTube", EnableSession = true)]
        public string GetYouTube(SearchParam SearchParamObj)
        {
            XmlDocument xmlDoc = new XmlDocument();
            DBReader DBReaderObj = null;
            StringBuilder responseXml = new StringBuilder();
            evmeNia.Common objCommon = new evmeNia.Common();
            String Query = "";
            String catquery = "";
            String inner1query = "";
            string strResponse = "<DocumentElement>%RequestResult%</DocumentElement>";
            int nFormID = (int)evmeNia.DocType.evmeNia;
            int nActionID = (int)evmeNia.AuditTrailLog.select;
            int iProvider = 0;
            // This parse runs outside the try, so a bad LISTING_CACHE value throws to the caller.
            double cachetime = int.Parse(ConfigurationManager.AppSettings["LISTING_CACHE"]);

            string auditNote = "";

            string nodeId = "";
            auditNote = SearchParamObj.ID;
            nodeId = SearchParamObj.ID;
            auditNote = "GetYouTube:You Tube Links " + auditNote + " Data Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";

            string queryId = this.objCommon.EncodeFormFieldData(nodeId);

            string tickleconnectionstring = objCommon.GetWebConfigValue("SM_CONNECTIONSTRING", "0");

            XDocument doc = new XDocument(
                    new XDeclaration("1.0", "utf-8", "Yes"),
                    new XElement("DocumentElement"));
            try
            {

                // Assigns the shared strLang member in the same way, "0" giving Arabic and
                // anything else English.
                if (SearchParamObj.Lang == "0")
                    strLang = "AR";
                else
                    strLang = "EN";

                string FTUsersConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                iProvider = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);

                string category_id = "";
                string category_name = "";
                string parent_category_id = "";
                string category_file_name = "";
                string childs = "";
                string ismultipleparent = "";

                if (strLang == "EN")
                    Query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_CURRENT_NODE_INFO");
                else
                    Query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_TIMELINE_AR");



                Query = Query.Replace("%1%", queryId);
                Query = Query.Replace("%%WITHNO%%", " with(nolock)");

                DBReaderObj = new DBReader(iProvider, FTUsersConnectionString, false, Query, cachetime);

                // Only the first row of the root query is turned into the red root node.
                if (DBReaderObj.Read())
                {
                    category_id = DBReaderObj.GetString(0);
                    category_name = DBReaderObj.GetString(1);
                    parent_category_id = DBReaderObj.GetString(2);
                    category_file_name = DBReaderObj.GetString(3);
                    ismultipleparent = DBReaderObj.GetString(4);
                    doc.Element("DocumentElement")
                     .Add(new XElement("data",
                         new XAttribute("id", nodeId),
                         new XAttribute("NodeBgColor", "Red"),
                         new XAttribute("NodeForeColor", "White"),
                         new XAttribute("NodeFontFamily", "Verdana"),
                         new XAttribute("NodeFontSize", "12"),
                         new XAttribute("NodeTextAlign", "center"),
                         new XElement("ID", nodeId),
                         new XElement("NAME", category_name),
                         new XElement("DEFINITION", "5550100000"),
                         new XElement("PICTURE", category_file_name),
                         new XElement("RELATIONSHIP", new XElement("RELATION", ""))
                     ));
                }
                DBReaderObj.Close();


                Query = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_YOUTUBE");

                Query = Query.Replace("%%1%%", queryId);

                Query = Query.Replace("%%WITHNO%%", " with(nolock)");

                // The child rows come from the SM connection string with the FTUsers engine type.
                DBReaderObj = new DBReader(iProvider, tickleconnectionstring, false, Query, cachetime);

                while (DBReaderObj.Read())
                {
                    category_id = DBReaderObj.GetString(0);
                    category_name = DBReaderObj.GetString(1);
                    category_file_name = DBReaderObj.GetString(2);
                    parent_category_id = DBReaderObj.GetString(3);

                    string strColor = "Aqua";

                    // Each YouTube row is linked to the root by nodeId in the RELATION text and id
                    // attribute.
                    var relation = new XAttribute("id", nodeId);

                    // then create element
                    var focuselement = new XElement("RELATION", nodeId);
                    focuselement.Add(relation);

                    // add relation to root
                    doc.Element("DocumentElement")
                        .Add(new XElement("data",
                            new XAttribute("id", category_id),
                            new XAttribute("NodeBgColor", strColor ?? ""),
                            new XAttribute("NodeForeColor", "Black"),
                            new XAttribute("NodeFontFamily", "Verdana"),
                            new XAttribute("NodeFontSize", "15"),
                            new XAttribute("NodeTextAlign", "center"),
                            new XElement("ID", category_id),
                            new XElement("NAME", category_name),
                            new XElement("DEFINITION", "5550100000"),
                            new XElement("PICTURE", category_file_name),
                            new XElement("RELATIONSHIP", focuselement)
                        ));

                }

                string strfinalResponse = "";

                if (responseXml != null)
                {
                    strfinalResponse = responseXml.ToString();
                }

                strResponse = strResponse.Replace("%RequestResult%", strfinalResponse);

                auditNote = "GetYouTube:Successfully Fetched You Tube Data Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + "-- IPAD WS";
                nFormID = (int)evmeNia.DocType.evmeNia;
                nActionID = (int)evmeNia.AuditTrailLog.moreinfo;
            }
            catch (Exception ex)
            {
                string strErr = "";
                strErr = ex.Message;
                auditNote = strErr;
                nFormID = (int)evmeNia.DocType.evmeNia;
                nActionID = (int)evmeNia.AuditTrailLog.error;
            }
            finally
            {
                if (DBReaderObj != null)
                    DBReaderObj.Close();
                DBReaderObj = null;
            }


            // Returns the element tree, without a declaration, whether or not an exception was
            // caught.
            return doc.ToString();
        }


        /// <summary>
        /// Issues a phone verification code. After the SOAP credentials check out, it generates a
        /// code from the encoded phone number and the client address, inserts it inside a
        /// transaction, commits, and then sends it by SMS. The reply is a ServiceResponse document
        /// holding &lt;VAL&gt;&lt;/VAL&gt; on success plus the GetResponseResult output built from
        /// the True or False flag and any error text. When the header check fails, nothing is
        /// audited, stored or sent, and the flag stays False.
        /// </summary>
        [WebMethod(Description = "Send SMS To User", EnableSession = true)]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public System.Xml.XmlDocument GenerateSMS(SearchParam SearchParamObj)
        {
            // %Result% receives the success marker and %RequestResult% the status block; on
            // failure %Result% is replaced with an empty string.
            var strResponse = "<ServiceResponse>%Result% %RequestResult%</ServiceResponse>";
            var objresultinit = "";
            evmeNia.Common objCommonAudit = new evmeNia.Common();
            string ErrStr = "";
            string ResponseResult = "";
            int nFormID = (int)evmeNia.DocType.evmeNia;
            int nActionID = (int)evmeNia.AuditTrailLog.select;
            bool bSendSms = false;
            string auditNote = "InsertFeedbacks:Attempting to add feedbacks on profiles Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";


            string strQuery = "";

            string FTUsersConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            int FTUsersDBEngine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            XmlDocument xmlDoc = new XmlDocument();
            var sessionuser = "";
            var validationCode = "";
            var sHostNameAddress = "";

            sHostNameAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();

            // Credentials is passed by ref to the header check, and all audit, database and SMS
            // work runs only when the check returns true.
            if (evmeNia.Common.ValidateSoapTickleHeader(ref Credentials))
            {
                objCommonAudit.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nFormID, nActionID, auditNote, "");
                // The user name is read from the cache under a key derived from the credentials;
                // it is later bound to the @USER_NAME parameter.
                sessionuser = evmeNia.Common.GetCachedData(evmeNia.Common.GetCacheKey(Credentials, evmeNia.Common.CacheTypes.UserName));

                sHostNameAddress = Context.Request.UserHostAddress.ToString();

                DBAccess vDbAccess = new DBAccess(FTUsersDBEngine, FTUsersConnectionString);
                // The transaction is opened before the try so the catch can roll it back; the
                // finally block disposes the access object on both paths.
                vDbAccess.BeignTransaction();

                // The phone is encoded once here, and this same value is used to generate the
                // code, fill the insert and send the message.
                SearchParamObj.MobilePhone = objCommon.EncodeFormFieldData(SearchParamObj.MobilePhone);

                try
                {
                    validationCode = GenerateRandomCode(SearchParamObj.MobilePhone, sHostNameAddress);

                    strQuery = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "INSERT_SMS_VAL");
                    strQuery = strQuery.Replace("%1%", SearchParamObj.MobilePhone);
                    strQuery = strQuery.Replace("%2%", validationCode);
                    // The timestamp is server local time in a fixed month-first format, so the
                    // text placed in the query does not depend on the server culture.
                    strQuery = strQuery.Replace("%4%", System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
                    strQuery = strQuery.Replace("%5%", "0");
                    strQuery = strQuery.Replace("%7%", sHostNameAddress);

                    // The user name and ThisIsMe id are bound as parameters rather than spliced
                    // into the text; a null ThisisMeAutoID is sent as an empty string.
                    vDbAccess.ExecCommand(strQuery, new System.Collections.Generic.Dictionary<string, object> { { "@USER_NAME", sessionuser }, { "@THISISME_AUTO_ID", SearchParamObj.ThisisMeAutoID ?? "" } });

                    // The commit comes before the send, so the code row is committed by the time
                    // fnSendSMSMobile runs; an exception from sending still reaches the catch and
                    // leaves bSendSms false.
                    vDbAccess.CommitTranaction();

                    SendSMS objSMSObj = new SendSMS();
                    string SMSPath = objCommon.GetWebConfigValue("SMSPath", "0");
                    objSMSObj.fnSendSMSMobile(SearchParamObj.MobilePhone, validationCode, sessionuser, SearchParamObj.AppID);

                    // <VAL></VAL> and bSendSms = true are set only after the send returns without
                    // throwing.
                    objresultinit = "<VAL></VAL>";
                    bSendSms = true;
                }
                catch (Exception ex)
                {
                    ErrStr = ex.Message;
                    auditNote = ErrStr;
                    nFormID = (int)evmeNia.DocType.evmeNia;
                    nActionID = (int)evmeNia.AuditTrailLog.error;

                    // The error message is audited under the error action using the same
                    // credential fields as the attempt audit above.
                    objCommonAudit.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nFormID, nActionID, auditNote, "");

                    System.Web.HttpContext.Current.Trace.Warn("ERROR SENDING SMS", ex.ToString());
                    // The rollback has its own try so that a failing rollback cannot escape and
                    // hide the original exception.
                    try
                    {
                        vDbAccess.RollBackTransaction();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred
                        // on the server that would cause the rollback to fail, such as
                        // a closed connection.
                        if (vDbAccess.ConnectionString != null)
                        {
                            Console.WriteLine("An exception of type " + ex2.GetType() +
                              " was encountered while attempting to roll back the transaction.");
                        }
                    }
                    Console.WriteLine("An exception of type " + ex.GetType() +
                     "was encountered while inserting the data.");
                    Console.WriteLine("Neither record was written to database.");
                    bSendSms = false;

                    string strErr = "";
                    strErr = ex.ToString();
                    // The full exception text is cut to the configured MAX_STRING_ERROR length;
                    // with 500, a 1200-character trace keeps its first 500 characters.
                    int MAX_STRING_ERROR = int.Parse(objCommon.GetWebConfigValue("MAX_STRING_ERROR", "0"));
                    if (strErr.Length > MAX_STRING_ERROR)
                        strErr = strErr.Substring(0, MAX_STRING_ERROR);

                    string strerr1 = ex.ToString();
                }
                finally
                {
                    vDbAccess.Dispose();
                }
            }

            // bSendSms.ToString gives "True" or "False", which GetResponseResult receives together
            // with the error message.
            ResponseResult = evmeNia.Common.GetResponseResult(bSendSms.ToString(), ErrStr);

            strResponse = strResponse.Replace("%RequestResult%", ResponseResult);
            strResponse = strResponse.Replace("%Result%", objresultinit);

            // LoadXml runs outside any try and throws if the assembled string is not well-formed
            // XML.
            xmlDoc.LoadXml(strResponse);
            return xmlDoc;
        }

        /// <summary>
        /// Checks a phone and code pair sent by the client. After the SOAP credentials check out,
        /// it counts the matching rows from SELECT_PHONE_VAL. On a match it updates the phone row
        /// and calls FnUpdateThisIsMe within one transaction, committing only when both succeed.
        /// MSG_TYPE reports 1 when no matching row was found and 0 otherwise, including when the
        /// header check fails.
        /// </summary>
        [WebMethod(Description = "Validate Code To User", EnableSession = true)]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public System.Xml.XmlDocument ValidateSMS(SearchParam SearchParamObj)
        {
            // The three tokens receive the MSG_TYPE element, the success marker and the status
            // block, in that order.
            var strResponse = "<ServiceResponse>%TYPE% %Result%   %RequestResult% </ServiceResponse>";
            var objresultinit = "";
            var ResponseResult = "";
            string ErrStr = "";
            evmeNia.Common objCommonAudit = new evmeNia.Common();
            var phonenumber = "";
            var iRecCount = 0;
            string strQuery = "";
            XmlDocument xmlDoc = new XmlDocument();

            string FTUsersConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            int FTUsersDBEngine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);

            var sHostNameAddress = "";

            sHostNameAddress = Context.Request.UserHostAddress.ToString();

            bool bValidSMS = false;

            string auditNote = "";
            int nFormID = (int)evmeNia.DocType.evmeNia;
            int nActionID = (int)evmeNia.AuditTrailLog.select;
            int iRecExist = 0;

            if (evmeNia.Common.ValidateSoapTickleHeader(ref Credentials))
            {
                // Both inputs are encoded before they are spliced in, the same way GenerateSMS
                // encodes the phone, so the lookup compares values in the same form.
                SearchParamObj.InputValidationCode = objCommon.EncodeFormFieldData(SearchParamObj.InputValidationCode);
                SearchParamObj.MobilePhone = objCommon.EncodeFormFieldData(SearchParamObj.MobilePhone);

                strQuery = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_PHONE_VAL");

                strQuery = strQuery.Replace("%%1%%", SearchParamObj.MobilePhone);
                strQuery = strQuery.Replace("%%2%%", SearchParamObj.InputValidationCode);
                strQuery = strQuery.Replace("%%WITHNO%%", " with(nolock)");
                // The %%4%% slot is always filled with the literal "0".
                strQuery = strQuery.Replace("%%4%%", "0");

                // A cache time of 0 is passed, and only RecordsCount is read, since only the
                // number of matches matters here.
                DBReader DBReaderObj = new DBReader(FTUsersDBEngine, FTUsersConnectionString, false, strQuery, 0);

                iRecCount = DBReaderObj.RecordsCount;
                DBReaderObj.Dispose();
                DBReaderObj.Close();

                DBAccess vDbAccess = new DBAccess(FTUsersDBEngine, FTUsersConnectionString);
                // The transaction is opened whether or not a match exists; the no-match branch
                // rolls it back and disposes it right away.
                vDbAccess.BeignTransaction();

                if (iRecCount != 0)
                {
                    try
                    {
                        strQuery = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_PHONE_VAL");

                        // The update is keyed on the phone number only, not on the code.
                        strQuery = strQuery.Replace("%%1%%", SearchParamObj.MobilePhone);

                        vDbAccess.ExecCommand(strQuery);

                        bool bReturnResSave = false;

                        FamilyTree objSaveFamilyTree = new FamilyTree();

                        //Thisis Me
                        bReturnResSave = objSaveFamilyTree.FnUpdateThisIsMe(SearchParamObj.ThisisMeAutoID, Credentials.Field1, SearchParamObj.AppID, vDbAccess);

                        // FnUpdateThisIsMe receives vDbAccess, so its writes share this
                        // transaction. A false result throws, which sends both the phone update
                        // and its writes to the rollback in the catch.
                        if (bReturnResSave)
                            vDbAccess.CommitTranaction();
                        else
                            throw new System.ArgumentException("Problem with saving FnUpdateThisIsMe", "FnUpdateThisIsMe");
                        // bValidSMS becomes true only after the commit has run.
                        bValidSMS = true;
                    }
                    catch (Exception ex)
                    {

                        System.Web.HttpContext.Current.Trace.Warn("ERROR Validating SMS", ex.ToString());
                        try
                        {
                            // The error audit runs inside the same try as the rollback, so if the
                            // rollback throws, the audit entry is skipped.
                            vDbAccess.RollBackTransaction();
                            auditNote = ErrStr;
                            nFormID = (int)evmeNia.DocType.evmeNia;
                            nActionID = (int)evmeNia.AuditTrailLog.error;

                            objCommonAudit.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nFormID, nActionID, auditNote, "");
                        }
                        catch (Exception ex2)
                        {
                            // This catch block will handle any errors that may have occurred
                            // on the server that would cause the rollback to fail, such as
                            // a closed connection.
                            if (vDbAccess.ConnectionString != null)
                            {
                                Console.WriteLine("An exception of type " + ex2.GetType() +
                                  " was encountered while attempting to roll back the transaction.");
                            }
                        }
                        Console.WriteLine("An exception of type " + ex.GetType() +
                            "was encountered while inserting the data.");
                        Console.WriteLine("Neither record was written to database.");
                        bValidSMS = false;


                        string strErr = "";
                        strErr = ex.ToString();
                        int MAX_STRING_ERROR = int.Parse(objCommon.GetWebConfigValue("MAX_STRING_ERROR", "0"));
                        if (strErr.Length > MAX_STRING_ERROR)
                            strErr = strErr.Substring(0, MAX_STRING_ERROR);
                        string strerr1 = ex.ToString();

                    }
                    finally
                    {
                        vDbAccess.Dispose();
                    }
                }
                else if (iRecCount == 0)
                {
                    // A value of 1 tells the client that no row matched the phone and code. With a
                    // wrong code, the reply carries <MSG_TYPE>1</MSG_TYPE> and a False result.
                    iRecExist = 1;
                    vDbAccess.RollBackTransaction();
                    vDbAccess.Dispose();
                }

            }

            // bValidSMS gives the True or False result; ErrStr is still empty on every path of
            // this method.
            ResponseResult = evmeNia.Common.GetResponseResult(bValidSMS.ToString(), ErrStr);
            strResponse = strResponse.Replace("%TYPE%", "<MSG_TYPE>" + iRecExist.ToString() + "</MSG_TYPE>");
            strResponse = strResponse.Replace("%RequestResult%", ResponseResult);
            strResponse = strResponse.Replace("%Result%", objresultinit);


            // LoadXml requires the assembled reply to be well-formed and throws otherwise.
            xmlDoc.LoadXml(strResponse);
            return xmlDoc;
        }


    }
}
