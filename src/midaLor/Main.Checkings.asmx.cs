/*
 * Exposes three SOAP web methods on the partial Main service. Each checks the Credentials header,
 * runs queries loaded by name from the queries file, and returns an XmlDocument built from a
 * ServiceResponse string template. InsertCheckIN parses a RECORDS/RECORD document sent by the
 * caller, gives each record a numeric location ID, can store a photo per record for a person
 * loaded beforehand, and inserts all records in one transaction. fnGetRetweets turns six columns
 * per row into RECORD elements. fnGetPhotosMenu runs two count queries to decide which menu
 * entries it returns. Each method fills the result placeholders last, so a caught database error
 * still gives a response with an empty or zero result.
 */
namespace midaLor
{
    using System;
    using System.Text;
    using System.Web;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;
    using OA.DB;
    using evmeNia.Classes;

    public partial class Main : System.Web.Services.WebService
    {
        #region "-- SEARCH CHECKINGS -- "
        /// <summary>
        /// Inserts one row per RECORD element in SearchParamObj.XML and reports success as SAVED 1
        /// or 0. When Mode is "1", each record's photo data is also passed to FamilyTree.AddPhotos,
        /// and the location ID that call returns is written into the inserted row.
        /// </summary>
        [WebMethod(Description = "Adds Feedbacks on profile", EnableSession = true)]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public XmlDocument InsertCheckIN(SearchParamCheckings SearchParamObj)
        {
            HttpContext.Current.Trace.Write("step1", "1");
            XmlDocument xmlDoc = new XmlDocument();
            StringBuilder strRes = new StringBuilder();
            evmeNia.Common objCommonHelper = new evmeNia.Common();
            string szDBConnectionStr = "";
            string szErrorMsg = "";
            string szQuery = "";
            string szSqlCmd = "";
            // The %Result% and %RequestResult% tokens are replaced once the insert has finished or
            // failed. The finished string must be well-formed XML, because it is parsed by LoadXml
            // at the end.
            string szXMLContent = "<ServiceResponse>%Result% %RequestResult%</ServiceResponse>";
            OA.DB.DBAccess objDBAccess = null;
            int iDBEngine = 0;
            bool bIsSaved = false;
            double dCacheTime = int.Parse(System.Configuration.ConfigurationManager.AppSettings["LISTING_CACHE"]);

            string szXML = SearchParamObj.XML;
            string szMode = SearchParamObj.Mode;
            string szUserID = Credentials.Field1;
            HttpContext.Current.Trace.Write("strXML", szXML);
            string szComputerName = "";
            string szIP = "";
            string szClientUserId = "";
            string szCheckSum = "";
            // Of these outputs, only szIP is used later, as the %D% value of each inserted row.
            GetGeneralInfoAjax("", out szComputerName, out szIP, out szClientUserId, out szCheckSum);
            szXML = objCommonHelper.DecodeFormFieldData(ref szXML);
            // These replacements run in order. "(null)" and "%20" are removed, then
            // already-escaped ampersands are collapsed so that the next step escapes every
            // ampersand exactly once. For example, both "a&amp;b" and "a&b" become "a&amp;b".
            szXML = szXML.Replace("(null)", "");
            szXML = szXML.Replace("%20", "");
            szXML = szXML.Replace("&amp;", "&");


            szXML = szXML.Replace("&", "&amp;");
            // Apostrophes become &apos; before parsing, so the InnerText read from each record
            // still contains plain apostrophes.
            szXML = szXML.Replace("'", "&apos;");

            HttpContext.Current.Trace.Write("szMode", szMode);

            int iCount = 0;

            XmlDocument xd = new XmlDocument();

            // This parse happens before the try block, so malformed input XML throws out of the
            // method instead of producing a SAVED 0 response.
            xd.LoadXml(szXML);
            XmlNode aNode = xd.DocumentElement;

            HttpContext.Current.Trace.Write("szUserID", szUserID);
           
            

            string szDeviceNo = "";
            string szVersionID = "";
            string szRemarks = "";
            string szLONGT = "";
            string szLATITUDE = "";
            string szVENDOR_ID = "";
            string szIS_PIC = "";
            string szL_DATE = "";
            string szTARGET_ID = "";
            string szPIC_DATA = "";
            string szLID = "", szLocID = "";
            string szImgWidth = "";
            string szImgHeight = "";
            string szD_ID = "";
            string szPicDate = "";

            string[] PersonIdsArr = null;

            FamilyTree objFamilyTree = new FamilyTree();
            FamilyTree.Person_Account objPersonAccount = null;

            // In mode "1" the person is loaded once, before the loop. The same Person_Account
            // object is then updated and reused for every record.
            if (szMode == "1")
            {
                HttpContext.Current.Trace.Write("inside Mode 1", "1");
                objPersonAccount = new FamilyTree.Person_Account();
                objPersonAccount = objFamilyTree.GetPersonDetailsByAutoID(SearchParamObj.AutoId, SearchParamObj.AppID);
            }
            szDBConnectionStr = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            iDBEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            HttpContext.Current.Trace.Write("nDBEngine", iDBEngine.ToString());
            objDBAccess = new DBAccess(iDBEngine, szDBConnectionStr);
            // Credentials is passed by ref. If validation fails, nothing is inserted, bIsSaved
            // stays false, and the response reports SAVED 0 with an empty error message.
            if (evmeNia.Common.ValidateSoapTickleHeader(ref Credentials))
            {
                szQuery = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "INSERT_CHECKING");

                // The absolute XPath matches RECORD elements only when the document root is
                // RECORDS.
                XmlNodeList XmlRecords = aNode.SelectNodes("/RECORDS/RECORD");

                iCount = XmlRecords.Count;
                HttpContext.Current.Trace.Write("iCount", iCount.ToString());
                PersonIdsArr = new string[iCount];
                HttpContext.Current.Trace.Write("strTbl", "1");
                // With zero records, no transaction is opened and the method reports SAVED 0.
                if (iCount > 0)
                {
                    try
                    {
                        // All inserts, and the AddPhotos calls in mode "1", share this transaction
                        // on objDBAccess. Either the commit below stores every record, or the
                        // rollback in the catch discards all of them.
                        objDBAccess.BeignTransaction();

                        int iMaxID = iCount;
                        // The value returned here is treated as the last of iCount consecutive
                        // IDs. An empty or null result leaves iStartID at 0.
                        szLocID = objCommon.fnGetId(objDBAccess, "002", iCount, iMaxID);
                        int iStartID = 0;
                        if (szLocID != "" && szLocID != null)
                            iStartID = int.Parse(szLocID);
                        string szNewLocID = "";
                        int iNextID = 0;
                        int iCounter = 1;
                        foreach (XmlNode aRecordNode in XmlRecords)
                        {
                            szNewLocID = "";


                            HttpContext.Current.Trace.Write("iLocID1", iStartID.ToString() + " "+ iMaxID.ToString() + " " + iCounter.ToString());
                            // For each record, the ID is (start - count) + counter, with the
                            // counter running from 1. For example, with 3 records and a returned
                            // value of 105, the records get 103, 104 and 105. With an empty return
                            // they get -2, -1 and 0.
                            iNextID = (iStartID - iMaxID) + iCounter;
                            HttpContext.Current.Trace.Write("iLocID", iStartID.ToString());
                            iCounter++;
                            szLocID = iNextID.ToString();
                            HttpContext.Current.Trace.Write("strLocID", szLocID);
                            // Every field is optional. A missing element yields "", and each
                            // variable is overwritten for every record, so no value carries over
                            // from the previous RECORD.
                            if (aRecordNode.SelectNodes("DeviceNo").Count > 0) szDeviceNo = aRecordNode.SelectSingleNode("DeviceNo").InnerText; else szDeviceNo = "";
                            if (aRecordNode.SelectNodes("VersionID").Count > 0) szVersionID = aRecordNode.SelectSingleNode("VersionID").InnerText; else szVersionID = "";
                            if (aRecordNode.SelectNodes("Remarks").Count > 0) szRemarks = aRecordNode.SelectSingleNode("Remarks").InnerText; else szRemarks = "";
                            if (aRecordNode.SelectNodes("LONGT").Count > 0) szLONGT = aRecordNode.SelectSingleNode("LONGT").InnerText; else szLONGT = "";
                            if (aRecordNode.SelectNodes("LATITUDE").Count > 0) szLATITUDE = aRecordNode.SelectSingleNode("LATITUDE").InnerText; else szLATITUDE = "";
                            if (aRecordNode.SelectNodes("VENDOR_ID").Count > 0) szVENDOR_ID = aRecordNode.SelectSingleNode("VENDOR_ID").InnerText; else szVENDOR_ID = "";
                            if (aRecordNode.SelectNodes("IS_PIC").Count > 0) szIS_PIC = aRecordNode.SelectSingleNode("IS_PIC").InnerText; else szIS_PIC = "";
                            if (aRecordNode.SelectNodes("L_DATE").Count > 0) szL_DATE = aRecordNode.SelectSingleNode("L_DATE").InnerText; else szL_DATE = "";
                            if (aRecordNode.SelectNodes("TARGET_ID").Count > 0) szTARGET_ID = aRecordNode.SelectSingleNode("TARGET_ID").InnerText; else szTARGET_ID = "";
                            if (aRecordNode.SelectNodes("PIC_DATA").Count > 0) szPIC_DATA = aRecordNode.SelectSingleNode("PIC_DATA").InnerText; else szPIC_DATA = "";
                            if (aRecordNode.SelectNodes("L_ID").Count > 0) szLID = aRecordNode.SelectSingleNode("L_ID").InnerText; else szLID = "";
                            if (aRecordNode.SelectNodes("IMG_HEIGHT").Count > 0) szImgHeight = aRecordNode.SelectSingleNode("IMG_HEIGHT").InnerText; else szImgHeight = "";
                            if (aRecordNode.SelectNodes("IMG_WIDTH").Count > 0) szImgWidth = aRecordNode.SelectSingleNode("IMG_WIDTH").InnerText; else szImgWidth = "";
                            // The row's %B% value comes from the record's USER_ID element, not
                            // from the Credentials header.
                            if (aRecordNode.SelectNodes("USER_ID").Count > 0) szD_ID = aRecordNode.SelectSingleNode("USER_ID").InnerText; else szD_ID = "";
                            if (aRecordNode.SelectNodes("L_DATE").Count > 0) szL_DATE = aRecordNode.SelectSingleNode("L_DATE").InnerText; else szL_DATE = "";
                            if (aRecordNode.SelectNodes("PIC_DATE").Count > 0) szPicDate = aRecordNode.SelectSingleNode("PIC_DATE").InnerText; else szPicDate = "";

                            if (szMode == "1")
                            {
                                // These assignments overwrite the shared Person_Account just
                                // before AddPhotos, so each photo call sees the current record's
                                // coordinates, location ID and dates.
                                objPersonAccount.Long = szLONGT;
                                objPersonAccount.Lat = szLATITUDE;
                                objPersonAccount.Loc = szLocID;
                                objPersonAccount.Date = szL_DATE;

                                objPersonAccount.PicDate = szPicDate;
                                objFamilyTree.AddPhotos(out szNewLocID, SearchParamObj.AutoId,
                                    SearchParamObj.AppID, Credentials.Field1, szPIC_DATA, objPersonAccount, objDBAccess,
                                      SearchParamObj.Type, szImgWidth, szImgHeight);
                            }

                            // Each record starts again from the raw INSERT_CHECKING template, so
                            // values substituted for one record never leak into the next.
                            szSqlCmd = szQuery;
                            szSqlCmd = szSqlCmd.Replace("%1%", EscapeSqlValue(szDeviceNo));
                            szSqlCmd = szSqlCmd.Replace("%2%", EscapeSqlValue(szL_DATE));
                            szSqlCmd = szSqlCmd.Replace("%3%", EscapeSqlValue(szTARGET_ID));
                            szSqlCmd = szSqlCmd.Replace("%4%", EscapeSqlValue(szIS_PIC));
                            szSqlCmd = szSqlCmd.Replace("%5%", EscapeSqlValue(szVENDOR_ID));
                            szSqlCmd = szSqlCmd.Replace("%6%", EscapeSqlValue(szLATITUDE));
                            szSqlCmd = szSqlCmd.Replace("%7%", EscapeSqlValue(szLONGT));
                            szSqlCmd = szSqlCmd.Replace("%8%", EscapeSqlValue(SearchParamObj.VersionID));
                            szSqlCmd = szSqlCmd.Replace("%9%", EscapeSqlValue(szVENDOR_ID));
                            szSqlCmd = szSqlCmd.Replace("%B%", EscapeSqlValue(szD_ID));
                            // szNewLocID is reset to "" at the top of each iteration. Outside mode
                            // "1" it stays empty, so %C% is replaced with nothing.
                            szSqlCmd = szSqlCmd.Replace("%C%", szNewLocID);
                            szSqlCmd = szSqlCmd.Replace("%D%", EscapeSqlValue(szIP));

                            szSqlCmd = szSqlCmd.Replace("%E%", EscapeSqlValue(szPicDate));
                            szSqlCmd = szSqlCmd.Replace("%R%", EscapeSqlValue(szRemarks));
                            // %A% receives the sequential ID computed above, inserted without
                            // EscapeSqlValue.
                            szSqlCmd = szSqlCmd.Replace("%A%", szLocID);

                            

                            objDBAccess.ExecCommand(szSqlCmd);

                        }
                       
                        // The commit is reached only after every record's command has run without
                        // throwing.
                        objDBAccess.CommitTranaction();
                        

                        bIsSaved = true;

                    }
                    catch (Exception e)
                    {
                        szErrorMsg = e.Message;
                        HttpContext.Current.Trace.Write("Error", szErrorMsg);

                        // After a rollback, szErrorMsg carries the exception message into
                        // %RequestResult% and bIsSaved stays false.
                        if (objDBAccess != null)
                            objDBAccess.RollBackTransaction();
                        Console.WriteLine("An exception of type {0}" +
                            "was encountered while inserting the data.", e.GetType());
                        Console.WriteLine("Neither record was written to database.");
                    }
                    finally
                    {
                        // CleanUp runs on both the success and the failure path, after the commit
                        // or rollback.
                        if (objDBAccess != null)
                            objDBAccess.CleanUp();
                    }
                }
            }

            string szSaved = "";

            if (bIsSaved)
                szSaved = "<RECORDS><RECORD><SAVED>1</SAVED></RECORD></RECORDS>";
            else
                szSaved = "<RECORDS><RECORD><SAVED>0</SAVED></RECORD></RECORDS>";

            // bIsSaved.ToString() gives "True" or "False", which is the status string passed to
            // GetResponseResult.
            string szRowResult = evmeNia.Common.GetResponseResult(bIsSaved.ToString(), szErrorMsg);

            szXMLContent = szXMLContent.Replace("%RequestResult%", szRowResult);
            szXMLContent = szXMLContent.Replace("%Result%", szSaved);



            xmlDoc.LoadXml(szXMLContent);




            return xmlDoc;
        }


        /// <summary>
        /// Reads retweet rows for RetweetObj.AutoId and Date and returns them as RECORD elements.
        /// If the query fails, the method returns an empty result with the exception text.
        /// </summary>
        [WebMethod(Description = "Returns the Lists of Retweets", EnableSession = true)]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public XmlDocument fnGetRetweets(GetRetweets RetweetObj)
        {
            XmlDocument xmlDoc = new XmlDocument();
            OA.DB.DBReader objDBReader = null;
            StringBuilder strRes = new StringBuilder();
            evmeNia.Common objCommon = new evmeNia.Common();
            string szDBConnectionStr = "";
            string szErrorMsg = "";
            // Parsed before the credential check, so a missing or non-numeric PAGE_NO setting
            // throws here, outside the try.
            string szPageNo = System.Configuration.ConfigurationManager.AppSettings["PAGE_NO"];
            int iPageNo = int.Parse(szPageNo);
            int iRowCount = 0;
            string szSavedContent = "";
            string szHContent = "<ServiceResponse>%Results%  %RequestResult%</ServiceResponse>";
            string szQuery = "";
            int iDBEngine = 0;
            bool IsSuccess = false;
            double dCacheTime = int.Parse(System.Configuration.ConfigurationManager.AppSettings["MORTALITIES_CACHE"]);
            if (evmeNia.Common.ValidateSoapTickleHeader(ref Credentials))
            {
                string szDate = RetweetObj.Date;
                szDBConnectionStr = System.Configuration.ConfigurationManager.AppSettings["FTSMConnectionString"];
                iDBEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);
                szQuery = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_RETWEET_LINES");
                HttpContext.Current.Trace.Write("SELECT_RETWEET_LINES SQL");
                // This query's placeholders are "%1" and "%3", with no trailing percent sign,
                // unlike the %n% tokens in the other two methods.
                szQuery = szQuery.Replace("%1", EscapeSqlValue(RetweetObj.AutoId));
                szQuery = szQuery.Replace("%3", EscapeSqlValue(RetweetObj.Date));




                try
                {
                    string DEATH_DATE = "";
                    string Z_LINKS = "";
                    string Z_NAME = "";
                    string NUM_OF_LIKES = "";
                    string D_NAME = "";
                    string PIC_LINKS = "";

                    // The cache time read from MORTALITIES_CACHE is passed to the reader. The
                    // other methods here pass 0.
                    objDBReader = new DBReader(iDBEngine, szDBConnectionStr, false, szQuery, dCacheTime, null);
                    iRowCount = objDBReader.RecordsCount;

                    HttpContext.Current.Trace.Write("XML=", szQuery);
                    strRes.Append("<RECORDS>");

                    while (objDBReader.Read())
                    {

                        // Columns 1, 2, 4 and 5 go through EncodeFormFieldData. Columns 0 and 3
                        // are inserted as read.
                        DEATH_DATE = objDBReader.GetString(0);
                        Z_NAME = objCommon.EncodeFormFieldData(objDBReader.GetString(1));
                        Z_LINKS = objCommon.EncodeFormFieldData(objDBReader.GetString(2));
                        NUM_OF_LIKES = objDBReader.GetString(3);
                        D_NAME = objCommon.EncodeFormFieldData(objDBReader.GetString(4));
                        PIC_LINKS = objCommon.EncodeFormFieldData(objDBReader.GetString(5));

                        strRes.Append("<RECORD>");
                        // Element names come from the reader's column names, so renaming or
                        // reordering columns in SELECT_RETWEET_LINES changes the tags in the
                        // response.
                        strRes.Append("<" + objDBReader.GetName(0) + ">" + DEATH_DATE + "</" + objDBReader.GetName(0) + ">");
                        strRes.Append("<" + objDBReader.GetName(1) + ">" + Z_NAME + "</" + objDBReader.GetName(1) + ">");
                        strRes.Append("<" + objDBReader.GetName(2) + ">" + Z_LINKS + "</" + objDBReader.GetName(2) + ">");
                        strRes.Append("<" + objDBReader.GetName(3) + ">" + NUM_OF_LIKES + "</" + objDBReader.GetName(3) + ">");
                        strRes.Append("<" + objDBReader.GetName(4) + ">" + D_NAME + "</" + objDBReader.GetName(4) + ">");
                        strRes.Append("<" + objDBReader.GetName(5) + ">" + PIC_LINKS + "</" + objDBReader.GetName(5) + ">");
                        strRes.Append("</RECORD>");

                    }

                    IsSuccess = true;

                    strRes.Append("</RECORDS>");
                    // szSavedContent is set only after the loop completes, so a failure partway
                    // through discards the rows built so far.
                    szSavedContent = strRes.ToString();


                }

                catch (Exception e)
                {
                    HttpContext.Current.Trace.Warn("GetStatstics Error", e.ToString());
                    szErrorMsg = e.ToString();
                }
                finally
                {
                    // The reader is closed in finally, so it is released on both the success and
                    // the error path.
                    if (objDBReader != null)
                        objDBReader.Close();
                }
            }

            string szRowResult = evmeNia.Common.GetResponseResult(IsSuccess.ToString(), szErrorMsg);

            // When credentials fail or an exception is caught, szSavedContent is still "" and the
            // response holds only the request result.
            szHContent = szHContent.Replace("%Results%", szSavedContent);
            szHContent = szHContent.Replace("%RequestResult%", szRowResult);



            HttpContext.Current.Trace.Write("FOLLOWING SQL", szHContent);


            xmlDoc.LoadXml(szHContent);


            return xmlDoc;
        }



        /// <summary>
        /// Builds a menu of photo sources for SearchParamObj.AutoId. Entries 1 and 4 always appear,
        /// while entries 2 and 3 appear only when their count query returns something other than
        /// "0".
        /// </summary>
        [WebMethod(Description = "Returns the Lists of Retweets", EnableSession = true)]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public XmlDocument fnGetPhotosMenu(SearchParam SearchParamObj)
        {
            XmlDocument xmlDoc = new XmlDocument();
            StringBuilder strRes = new StringBuilder();
            evmeNia.Common objCommon = new evmeNia.Common();
            string szDBConnectionStr = "";
            string szErrorMsg = "";
            string szHContent = "<ServiceResponse>%Results%  %RequestResult%</ServiceResponse>";
            string szHTML = "";
            bool IsSuccess = false;
            if (evmeNia.Common.ValidateSoapTickleHeader(ref Credentials))
            {
                szDBConnectionStr = System.Configuration.ConfigurationManager.AppSettings["FTSMConnectionString"];
                int iDBEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);

                string szQuery = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_INS_PHOTO_COUNT");
                HttpContext.Current.Trace.Write("SELECT_INS_PHOTO_COUNT SQL");
                // %1% receives the escaped AutoId. The second count query below receives the same
                // value.
                szQuery = szQuery.Replace("%1%", EscapeSqlValue(SearchParamObj.AutoId));

                try
                {
                    // A cache time of 0 is passed, and both readers are opened with the same
                    // connection string and engine.
                    OA.DB.DBReader objReader = new OA.DB.DBReader(iDBEngine, szDBConnectionStr, false, szQuery, 0, null);

                    HttpContext.Current.Trace.Write("XML=", szQuery);
                    // If the query returns no row, the count stays "0" and entry 2 is left out.
                    string szINS = "0";
                    if (objReader.Read())
                    {
                        szINS = objReader.GetString(0);
                    }
                    objReader.Close();
                    objReader.Dispose();

                    // A null first count is treated as "0". The test below is a string comparison,
                    // so only the exact text "0" hides the entry.
                    if (szINS == null) szINS = "0";

                    //FB_PHOTO_COUNT
                    string szQuery1 = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_FB_PHOTO_COUNT");
                    HttpContext.Current.Trace.Write("SELECT_FACEBOOK_PHOTO_COUNT SQL");
                    szQuery1 = szQuery1.Replace("%1%", EscapeSqlValue(SearchParamObj.AutoId));

                    OA.DB.DBReader objReader1 = new OA.DB.DBReader(iDBEngine, szDBConnectionStr, false, szQuery1, 0, null);

                    HttpContext.Current.Trace.Write("XML=", szQuery1);
                    string szFB = "0";
                    if (objReader1.Read())
                    {
                        szFB = objReader1.GetString(0);
                    }
                    objReader1.Close();
                    objReader1.Dispose();


                    // Entry order is fixed as IDs 1, 2, 3, 4. For example, counts "5" and "0"
                    // produce IDs 1, 2 and 4.
                    strRes.Append("<RECORDS>");
                    strRes.Append("<RECORD>");
                    strRes.Append("<ID>1</ID>");
                    strRes.Append("<VALUE>All</VALUE>");
                    strRes.Append("</RECORD>");
                    if (szINS != "0")
                    {
                        strRes.Append("<RECORD>");
                        strRes.Append("<ID>2</ID>");
                        strRes.Append("<VALUE>Instagram</VALUE>");
                        strRes.Append("</RECORD>");
                    }
                    if (szFB != "0")
                    {

                        strRes.Append("<RECORD>");
                        strRes.Append("<ID>3</ID>");
                        strRes.Append("<VALUE>Facebook</VALUE>");
                        strRes.Append("</RECORD>");
                    }
                    strRes.Append("<RECORD>");
                    strRes.Append("<ID>4</ID>");
                    strRes.Append("<VALUE>Katagogi</VALUE>");
                    strRes.Append("</RECORD>");
                    strRes.Append("</RECORDS>");
                    szHTML = strRes.ToString();
                    // Success is set only after both queries ran and the whole RECORDS block was
                    // built. On an exception, szHTML stays "" and no menu is returned.
                    IsSuccess = true;
                    
                }

                catch (Exception e)
                {
                    HttpContext.Current.Trace.Warn("GetStatstics Error", e.ToString());
                    szErrorMsg = e.ToString();
                }
                finally
                {

                }
            }

            string szRowResult = evmeNia.Common.GetResponseResult(IsSuccess.ToString(), szErrorMsg);

            // %Results% is replaced first, then %RequestResult%. The final string must parse as
            // XML for LoadXml to succeed.
            szHContent = szHContent.Replace("%Results%", szHTML);
            szHContent = szHContent.Replace("%RequestResult%", szRowResult);



            xmlDoc.LoadXml(szHContent);


            return xmlDoc;
        }

        #endregion//--END SEARCH CHECKINGS
    }
}
