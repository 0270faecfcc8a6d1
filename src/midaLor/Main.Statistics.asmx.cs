/*
 * Exposes session-enabled SOAP web methods on the partial Main service. Three of them read
 * statistics, sentiment and link rows from a database and return them as XML documents, and a
 * fourth runs a delete command for a favourite. Each read method first validates the credentials
 * SOAP header. It then loads a named SQL template from strQueriesFilePath, substitutes
 * quote-escaped parameters into its placeholders, reads rows through DBReader and builds a
 * RECORDS/RECORD fragment by string concatenation. The chart-oriented methods also track the
 * minimum and maximum of numeric columns and pass them through fnScale to get axis bounds. Each
 * method fills a ServiceResponse template by replacing %…% tokens, including the request-result
 * block from Common.GetResponseResult, and writes failures to the audit trail.
 */
using evmeNia;
using Newtonsoft.Json;
using OA.DB;
using OA.Security;
using System;
using System.Configuration;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Xml;


namespace midaLor
{
    public partial class Main : System.Web.Services.WebService
    {
        /// <summary>
        /// Picks a SQL template from SearchParamObj.Mode ("1" to "15"), runs it and returns each
        /// row as a RECORD. X comes from column 0 and Y from column 1, plus Z and W from columns 2
        /// and 3 in mode "3". MIN and MAX in the response come from fnScale over the numeric range
        /// of those columns. When the header does not validate, no query runs and the response
        /// carries empty results with MIN and MAX of 0.
        /// </summary>
        [WebMethod(Description = "Returns the Lists of Mortalities", EnableSession = true), System.Web.Services.Protocols.SoapHeader("Credentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.In)]
        public XmlDocument fnGetStatistics(SearchParam SearchParamObj)
        {
            XmlDocument resultXmlDocument = new XmlDocument();
            DBReader drResults = null;
            StringBuilder oSb = new StringBuilder();
            Common oCommon = new Common();
            string szSql = "", szConn = "", szErr = "";
            string szResults = "";
            // These settings are parsed before the try block, so a missing or non-numeric PAGE_NO
            // or MORTALITIES_CACHE throws out of the method instead of producing a failure
            // response.
            int max = int.Parse(ConfigurationManager.AppSettings["PAGE_NO"]);
            int current = max, count = 0;
            // The tokens are replaced only after the query has run: %Results% gets the RECORDS
            // fragment, %MAX% and %MIN% get elements holding the scaled bounds, and
            // %RequestResult% gets the status block.
            string xmlResponse = "<ServiceResponse>  %MAX% %MIN% %Results%  %RequestResult%</ServiceResponse>";
            int wAppLogId = (int)DocType.evmeNia, wActId = (int)AuditTrailLog.select;
            string szRecords = "", szRequestResult = "";
            int searchcount = 0;
            int dbengine = 0;
            bool isRequestSucceeded = false;
            int iCacheTime = int.Parse(ConfigurationManager.AppSettings["MORTALITIES_CACHE"]);
            string szCountType = SearchParamObj.Mode;

            string szActionInfo = "";
            decimal lmin = 0;
            decimal lmax = 0;
            try
            {
                szActionInfo = "fnGetStatistics:Attempting to get Statistics " +
                                      SearchParamObj.ID +
                                      " Lookup Data Version ID=" +
                                      SearchParamObj.VersionID +
                                      " AppID=" + SearchParamObj.AppID +
                                       " Device Number = " + SearchParamObj.DeviceNo +
                                      " -- IPAD WS";

                // ValidateSoapTickleHeader receives Credentials by ref. Only when it returns true
                // are the language set, the query chosen and the rows read.
                if (Common.ValidateSoapTickleHeader(ref Credentials))
                {
                    //Set Language
                    if (SearchParamObj.Lang == "0")
                        strLang = "AR";

                    szConn = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                    dbengine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);

                    // Build the SQL statement according to the requested mode
                    if (szCountType == "1")
                    {
                        // Each mode maps to one named query in the queries file, and the trace
                        // text only records which branch ran. A mode matching no branch leaves
                        // szSql empty for the reader below.
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_FOLLOWING_COUNT");
                        Context.Trace.Write("FOLLOWING SQL");
                    }
                    else if (szCountType == "2")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_FOLLOWER_COUNT");
                        Context.Trace.Write("FOLLOWER SQL");
                    }
                    else if (szCountType == "3")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_TWEET_COUNT");
                        Context.Trace.Write("TWEET SQL");
                    }
                    else if (szCountType == "4")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_FB_STATISTIC_LIKE");
                        Context.Trace.Write("Facebook Like SQL");
                    }
                    else if (szCountType == "5")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_FB_STATISTIC_TALKING");
                        Context.Trace.Write("Facebook Talking SQL");
                    }
                    else if (szCountType == "6")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_SOURCE_TWITTER");
                        Context.Trace.Write("Facebook Talking SQL");
                    }
                    else if (szCountType == "7")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_INS_FL");
                        Context.Trace.Write("Instagram Followers");
                    }
                    else if (szCountType == "8")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_INS_FLG");
                        Context.Trace.Write("Instagram Following");
                    }
                    else if (szCountType == "9")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_INS_MEDIA");
                        Context.Trace.Write("Instagram Photos");
                    }
                    else if (szCountType == "10")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MOST_INF_TW");
                        Context.Trace.Write("Instagram Photos");
                    }
                    else if (szCountType == "11")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_RETWEET_COUNT");
                        Context.Trace.Write("Retweet SQL");
                    }
                    else if (szCountType == "12")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_TWEET_BY_TIME");
                        Context.Trace.Write("Tweet By Time");
                    }
                    else if (szCountType == "13")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_FB_BY_TIME");
                        Context.Trace.Write("Facebook By Time");
                    }
                    else if (szCountType == "14")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_INSTA_BY_TIME");
                        Context.Trace.Write("Instagram By Time");
                    }
                    // Check Follower Count Difference Query
                    else if (szCountType == "15")
                    {
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_FOLLOWER_COUNT_DIFF");
                        Context.Trace.Write("Follower Diff");
                        Context.Trace.Write("Follower Diff Query: " + szSql);
                    }
                    else
                        szSql = "";

                    // dMin and dMax hold the range of the numeric columns read below. They start
                    // at 0, which is what the response reports if no row is read.
                    decimal dValue = 0;
                    decimal dMin = 0;
                    decimal dMax = 0;

                    // %1 takes the quote-escaped AutoId and %LANG the escaped Lang. If AutoId is
                    // null, SqlEscape returns null and string.Replace then removes the token.
                    szSql = szSql.Replace("%1", SqlEscape(SearchParamObj.AutoId));
                    szSql = szSql.Replace("%LANG", SqlEscape(SearchParamObj.Lang));
                    szResults = "";
                    try
                    {
                        string szMin = "";
                        string szMax = "";
                        string szY = "";
                        string szW = "";
                        string szZ = "";

                        // Read the data from the technical library
                        drResults = new DBReader(dbengine, szConn, false, szSql, iCacheTime);
                        searchcount = drResults.RecordsCount;

                        Context.Trace.Write("XML=", szSql);


                        // Now enumerate the record sets and display it in the grid.
                        oSb.Append("<RECORDS>");
                        // Read advances one row at a time. count rises for every row, so only the
                        // first row (count == 0) seeds dMin and dMax and later rows widen them.
                        // For example, Y values 40, 15, 90 give dMin 15 and dMax 90.
                        while (drResults.Read())
                        {
                            szY = drResults.GetString(1);
                            if (szY != "" && szY != null)
                            {
                                // decimal.Parse uses the current culture and throws on non-numeric
                                // text. That throw drops into the catch below and fails the whole
                                // request.
                                dValue = decimal.Parse(szY);
                                if (count == 0)
                                {
                                    dMin = dValue;
                                    dMax = dValue;
                                }
                                else
                                {
                                    if (dValue < dMin)
                                        dMin = dValue;
                                    if (dValue > dMax)
                                        dMax = dValue;
                                }
                            }

                            // In mode "3", columns 2 and 3 join the same range as Y, so a single
                            // axis covers all three series. For example, one row with Y=10, Z=3,
                            // W=25 gives dMin 3 and dMax 25.
                            if (szCountType == "3")
                            {
                                szZ = drResults.GetString(2);
                                szW = drResults.GetString(3);
                                if (szZ != "" && szZ != null)
                                {
                                    dValue = decimal.Parse(szZ);
                                    if (dValue < dMin)
                                        dMin = dValue;
                                    if (dValue > dMax)
                                        dMax = dValue;
                                }
                                if (szW != "" && szW != null)
                                {
                                    dValue = decimal.Parse(szW);
                                    if (dValue < dMin)
                                        dMin = dValue;
                                    if (dValue > dMax)
                                        dMax = dValue;
                                }
                            }

                            count++;

                            oSb.Append("<RECORD>");

                            // Column 0 becomes X. In mode "6" it is form-decoded and stripped of
                            // HTML before it is embedded, and in other modes it goes into the XML
                            // text as read.
                            szResults = drResults.GetString(0);
                            if (szCountType == "6")
                            {
                                szResults = objCommon.DecodeFormFieldData(ref szResults);
                                szResults = objCommon.removeHTML(ref szResults);

                            }

                            oSb.Append("<X>" + szResults + "</X>");
                            szResults = drResults.GetString(1);
                            oSb.Append("<Y>" + szResults + "</Y>");


                            // Empty or null Z and W are sent as "0", so each mode "3" record
                            // carries both elements. Y, by contrast, is written as read even when
                            // empty.
                            if (szCountType == "3")
                            {
                                szResults = drResults.GetString(2);
                                if (szResults == "" || szResults == null)
                                    szResults = "0";
                                oSb.Append("<Z>" + szResults + "</Z>");
                                szResults = drResults.GetString(3);
                                if (szResults == "" || szResults == null)
                                    szResults = "0";
                                oSb.Append("<W>" + szResults + "</W>");

                            }

                            oSb.Append("</RECORD>");
                        }

                        // The range goes back to strings because fnScale parses and trims text to
                        // decide how far to lower the minimum.
                        szMin = dMin.ToString();
                        szMax = dMax.ToString();
                        Context.Trace.Warn("Getscale", szMin + " " + szMax);
                        fnScale(szMin, szMax, out lmin, out lmax);

                        // The axis maximum never drops below 100: a data maximum of 42 is sent as
                        // 100, while 250 stays 250.
                        if (lmax < 100) lmax = 100;

                        // Success is set only after every row has been read and the range scaled,
                        // so an exception at any earlier step leaves the request marked as failed.
                        isRequestSucceeded = true;
                        oSb.Append("</RECORDS>");
                        szRecords = oSb.ToString();
                        if (szCountType == "15")
                            Context.Trace.Warn("Follower DIF Data", szRecords);

                    }

                    catch (Exception Exc)
                    {
                        // Errors in the query block are saved to the audit trail with the error
                        // action. The full exception text becomes szErr, which GetResponseResult
                        // places in the response, and the response is still assembled with empty
                        // records.
                        if (szCountType == "15")
                            Context.Trace.Warn("Follower DIF", Exc.ToString());
                        szErr = Exc.ToString();
                        szActionInfo = szErr;
                        wAppLogId = (int)DocType.evmeNia;
                        wActId = (int)AuditTrailLog.error;
                        oCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, wAppLogId, wActId, szActionInfo, "");
                    }
                }

                // GetResponseResult receives the success flag as the text "True" or "False",
                // together with the error text.
                szRequestResult = Common.GetResponseResult(isRequestSucceeded.ToString(), szErr);
                xmlResponse = xmlResponse.Replace("%Results%", szRecords);
                xmlResponse = xmlResponse.Replace("%MAX%", "<MAX>" + lmax.ToString() + "</MAX>");
                xmlResponse = xmlResponse.Replace("%MIN%", "<MIN>" + lmin.ToString() + "</MIN>");
                xmlResponse = xmlResponse.Replace("%RequestResult%", szRequestResult);
                Context.Trace.Write("FOLLOWING SQL", xmlResponse);
                // LoadXml parses the assembled string, so a column value holding markup characters
                // makes it throw. The outer catch then returns a ServiceResponse holding only a
                // failed request result.
                resultXmlDocument.LoadXml(xmlResponse);
            }
            catch (Exception Exc)
            {
                if (szCountType == "15")
                    Context.Trace.Write("Follower Diff Exp: " + Exc.ToString());
                resultXmlDocument.LoadXml("<ServiceResponse>" + Common.GetResponseResult(false.ToString(), Exc.ToString()) + "</ServiceResponse>");
            }

            return resultXmlDocument;
        }

        //Function to get twitter sentimental data
        [WebMethod(Description = "Returns the Twitter Sentimental Data", EnableSession = true), System.Web.Services.Protocols.SoapHeader("Credentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.In)]
        public XmlDocument GetTwitterSentiments(SearchParam SearchParamObj)
        {
            // Returns sentiment rows for SearchParamObj.ID, using the Twitter query for mode "1"
            // and the Facebook query for mode "2", with each column written as an element named
            // after it. MIN and MAX come from the SUM_ALL column, MINS and MAXS from the SCORE
            // column, and both pairs pass through fnScale.
            XmlDocument resultXmlDocument = new XmlDocument();
            StringBuilder oSb = new StringBuilder();
            Common oCommon = new Common();
            // The template is constant; a copy in szResponseXml is filled at the end.
            const string xmlResponse = "<ServiceResponse>  %MAX% %MIN% %MAXSCORE% %MINSCORE% %Results%  %RequestResult%</ServiceResponse>";
            string szSql = "";
            string szConn = "";
            string szErr = "";
            int dbengine = 0;
            bool bSuccess = false;
            string szResults = "";

            int iCacheTime = 0;
            int wAppLogId = (int)DocType.evmeNia, wActId = (int)AuditTrailLog.select;




            // A missing setting, or one that does not parse, leaves the cache time at 0 because
            // the exception is swallowed.
            if (ConfigurationManager.AppSettings["MORTALITIES_CACHE"] != null)
            {
                try
                {
                    iCacheTime = int.Parse(ConfigurationManager.AppSettings["MORTALITIES_CACHE"]);
                }
                catch (Exception e)
                {
                }
            }
            string szActionInfo = "GetTwitterSentiments:Attempting to get Sentimental Data " +
                                     SearchParamObj.ID +
                                     " Lookup Data Version ID=" +
                                     SearchParamObj.VersionID +
                                     " AppID=" + SearchParamObj.AppID +
                                      " Device Number = " + SearchParamObj.DeviceNo +
                                     " -- IPAD WS";


            decimal iMin = 0;
            decimal iMax = 0;
            decimal scoremin = 0;
            decimal scoremax = 0;
            string szID = SearchParamObj.ID;

            string szMode = SearchParamObj.Mode;




            if (Common.ValidateSoapTickleHeader(ref Credentials))
            {

                if (SearchParamObj.Lang == "0")
                    strLang = "AR";

                //----Build the SQL Statement
                szConn = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                dbengine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);

                // Modes other than "1" and "2" leave szSql empty.
                switch (szMode)
                {
                    case "1":
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "TWITTER_SENTIMENTS_ONE_MONTH");
                        break;

                    case "2":
                        szSql = Common.GetQueryFromXML(strQueriesFilePath, "FACEBOOK_SENTIMENTS_ONE_MONTH");
                        break;
                }

                // lFrom counts the rows read. The first row (lFrom == 1) seeds both the SUM_ALL
                // and SCORE ranges, and later rows only widen them.
                long lFrom = 0;
                decimal imintot = 0;
                decimal imin = 0;
                decimal imax = 0;

                // Scores
                decimal iscore = 0;
                decimal imin_score = 0;
                decimal imax_score = 0;

                // End Scores

                szSql = szSql.Replace("%1%", SqlEscape(szID));
                // %1% gets the escaped ID and %LANG gets the strLang field. That field is set to
                // "AR" above only when Lang is "0" and otherwise keeps whatever value it already
                // held.
                szSql = szSql.Replace("%LANG", strLang);

                try
                {
                    string szMin = "", szMax = "";
                   
                    string szScoreMin = "", szScoreMax = "";

                    DBReader drData = new DBReader(dbengine, szConn, false, szSql, iCacheTime);

                    

                    // Now enumerate the record sets and display it in the grid.
                    oSb.Append("<RECORDS>");
                    while (drData.Read())
                    {
                        int fc = drData.FieldCount;
                        lFrom++;
                        string szField = "";
                        string szValue = "";
                        oSb.Append("<RECORD>");
                        // Every column of the row is emitted, with the column name as the element
                        // name and the value passed through EncodeFormFieldData. DBNull values
                        // become empty text through ToString.
                        for (int i = 0; i < fc; i++)
                        {
                            szField = drData.GetName(i);
                            szValue = drData.GetValue(i).ToString();


                            oSb.Append("<" + szField + ">" + objCommon.EncodeFormFieldData(szValue) + "</" + szField + ">");
                            // Only non-empty SUM_ALL values feed the range. For example, rows with
                            // SUM_ALL 12, 7 and 30 give imin 7 and imax 30.
                            if (szField == "SUM_ALL" && szValue != null && szValue != "")
                            {
                                imintot = decimal.Parse(szValue);
                                if (lFrom == 1)
                                {
                                    imin = imintot;
                                    imax = imintot;
                                }
                                else
                                {
                                    if (imintot < imin)
                                        imin = imintot;

                                    if (imintot > imax)
                                        imax = imintot;
                                }
                            }

                            // SCORE values are tracked the same way in a separate range, which
                            // later becomes MINS and MAXS.
                            if (szField == "SCORE" && szValue != null && szValue != "")
                            {
                                iscore = decimal.Parse(szValue);


                                if (lFrom == 1)
                                {
                                    imin_score = iscore;
                                    imax_score = iscore;
                                }
                                else
                                {
                                    if (iscore < imin_score)
                                        imin_score = iscore;

                                    if (iscore > imax_score)
                                        imax_score = iscore;
                                }
                            }



                        }

                        oSb.Append("</RECORD>");
                    }
                    

                    szMin = imin.ToString();
                    szMax = imax.ToString();
                    // Both ranges go through fnScale, but the floor of 100 applies only to the
                    // SUM_ALL maximum; the score maximum keeps its scaled value.
                    fnScale(szMin, szMax, out iMin, out iMax);

                    szScoreMin = imin_score.ToString();
                    szScoreMax = imax_score.ToString();
                    fnScale(szScoreMin, szScoreMax, out scoremin, out scoremax);
                    if (iMax < 100) iMax = 100;

                    bSuccess = true;
                    oSb.Append("</RECORDS>");
                    szResults = oSb.ToString();
                }

                catch (Exception Exc)
                {
                    // On failure bSuccess stays false and the results stay empty, while the bounds
                    // already computed, or 0, are still written into the response.
                    Context.Trace.Warn("Sentimental Data", Exc.ToString());
                    szErr = Exc.ToString();
                    szActionInfo = szErr;
                    wAppLogId = (int)DocType.evmeNia;
                    wActId = (int)AuditTrailLog.error;
                    oCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, wAppLogId, wActId, szActionInfo, "");
                }

            }


            // This response is built outside any try, so a LoadXml failure propagates to the SOAP
            // caller instead of becoming a failure response.
            XmlDocument Response = new XmlDocument();


            string szRequestResult = Common.GetResponseResult(bSuccess.ToString(), szErr);
            string szResponseXml = xmlResponse;
            szResponseXml = szResponseXml.Replace("%Results%", szResults);
            szResponseXml = szResponseXml.Replace("%MAX%", "<MAX>" + iMax.ToString() + "</MAX>");
            szResponseXml = szResponseXml.Replace("%MIN%", "<MIN>" + iMin.ToString() + "</MIN>");
            szResponseXml = szResponseXml.Replace("%MAXSCORE%", "<MAXS>" + scoremax.ToString() + "</MAXS>");
            szResponseXml = szResponseXml.Replace("%MINSCORE%", "<MINS>" + scoremin.ToString() + "</MINS>");

            szResponseXml = szResponseXml.Replace("%RequestResult%", szRequestResult);
            Response.LoadXml(szResponseXml);


            return Response;
        }


        [WebMethod(Description = "Returns the Links Data", EnableSession = true), System.Web.Services.Protocols.SoapHeader("Credentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.In)]
        public XmlDocument GetLinks(SearchParam SearchParamObj)
        {
            // Returns every column of the SELECT_USER_PROFILE_LINKS rows for SearchParamObj.ID as
            // XML, with no range tracking, behind the same header check.
            XmlDocument resultXmlDocument = new XmlDocument();
            StringBuilder oSb = new StringBuilder();
            Common oCommon = new Common();
            const string xmlResponse = "<ServiceResponse>   %Results%  %RequestResult%</ServiceResponse>";
            string szSql = "";
            string szConn = "";
            string szErr = "";
            int dbengine = 0;
            bool bSuccess = false;
            string szResults = "";

            int iCacheTime = 0;
            int wAppLogId = (int)DocType.evmeNia, wActId = (int)AuditTrailLog.select;




            if (ConfigurationManager.AppSettings["MORTALITIES_CACHE"] != null)
            {
                try
                {
                    iCacheTime = int.Parse(ConfigurationManager.AppSettings["MORTALITIES_CACHE"]);
                }
                catch (Exception e)
                {
                }
            }
            string szActionInfo = "GetTwitterSentiments:Attempting to get links Data " +
                                     SearchParamObj.ID +
                                     " Lookup Data Version ID=" +
                                     SearchParamObj.VersionID +
                                     " AppID=" + SearchParamObj.AppID +
                                      " Device Number = " + SearchParamObj.DeviceNo +
                                     " -- IPAD WS";


            string szID = SearchParamObj.ID;

            // These settings are read before the header check, so a missing or non-numeric
            // FTUsersDBEngine throws before any validation.
            szConn = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            dbengine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);


            if (Common.ValidateSoapTickleHeader(ref Credentials))
            {
                szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_USER_PROFILE_LINKS");

                szSql = szSql.Replace("%1%", SqlEscape(szID));
                // %%WITHNO%% becomes the SQL Server table hint with(nolock), so the read does not
                // wait on locks and may see uncommitted rows.
                szSql = szSql.Replace("%%WITHNO%%", " with(nolock)");

                try
                {
                    DBReader drData = new DBReader(dbengine, szConn, false, szSql, iCacheTime);

                    // Now enumerate the record sets and display it in the grid.
                    oSb.Append("<RECORDS>");
                    string szField = "";
                    string szValue = "";
                    // FieldCount is read once before the loop, since every row of a single result
                    // set has the same columns.
                    int fc = drData.FieldCount;
                    while (drData.Read())
                    {
                        oSb.Append("<RECORD>");
                        for (int i = 0; i < fc; i++)
                        {
                            szField = drData.GetName(i);
                            szValue = drData.GetValue(i).ToString();
                            oSb.Append("<" + szField + ">" + objCommon.EncodeFormFieldData(szValue) + "</" + szField + ">");
                        }
                        oSb.Append("</RECORD>");
                    }


                    // bSuccess is set only after the whole result set has been read without an
                    // exception.
                    bSuccess = true;
                    oSb.Append("</RECORDS>");
                    szResults = oSb.ToString();
                    szActionInfo = "Get Links:Successfully for ID #" + szID;
                    wAppLogId = (int)DocType.evmeNia;

                }

                catch (Exception Exc)
                {
                    Context.Trace.Warn("Links Data", Exc.ToString());
                    szErr = Exc.ToString();
                    szActionInfo = szErr;
                    wAppLogId = (int)DocType.evmeNia;
                    wActId = (int)AuditTrailLog.error;
                    oCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, wAppLogId, wActId, szActionInfo, "");

                }

            }




            XmlDocument Response = new XmlDocument();

            string szRequestResult = Common.GetResponseResult(bSuccess.ToString(), szErr);
            string szResponseXml = xmlResponse;

            szResponseXml = szResponseXml.Replace("%Results%", szResults);
            szResponseXml = szResponseXml.Replace("%RequestResult%", szRequestResult);
            Response.LoadXml(szResponseXml);


            return Response;
        }


        /// <summary>
        /// Returns the parsed maximum unchanged in iMax. iMin is the parsed minimum, lowered by a
        /// step chosen from the length of szMin. Callers use only the out values.
        /// </summary>
        private bool fnScale(string szMin, string szMax, out decimal iMin, out decimal iMax)

        // sets the min and max axis data if they are zero ( to not exceed the screen axis )
        // when we defined the max for y axis as zero, the bars will not be shown if exceeds the screen because
        // flash does not have scroll bars. Setting the max number exceeds the max in the data gradually we came up with the following approach

        {
            bool bSuccess = false;
            // Empty or null bounds are treated as "0" so the two parses below succeed.
            if (szMin == "" || szMin == null)
            {
                iMin = 0;
                szMin = "0";
            }
            if (szMax == "" || szMax == null)
            {
                iMax = 0;
                szMax = "0";
            }

            iMin = decimal.Parse(szMin);
            iMax = decimal.Parse(szMax);

            // Cutting at dotS + 1 keeps the dot, so "12345.67" becomes "12345." and the dot counts
            // toward the length used below.
            int dotS = szMin.IndexOf(".");
            if (dotS > -1)
                szMin = szMin.Substring(0, dotS + 1);
            Context.Trace.Warn("szMin", szMin);

            int len = szMin.Length;
            // Values of one or two characters are lowered by 5 only when above 20: 25 becomes 20,
            // while 15 stays 15.
            if (len <= 2)
            {
                if (iMin > 20)
                    iMin = iMin - 5;
            }
            else if (len > 2)
            {
                szMin = szMin.Substring(0, (szMin.Length - 2)) + "00";
            }

            // Longer values drop by a step tied to length: over 4 characters subtracts 100, over 5
            // subtracts 1000, over 6 subtracts 10000, over 7 subtracts 100000. So "12345" gives
            // 12245, "12345.67" (six characters after cutting) gives 11345.67, and "2500000" gives
            // 2490000.
            if (len > 7)
            {

                iMin = iMin - 100000;
            }
            else if (len > 6)
            {
                iMin = iMin - 10000;
            }
            else if (len > 5)
            {
                iMin = iMin - 1000;
            }
            else if (len > 4)
            {
                iMin = iMin - 100;
            }

            return bSuccess;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal: "it's" becomes
        /// "it''s". A null value is returned as null.
        /// </summary>
        private static string SqlEscape(string szValue)
        {
            return szValue == null ? null : szValue.Replace("'", "''");
        }

        /// <summary>
        /// Runs the DEL_FAV command for the favourite named by SearchParamObj.ID, the cached user
        /// name, the device number and the app id. It answers with SAVED 1 when the command ran
        /// without an exception and 0 otherwise.
        /// </summary>
        [WebMethod(Description = "Adds Feedbacks on profile", EnableSession = true), System.Web.Services.Protocols.SoapHeader("Credentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.In)]
        public XmlDocument DeleteFav(SearchParam SearchParamObj)
        {
            XmlDocument resultXmlDocument = new XmlDocument();
            StringBuilder oSb = new StringBuilder();
            Common oCommon = new Common();
            string szSQL = "";
            string szConn = "";
            string szErr = "";
            string szUser_ID = "";
            string RequestResult = "<ServiceResponse>%Result% %RequestResult%</ServiceResponse>";
            string szResults = "";
            bool bStatus;
            string szActionInfo = "DeleteFav:Attempting to delete Favorites on profiles Version ID=" +
                                    SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID +
                                    " Device Number = " + SearchParamObj.DeviceNo +
                                    " -- IPAD WS";
            int wAppLogId = (int)DocType.evmeNia, wActId = (int)AuditTrailLog.select, dbEngine = 0;
            bStatus = false;
            double iCacheTime;
            string szRequestResult;

            // This parse and the two config reads below sit outside the try, so a missing or
            // non-numeric setting throws from the method.
            iCacheTime = int.Parse(ConfigurationManager.AppSettings["LISTING_CACHE"]);


            szConn = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            dbEngine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            // The DBAccess is created before the try and released in the finally block, so CleanUp
            // runs whether the command succeeds or throws.
            DBAccess dbAccess = new DBAccess(dbEngine, szConn);

            try
            {


                if (Common.ValidateSoapTickleHeader(ref Credentials))
                {

                    // The attempt is saved to the audit trail with the select action before any
                    // database work.
                    oCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, wAppLogId, wActId, szActionInfo, "");
                       // Here strLang is set to "EN" for any Lang other than "0".
                       if (SearchParamObj.Lang == "0")
                        strLang = "AR";
                    else
                        strLang = "EN";

                    // The user name comes from the cache entry keyed by these credentials and is
                    // used in the %2% placeholder.
                    szUser_ID = Common.GetCachedData(Common.GetCacheKey(Credentials, Common.CacheTypes.UserName));

                    szSQL = Common.GetQueryFromXML(strQueriesFilePath, "DEL_FAV");


                    // Placeholders %1% to %4% take the escaped favourite ID, user name, device
                    // number and app id.
                    szSQL = szSQL.Replace("%1%", SqlEscape(SearchParamObj.ID));
                    szSQL = szSQL.Replace("%2%", SqlEscape(szUser_ID));
                    szSQL = szSQL.Replace("%3%", SqlEscape(SearchParamObj.DeviceNo));
                    szSQL = szSQL.Replace("%4%", SqlEscape(SearchParamObj.AppID));
                    szSQL = szSQL.Replace("%%WITHNO%%", " with(nolock)");



                    // Execute query
                    dbAccess.ExecCommand(szSQL);

                    // Set status to true if no error was encountered from db access
                    bStatus = true;


                }


                // After the command, the audit entry uses the moreinfo action.
                szActionInfo = "InsertFeedbacks:Successfully Added a comment Version ID=" +
                               SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID +
                               " Device Number = " + SearchParamObj.DeviceNo +
                               "-- IPAD WS";
                wAppLogId = (int)DocType.evmeNia;
                wActId = (int)AuditTrailLog.moreinfo;


                // Save Success Message Into Audit Trail
                oCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, wAppLogId, wActId, szActionInfo, "");



            }
            catch (Exception Exc)
            {
                // Only Exc.Message reaches the response here, while the read methods return the
                // full exception text.
                szErr = Exc.Message;
                szActionInfo = szErr;
                wAppLogId = (int)DocType.evmeNia;
                wActId = (int)AuditTrailLog.error;
                oCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, wAppLogId, wActId, szActionInfo, "");
              
            }
            finally
            {
                dbAccess.CleanUp();

            }
            // The result fragment always has the same shape, one RECORD with a SAVED flag of 1 or
            // 0, taken from bStatus.
            szRequestResult = "";
            if (bStatus)
                szResults = "<RECORDS><RECORD><SAVED>1</SAVED></RECORD></RECORDS>";
            else
                szResults = "<RECORDS><RECORD><SAVED>0</SAVED></RECORD></RECORDS>";
            szRequestResult = Common.GetResponseResult((bStatus).ToString(), szErr);

            RequestResult = RequestResult.Replace("%RequestResult%", szRequestResult);
            RequestResult = RequestResult.Replace("%Result%", szResults);

            resultXmlDocument.LoadXml(RequestResult);

            return resultXmlDocument;
        }
    }
}
