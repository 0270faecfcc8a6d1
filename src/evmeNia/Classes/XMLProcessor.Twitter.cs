/*
 * Pulls Twitter account data from a `midaLor.SocialMedia.Service` client and stores it through a
 * `DBAccess` transaction, recording the outcome on the `Media` object with `SetAuditInfo` and
 * usually `UpdateLastAccessDate`. The detail methods fetch one response, pass it through
 * `getXMLDoc`, and then deserialize it into `TwitterUserDetails` or `RECORDS`, whose posters save
 * the rows. The follower and following methods walk numbered pages and insert one row per
 * `TwitterFriends` node until a page comes back empty. Every method overwrites the shared fields
 * `gszConnectionString` and `nDBEngine` from configuration before use, and reads the shared
 * `iTimeout`. `GetTweets` delegates the fetch to `SMSocial` and measures its effect by counting
 * stored rows.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using System.Configuration;
using OA.DB;
using midaLor.Classes;

using midaLor.SocialMedia;
using System.Xml.Serialization;
using midaLor.Classes.XmlObjects.Twitter;

using System.IO;
namespace evmeNia.Classes
{
    public partial class XMLProcessor
    {
        /// <summary>
        /// Fetches one user's details by `obj.Screen_Name` and saves them with `TWDTLPost` inside a
        /// single transaction that is committed on every handled path, failures included. Each path
        /// records an audit result on `obj` and stamps `obj.CallEndDate`; the `finally` block then
        /// releases the connection.
        /// </summary>
        public void GetTwitterDetails(midaLor.SocialMedia.Service objService, Media obj)
        {
            // `CallStartDate` brackets the whole method and `SrvStartDate`/`SrvEndDate` bracket
            // only the remote call, so the two spans can be compared.
            obj.CallStartDate = DateTime.Now.ToString();
            String szQuery = "";
            String xmlResponse = "";
            String szPath = "";
            String szAddress = "";
            XmlNodeList nlNodes;
            XmlNode xmlNode;
            String szTwitterUserName;
            String sdLastAccessDate = DateTime.Now.ToShortDateString();
            XmlDocument xmlDocObject = null;
            String twMode = System.Configuration.ConfigurationManager.AppSettings["TWMode"];
            // These are instance fields of the partial class, so each call rewrites them for every
            // other method that reads them afterwards.
            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            // This parse runs before the `try`, so a non-numeric `DATABASEENGINE` setting throws
            // `FormatException` to the caller without any audit being set.
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            String URL = "";
            Boolean isSuccess = false;
            
            URL = CommonObj.GetWebConfigValue("SM_CONNECTIONSTRING", "0");
            DBAccess db = null;
            ResponseResult objResponseResult = null;
            try
            {
                
                String szResponseXML = "";
                Int32 nIntervalInSec = 0;
                String szNameException = "";
                String szImageIDException = "";
                String szImageException = "";
                String szImage_Id = "";
                
                // The connection is opened inside the `try` so that a failure here reaches the
                // outer catch, which then skips the commit because `db` is still null.
                db = new DBAccess(nDBEngine, gszConnectionString);
                // One transaction covers the save and the last-access update, so both are
                // committed together by the single `CommitTranaction` on whichever path runs.
                db.BeignTransaction();

                // `iTimeout` is a class field shared by every method here, so all of them use the
                // same limit on the remote service.
                objService.Timeout = iTimeout;
                String strBeforeCall = DateTime.Now.ToString();
                obj.SrvStartDate = DateTime.Now.ToString();
                // The raw XML text from the service is kept in `xmlResponse`, because the
                // deserializer below reads this string and not the parsed document.
                xmlResponse = objService.GetTwiterUserDetails(obj.Screen_Name);
                obj.SrvEndDate = DateTime.Now.ToString();
                String strAfterCall = DateTime.Now.ToString();
                objResponseResult = new ResponseResult();
                objResponseResult.ResponseXML = xmlResponse;

                // `getXMLDoc` receives `obj` and the open `db`, so the audit state on `obj` is
                // examined only after it returns.
                xmlDocObject = getXMLDoc(objResponseResult,obj,db); 

                // The result counts as a success when there is no audit yet, or when the audit's
                // error code is "0", null or empty; any other code sends control to the "No Record
                // Found" branch.
                if (obj.Audit != null)
                {
                    if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                        isSuccess = true;
                }
                else
                    isSuccess = true;
                // Both conditions are needed: a parsed document alone is not enough if an error
                // code is already set, and a null document goes to the else branch even when there
                // is no audit.
                if (xmlDocObject != null && isSuccess)
                {
                    // The serializer maps the response onto `TwitterUserDetails`, so the root and
                    // child element names of the service XML must match that class.
                    XmlSerializer mySerializer = new XmlSerializer(typeof(TwitterUserDetails));
                    StringReader string_reader = new StringReader(xmlResponse);
                    
                    try
                    {

                        TwitterUserDetails myDetails = null;
                        try
                        { 
                            myDetails = (TwitterUserDetails)mySerializer.Deserialize(XmlReader.Create(string_reader));
                            // `TWDTLPost` takes the deserialized `UserInfo` together with the open
                            // transaction and `obj`, so its inserts are committed or abandoned
                            // along with this method's own work.
                            TWDTLPost Save = new TWDTLPost(myDetails.UserInfo,db,obj);
                            String result = Save.Save();
                            // An empty string from `Save` means success. Any other text is placed
                            // in audit code 70007 after the screen name and a " *** " separator,
                            // for example "Username mismatch alice *** bob".
                            if(result == "")
                                this.SetAuditInfo(obj, "0", "", "NULL", "1");
                            else
                                this.SetAuditInfo(obj, "70007", "Username mismatch " + obj.Screen_Name + " *** " + result , "0", "0");
                            // The last-access date is updated before the commit so that it falls
                            // into the same transaction as the saved details.
                            this.UpdateLastAccessDate(obj, db);
                            db.CommitTranaction();
                            obj.CallEndDate = DateTime.Now.ToString();
                        }
                        catch (Exception ex)
                        {
                            // A deserialization or save error is recorded as 30005 with "1" as the
                            // fourth argument (the outer catch passes "0"). The transaction is
                            // still committed, so any rows written before the error are kept.
                            myDetails = null;
                            SetAuditInfo(obj, "30005",
                               ex.ToString(), "1", "0");
                            this.UpdateLastAccessDate(obj, db);
                            db.CommitTranaction();
                            obj.CallEndDate = DateTime.Now.ToString();
                        }
                    }
                    finally
                    {
                        // The reader is disposed in `finally`, so it is released whether the save
                        // succeeded or threw.
                        if (string_reader != null) string_reader.Dispose();
                    }

                    
                }
                else
                {
                    // An audit that already exists, such as an error code set before this point,
                    // is kept as it is; 20002 is recorded only when nothing was recorded yet.
                    if (obj.Audit == null)
                        SetAuditInfo(obj, "20002",
                        "No Record Found", "0", "0");
                    this.UpdateLastAccessDate(obj, db);

                    db.CommitTranaction();
                    obj.CallEndDate = DateTime.Now.ToString();
                }
            }
            catch (Exception e)
            {
                // This catch handles failures in the remote call, in `getXMLDoc` or in the
                // transaction itself. The transaction is still committed when a connection exists,
                // so a last-access update made here persists.
                SetAuditInfo(obj, "30005",
                    e.ToString(), "0", "0");
                if (db != null)
                {
                    this.UpdateLastAccessDate(obj, db);
                    db.CommitTranaction();
                }
                obj.CallEndDate = DateTime.Now.ToString();
            }
            finally
            {
                // `CleanUp` runs before `Dispose` on every exit path, including those where the
                // commit ran in a catch block.
                if (db != null)
                {
                    db.CleanUp();
                    db.Dispose();
                }
            }
        }

        /// <summary>
        /// Works like `GetTwitterDetails`, but it can fetch either one screen name or a keyword
        /// list, and it saves `RECORDS` through `TWDTLPostEX`. `nBatch` records which of the two
        /// modes was used and gates the last-access update.
        /// </summary>
        public void GetTwitterDetailsEX(midaLor.SocialMedia.Service objService, Media obj)
        {
            // `nBatch` stays 1 for the single-name lookup and becomes 2 when `obj.strKeywords`
            // holds text. Only mode 1 updates the last-access date, on every path below.
            int nBatch = 1;
            obj.CallStartDate = DateTime.Now.ToString();
            String szQuery = "";
            String xmlResponse = "";
            String szPath = "";
            String szAddress = "";
            XmlNodeList nlNodes;
            XmlNode xmlNode;
            String szTwitterUserName;
            String sdLastAccessDate = DateTime.Now.ToShortDateString();
            XmlDocument xmlDocObject = null;
            String twMode = System.Configuration.ConfigurationManager.AppSettings["TWMode"];
            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            String URL = "";
            Boolean isSuccess = false;

            URL = CommonObj.GetWebConfigValue("SM_CONNECTIONSTRING", "0");
            DBAccess db = null;
            ResponseResult objResponseResult = null;
            try
            {

                String szResponseXML = "";
                Int32 nIntervalInSec = 0;
                String szNameException = "";
                String szImageIDException = "";
                String szImageException = "";
                String szImage_Id = "";

                db = new DBAccess(nDBEngine, gszConnectionString);
                db.BeignTransaction();

                objService.Timeout = iTimeout;
                String strBeforeCall = DateTime.Now.ToString();
                obj.SrvStartDate = DateTime.Now.ToString();
                // A non-empty `strKeywords` takes priority over the screen name: the service is
                // called with an empty name and the keywords. Otherwise it is called with the name
                // and empty keywords.
                if(obj.strKeywords != null && obj.strKeywords != ""){
                    nBatch = 2;
                    xmlResponse = objService.GetTwiterUserDetailsEx("",obj.strKeywords);
                }
                else
                    xmlResponse = objService.GetTwiterUserDetailsEx(obj.Screen_Name, "");
                // The response is re-encoded with `SpecialEncodeFormFieldData` before parsing, so
                // both `getXMLDoc` and the deserializer see the encoded text.
                xmlResponse = this.SpecialEncodeFormFieldData(xmlResponse);
                obj.SrvEndDate = DateTime.Now.ToString();
                String strAfterCall = DateTime.Now.ToString();
                objResponseResult = new ResponseResult();
                objResponseResult.ResponseXML = xmlResponse;

                xmlDocObject = getXMLDoc(objResponseResult, obj, db);

                if (obj.Audit != null)
                {
 
                    if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                        isSuccess = true;
                }
                else
                    isSuccess = true;
                if (xmlDocObject != null && isSuccess)
                {
                    
                    // The target here is `RECORDS`, and `myDetails.RECORD` is handed to
                    // `TWDTLPostEX` as the collection to save.
                    XmlSerializer mySerializer = new XmlSerializer(typeof(RECORDS));
                    // This method deserializes the `InnerXml` of the parsed document rather than
                    // the response string that `GetTwitterDetailsEX2` uses.
                    StringReader string_reader = new StringReader(xmlDocObject.InnerXml);
                    
                    try
                    {

                        RECORDS myDetails = null;
                        try
                        {
                            myDetails = (RECORDS)mySerializer.Deserialize(XmlReader.Create(string_reader));
                            TWDTLPostEX Save = new TWDTLPostEX(myDetails.RECORD, db, obj);
                            // The return value of `Save` is ignored here, and success is recorded
                            // as soon as `Save` returns without throwing.
                            Save.Save(nBatch);
                            this.SetAuditInfo(obj, "0", "", "NULL", "1");
                            // In keyword mode the last-access date is not changed, so running a
                            // batch by keywords leaves the account's access date as it was.
                            if(nBatch == 1)
                                this.UpdateLastAccessDate(obj, db);
                            db.CommitTranaction();
                            obj.CallEndDate = DateTime.Now.ToString();
                        }
                        catch (Exception ex)
                        {
                            myDetails = null;
                            SetAuditInfo(obj, "30005",
                               ex.ToString(), "1", "0");
                            if (nBatch == 1)
                                this.UpdateLastAccessDate(obj, db);
                            db.CommitTranaction();
                            obj.CallEndDate = DateTime.Now.ToString();
                        }
                    }
                    finally
                    {
                        if (string_reader != null) string_reader.Dispose();
                    }

                  
                }
                else
                {
                    // As in the single-user method, an existing audit is kept, and "No Record
                    // Found" is written only when `obj.Audit` is still null.
                    if (obj.Audit == null)
                        SetAuditInfo(obj, "20002",
                        "No Record Found", "0", "0");
                    if (nBatch == 1)
                        this.UpdateLastAccessDate(obj, db);

                    db.CommitTranaction();
                    obj.CallEndDate = DateTime.Now.ToString();
                }
            }
            catch (Exception e)
            {
                SetAuditInfo(obj, "30005",
                    e.ToString(), "0", "0");
                if (db != null)
                {
                    // The same `nBatch` check applies in the exception path. In keyword mode only
                    // the audit is recorded before the commit.
                    if (nBatch == 1)
                        this.UpdateLastAccessDate(obj, db);
                    db.CommitTranaction();
                }
                obj.CallEndDate = DateTime.Now.ToString();
            }
            finally
            {
                if (db != null)
                {
                    db.CleanUp();
                    db.Dispose();
                }
            }
        }

        /// <summary>
        /// An extended form of `GetTwitterDetailsEX`. In keyword mode it first replaces the
        /// keywords with a list from `Impala.GetFriends`, then collects the text returned by
        /// `TWDTLPostEX.Save`. After the database work is finished, it can send that text to Impala
        /// as one insert command.
        /// </summary>
        public void GetTwitterDetailsEX2(midaLor.SocialMedia.Service objService, Media obj)
        {
            // The `Trace.Warn` calls go through `HttpContext.Current`, so this method expects to
            // run inside an ASP.NET request.
            System.Web.HttpContext.Current.Trace.Warn("Function", obj.Function_ID);
            int nBatch = 1;
            obj.CallStartDate = DateTime.Now.ToString();
            String szQuery = "";
            String xmlResponse = "";
            String szPath = "";
            String szAddress = "";
            XmlNodeList nlNodes;
            XmlNode xmlNode;
            String szTwitterUserName;
            String sdLastAccessDate = DateTime.Now.ToShortDateString();
            XmlDocument xmlDocObject = null;
            String twMode = System.Configuration.ConfigurationManager.AppSettings["TWMode"];
            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            String URL = "";
            Boolean isSuccess = false;

            URL = CommonObj.GetWebConfigValue("SM_CONNECTIONSTRING", "0");
            DBAccess db = null;
            ResponseResult objResponseResult = null;

            // The keyword text only shows that keyword mode was requested. It is overwritten by
            // the friends list built from `obj.Auto_ID` and `obj.PostType`.
            if (obj.strKeywords != null && obj.strKeywords != "")
            {
                Impala objImpala = new Impala(obj.Auto_ID, obj.PostType);

                try
                {
                    // Any exception from `GetFriends` is swallowed, and `strKeywords` keeps its
                    // earlier value, which the next check then tests.
                    obj.strKeywords = objImpala.GetFriends();
                }
                catch (Exception ex)
                {
 
                }
                // An empty or null friends list ends the method before any connection is opened,
                // with no audit and no `CallEndDate`, although `CallStartDate` has already been
                // set.
                if (obj.strKeywords == "" || obj.strKeywords == null)
                    return;
            }

            // `szInsert` is the base insert statement read from the Impala query file. The value
            // rows returned by `Save` are appended to it after the transaction ends.
            String szInsert = Common.GetQueryFromXML(ConfigurationManager.AppSettings["ImpalaQueriesFilePath"], "INSERT_TWITTER_DTL");
            String szImpalaInserts = "";
            try
            {

                String szResponseXML = "";
                Int32 nIntervalInSec = 0;
                String szNameException = "";
                String szImageIDException = "";
                String szImageException = "";
                String szImage_Id = "";
                String szWhere = "";
                Int32 iResultCount = 0;
                String szTables = "";

                db = new DBAccess(nDBEngine, gszConnectionString);
                db.BeignTransaction();

                objService.Timeout = iTimeout;
                String strBeforeCall = DateTime.Now.ToString();
                obj.SrvStartDate = DateTime.Now.ToString();
                if (obj.strKeywords != null && obj.strKeywords != "")
                {
                    nBatch = 2;
                    xmlResponse = objService.GetTwiterUserDetailsEx("", obj.strKeywords);
                }
                else
                    xmlResponse = objService.GetTwiterUserDetailsEx(obj.Screen_Name, "");
                // Both the parsing and the deserialization below work on this encoded text.
                xmlResponse = this.SpecialEncodeFormFieldData(xmlResponse);
                obj.SrvEndDate = DateTime.Now.ToString();
                String strAfterCall = DateTime.Now.ToString();
                objResponseResult = new ResponseResult();
                objResponseResult.ResponseXML = xmlResponse;

                xmlDocObject = getXMLDoc(objResponseResult, obj, db);

                
                
                if (obj.Audit != null)
                {
                    
                    if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                        isSuccess = true;
                }
                else
                    isSuccess = true;
                if (xmlDocObject != null && isSuccess)
                {
                    
                    XmlSerializer mySerializer = new XmlSerializer(typeof(RECORDS));
                    // This reads the encoded response string directly, whereas
                    // `GetTwitterDetailsEX` reads the re-serialized document.
                    StringReader string_reader = new StringReader(xmlResponse);

                    try
                    {

                        RECORDS myDetails = null;
                        try
                        {
                            myDetails = (RECORDS)mySerializer.Deserialize(XmlReader.Create(string_reader));
                            TWDTLPostEX Save = new TWDTLPostEX(myDetails.RECORD, db, obj);
                            // Each call's returned text is appended to `szImpalaInserts`. If it is
                            // still empty when the transaction ends, the Impala step is skipped.
                            szImpalaInserts += Save.Save(nBatch);
                            System.Web.HttpContext.Current.Trace.Warn("impala criteria", szImpalaInserts);
                            this.SetAuditInfo(obj, "0", "", "NULL", "1");
                            if (nBatch == 1)
                                this.UpdateLastAccessDate(obj, db);
                            db.CommitTranaction();
                            obj.CallEndDate = DateTime.Now.ToString();
                        }
                        catch (Exception ex)
                        {
                            myDetails = null;
                            SetAuditInfo(obj, "30005",
                               ex.ToString(), "1", "0");
                            if (nBatch == 1)
                                this.UpdateLastAccessDate(obj, db);
                            db.CommitTranaction();
                            obj.CallEndDate = DateTime.Now.ToString();
                        }
                    }
                    finally
                    {
                        if (string_reader != null) string_reader.Dispose();
                    }

                  
                }
                else
                {
                    if (obj.Audit == null)
                        SetAuditInfo(obj, "20002",
                        "No Record Found", "0", "0");
                    if (nBatch == 1)
                        this.UpdateLastAccessDate(obj, db);

                    db.CommitTranaction();
                    obj.CallEndDate = DateTime.Now.ToString();
                }
            }
            catch (Exception e)
            {
                SetAuditInfo(obj, "30005",
                    e.ToString(), "0", "0");
                if (db != null)
                {
                    if (nBatch == 1)
                        this.UpdateLastAccessDate(obj, db);
                    db.CommitTranaction();
                }
                obj.CallEndDate = DateTime.Now.ToString();
            }
            finally
            {
                if (db != null)
                {
                    db.CleanUp();
                    db.Dispose();
                }
            }

            // This block runs after the `finally` above, so the relational database work is
            // already committed and disposed, and any Impala failure cannot affect it.
            if (szImpalaInserts != "")
            {
                szInsert += szImpalaInserts;
                System.Web.HttpContext.Current.Trace.Warn("impala query", szInsert);
                // Three conditions must all hold before the Impala write: returned insert text,
                // keyword mode (`nBatch` 2), and the `ImpalaSave` setting equal to exactly "1".
                // With any other setting the assembled query is only traced.
                if(nBatch == 2 && System.Configuration.ConfigurationManager.AppSettings["ImpalaSave"] == "1")
                {
System.Web.HttpContext.Current.Trace.Warn("Save to Impala" );
System.Web.HttpContext.Current.Trace.Warn("command", szInsert);
                // This `Impala` instance is built from the full command text, unlike the earlier
                // one built from an id and a post type to read friends.
                Impala objImpala = new Impala(szInsert);
                try
                {
                    objImpala.ExecuteNon();
                }
                catch (Exception e)
                {
                    // A failed Impala write replaces the success audit recorded earlier with
                    // 30005. `CallEndDate` was already stamped and is not changed.
                    SetAuditInfo(obj, "30005", e.ToString(), "0", "0");
                }
                }
                }
        }

        /// <summary>
        /// Fetches the account's followers page by page and inserts one row per `TwitterFriends`
        /// node into a single transaction. After the last page, it records the total and commits
        /// once.
        /// </summary>
        public void GetTweetsFollowers(midaLor.SocialMedia.Service objService, Media obj)
        {
            String szQuery = "";
            String xmlResponse = "";
            String szPath = "";
            String szAddress = "";
            String xmlResponseProfile = "";
            XmlNodeList nlNodes;
            XmlNode xmlNode;
            String szUserID;
            String szScreenName;
            // `szNext` and the profile fields below play no part in the paging loop, which pages
            // by `nCursor` alone.
            String szNext = "=0";
            String szFollower_ID = "0";
            String szFollower_Name = "";
            String szFollower_ScreenName = "";
            String szImageId = "";
            String szAddr = "";
            String szDesc = "";
            String ImageSize = "0";
            long lNext = 0, lPrevious = 0;
            // Pages are numbered from 1, and `nCursor` is incremented after each page that is
            // handled without an exception.
            int nCursor = 1;

            String szPicture_URL = "";
            String szUser_ID = "";
            String szProfile_Address = "";
            String szLocation = "";
            String szDescription = "";
            String szStatuses_Count = "";
            String szFriends_Count = "";
            String szFollowers_Count = "";
            String szAccount_URL = "";
            String szAccount_Name = "";
            String szFavorites_Count = "";
            String szProfile_Created_Date = "";
            String szLastAccessDate = DateTime.Now.ToShortDateString();
            bool isDone = false;

            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));


            DBAccess db = null;
            ResponseResult objResponseResult = null;


            try
            {
                objResponseResult = null;
                // Every page is inserted in this one transaction, so a later failure rolled back
                // below also removes the rows from earlier pages.
                db = new DBAccess(nDBEngine, gszConnectionString);
                db.BeignTransaction();

                TraceObject(obj);
                int totalCount = 0;
                bool isSuccess = false;
                XmlDocument xmlDocObject = null;
                XmlNode node = null;
                // The loop ends in three cases: a page with no `TwitterFriends` nodes, a response
                // that fails the audit check, or an exception while inserting. Each case sets
                // `isDone`.
                do
                {
                    isSuccess = false;
                    // The `lNext` and `lPrevious` cursors returned by the service are received
                    // here, but the next request is driven by `nCursor`.
                    xmlResponse = objService.GetTwitterFollowers( obj.Screen_Name, nCursor, out lNext, out lPrevious);
                    objResponseResult = new ResponseResult();
                    objResponseResult.ResponseXML = xmlResponse;
                    System.Web.HttpContext.Current.Trace.Warn("xmlResponse", objResponseResult.ResponseXML);
                    // `getXMLDoc` runs again for each page, so an error code it leaves on
                    // `obj.Audit` stops the loop through the success check below.
                    xmlDocObject = getXMLDoc(objResponseResult, obj, db);
                    
                    if (obj.Audit != null)
                    {

                        if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                            isSuccess = true;
                    }
                    else
                        isSuccess = true;

                    if (xmlDocObject != null && isSuccess)
                    {
                        // The `TwitterFriends` rows are searched as direct children of the
                        // document element only.
                        node = xmlDocObject.DocumentElement;
                        System.Web.HttpContext.Current.Trace.Warn("xml", xmlResponse);
                        try
                        {

                            // `SelectNodes` with a plain name matches child elements only, so rows
                            // nested deeper than the root's children are not counted.
                            nlNodes = node.SelectNodes("TwitterFriends");
                            System.Web.HttpContext.Current.Trace.Warn("nodeList.Count= ", nlNodes.Count.ToString());
                            if (nlNodes.Count > 0)
                            {

                                // Example: pages of 20 and 20 followed by an empty third page give
                                // a `totalCount` of 40, which is recorded as the result when the
                                // empty page arrives.
                                totalCount += nlNodes.Count;
                                isDone = false;
                                foreach (XmlNode row in nlNodes)
                                {



                                    // A missing child element becomes an empty string, so a
                                    // follower row is still inserted with blanks rather than being
                                    // skipped.
                                    if (row.SelectSingleNode("TWITTER_FRIENDS_ID") != null)
                                    {
                                        szFollower_ID = row.SelectSingleNode("TWITTER_FRIENDS_ID").InnerXml;
                                        // Single quotes are removed from each value before it is
                                        // placed into the SQL text, so that a quote in a name
                                        // cannot end a string literal in the query.
                                        szFollower_ID = szFollower_ID.Replace("'", "");
                                    }
                                    else
                                    {
                                        szFollower_ID = "";
                                    }
                                    if (row.SelectSingleNode("NAME") != null)
                                    {
                                        szFollower_Name = row.SelectSingleNode("NAME").InnerXml;
                                        szFollower_Name = szFollower_Name.Replace("'", "");

                                    }
                                    else
                                    {
                                        szFollower_Name = "";
                                    }
                                    if (row.SelectSingleNode("SCREEN_NAME") != null)
                                    {
                                        szFollower_ScreenName = row.SelectSingleNode("SCREEN_NAME").InnerXml;
                                        szFollower_ScreenName = szFollower_ScreenName.Replace("'", "");
                                    }
                                    else
                                    {
                                        szFollower_ScreenName = "";
                                    }

                                    if (row.SelectSingleNode("PICTURE_URL") != null)
                                    {
                                        szImageId = row.SelectSingleNode("PICTURE_URL").InnerXml;
                                        szImageId = szImageId.Replace("'", "");
                                    }
                                    else
                                    {
                                        szImageId = "";
                                    }
                                    if (row.SelectSingleNode("DESCRIPTION") != null)
                                    {
                                        szDesc = row.SelectSingleNode("DESCRIPTION").InnerXml;
                                        szDesc = szDesc.Replace("'", "");
                                    }
                                    else
                                    {
                                        szDesc = "";
                                    }
                                    if (row.SelectSingleNode("ADDRESS") != null)
                                    {
                                        szAddr = row.SelectSingleNode("ADDRESS").InnerXml;
                                        szAddr = szAddr.Replace("'", "");
                                    }
                                    else
                                    {
                                        szAddr = "";
                                    }

                                    // The template is reloaded for every row, because the
                                    // `Replace` calls below overwrite its placeholders in place.
                                    szQuery = CONF.GetQueryFromXML("INSERT_SM_TWITTER_FOLLOWER");
                                    szQuery = szQuery.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                                    szQuery = szQuery.Replace("%AUTO_ID%", obj.Auto_ID);
                                    szQuery = szQuery.Replace("%SCREEN_NAME%", obj.Screen_Name);
                                    szQuery = szQuery.Replace("%FOLLOWER_ID%", szFollower_ID);
                                    szQuery = szQuery.Replace("%FOLLOWER_NAME%", szFollower_Name);
                                    szQuery = szQuery.Replace("%FOLLOWER_SCREEN_NAME%", szFollower_ScreenName);
                                    // `%USER_ID%` receives the account's screen name, the same
                                    // value that is used for `%SCREEN_NAME%`.
                                    szQuery = szQuery.Replace("%IMAGE_ID%", szImageId); szQuery = szQuery.Replace("%USER_ID%", obj.Screen_Name);
                                    szQuery = szQuery.Replace("%FLW_ADR%", szAddr);
                                    szQuery = szQuery.Replace("%DESCR%", szDesc);
                                    System.Web.HttpContext.Current.Trace.Warn("Follower", szFollower_ID + "  " + szFollower_Name + "  " + szFollower_ScreenName);
                                    // Each row is executed at once inside the open transaction,
                                    // and nothing is committed until the loop finishes.
                                    db.ExecCommand(szQuery);

                                }
                            }
                            else
                            {
                                // An empty first page means the account has no followers and is
                                // recorded as 20002. An empty later page ends a normal walk and
                                // records code "0" with the running total.
                                if (nCursor <= 1)
                                {
                                    SetAuditInfo(obj, "20002","No Record Found", "0", "0");
                                }
                                else
                                {
                                    SetAuditInfo(obj, "0","", "0", totalCount.ToString());
                                }
                                isDone = true;
                                // The last-access update and the one commit for all pages happen
                                // only here, after an empty page.
                                UpdateLastAccessDate(obj, db);
                                db.CommitTranaction();
                            }
                            // The cursor advances after each page handled without an exception,
                            // including the final empty one.
                            nCursor++;
                        }
                        catch (Exception e)
                        {
                            // On an insert error the loop stops and the transaction is rolled
                            // back, with no last-access update. A failure of the rollback itself
                            // is recorded as 10001.
                            isDone = true;
                            try
                            {
                                db.RollBackTransaction();
                                SetAuditInfo(obj,"10000","RollBack: " + e.ToString(), "0", "0");
                            }
                            catch (Exception e2)
                            {
                                SetAuditInfo(obj,"10001","Error RollBack: " + e2.ToString(), "0", "0");

                            }
                        }
                    }
                    else
                    {
                        // The same rule as for an empty page: a failed first response means no
                        // records, while a failure after some pages keeps the earlier pages and
                        // commits them with their total.
                        if (nCursor <= 1)
                        {
                            SetAuditInfo(obj,"20002","No Record Found", "0", "0");
                        }
                        else
                        {
                            SetAuditInfo(obj, "0","", "0", totalCount.ToString());
                        }
                        isDone = true;
                        UpdateLastAccessDate(obj, db);
                        db.CommitTranaction();
                        
                    }

                    
                } while (isDone == false);
            }
            catch (Exception e)
            {
                // Failures outside the page handling, such as the remote call or the parse, land
                // here with code 20004. If a connection exists, the rows inserted so far are
                // committed anyway.
                SetAuditInfo(obj, "20004",
                    "Service Exception: " + e.ToString(), "0", "0");
                if (db != null)
                {
                    UpdateLastAccessDate(obj, db);
                    db.CommitTranaction();
                }
            }
            finally
            {
                if (db != null)
                {
                    db.CleanUp();
                    db.Dispose();
                }
            }
        }

        /// <summary>
        /// Mirrors `GetTweetsFollowers` for the accounts the user follows. It uses the same paging,
        /// stopping rules and single transaction, but writes through the
        /// `INSERT_SM_TWITTER_FOLLOWING` template.
        /// </summary>
        public void GetTweetsFollowing(midaLor.SocialMedia.Service objService, Media obj)
        {
            String szQuery = "";
            String xmlResponse = "";
            String szPath = "";
            String szAddress = "";
            String xmlResponseProfile = "";
            XmlNodeList nlNodes;
            XmlNode xmlNode;
            String szUserID;
            String szScreenName;
            String szNext = "=0";
            String szFollowing_ID = "";
            String szFollowing_Name = "";
            String szFollowing_ScreenName = "";
            String szImageId = "";
            String szAddr = "";
            String szDesc = "";
            String ImageSize = "0";
            long lNext = 0, lPrevious = 0;
            int nCursor = 1;

            String szPicture_URL = "";
            String szUser_ID = "";
            String szProfile_Address = "";
            String szLocation = "";
            String szDescription = "";
            String szStatuses_Count = "";
            String szFriends_Count = "";
            String szFollowing_Count = "";
            String szAccount_URL = "";
            String szAccount_Name = "";
            String szFavorites_Count = "";
            String szProfile_Created_Date = "";
            String szLastAccessDate = DateTime.Now.ToShortDateString();

            // The running total is declared outside the `try` here, but it is used the same way as
            // in the followers method.
            int totalCount = 0;
            bool isDone = false;

            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));


            DBAccess db = null;
            ResponseResult objResponseResult = null;


            try
            {
                objResponseResult = null;
                db = new DBAccess(nDBEngine, gszConnectionString);
                db.BeignTransaction();

                TraceObject(obj);
                
                bool isSuccess = false;
                XmlDocument xmlDocObject = null;
                XmlNode node = null;
                do
                {
                    isSuccess = false;
                    // `GetTwitterFollowing` is asked for page `nCursor`, so the first request is
                    // for page 1.
                    xmlResponse = objService.GetTwitterFollowing(obj.Screen_Name, nCursor, out lNext, out lPrevious);
                    objResponseResult = new ResponseResult();
                    objResponseResult.ResponseXML = xmlResponse;
                    System.Web.HttpContext.Current.Trace.Warn("xmlResponse", objResponseResult.ResponseXML);
                    xmlDocObject = getXMLDoc(objResponseResult, obj, db);
                    
                    if (obj.Audit != null)
                    {

                        if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                            isSuccess = true;
                    }
                    else
                        isSuccess = true;

                    if (xmlDocObject != null && isSuccess)
                    {
                        node = xmlDocObject.DocumentElement;
                        System.Web.HttpContext.Current.Trace.Warn("xml", xmlResponse);
                        try
                        {
                            nlNodes = node.SelectNodes("TwitterFriends");
                            System.Web.HttpContext.Current.Trace.Warn("nodeList.Count= ", nlNodes.Count.ToString());
                            if (nlNodes.Count > 0)
                            {

                                // The total keeps growing across pages until an empty page ends
                                // the walk and reports it in the audit.
                                totalCount += nlNodes.Count;
                                isDone = false;
                                foreach (XmlNode row in nlNodes)
                                {

                                    if (row.SelectSingleNode("TWITTER_FRIENDS_ID") != null)
                                    {
                                        szFollowing_ID = row.SelectSingleNode("TWITTER_FRIENDS_ID").InnerXml;
                                        szFollowing_ID = szFollowing_ID.Replace("'", "");
                                    }
                                    else
                                    {
                                        szFollowing_ID = "";
                                    }
                                    if (row.SelectSingleNode("NAME") != null)
                                    {
                                        szFollowing_Name = row.SelectSingleNode("NAME").InnerXml;
                                        szFollowing_Name = szFollowing_Name.Replace("'", "");

                                    }
                                    else
                                    {
                                        szFollowing_Name = "";
                                    }
                                    if (row.SelectSingleNode("PICTURE_URL") != null)
                                    {
                                        szImageId = row.SelectSingleNode("PICTURE_URL").InnerXml;
                                        szImageId = szImageId.Replace("'", "");
                                    }
                                    else
                                    {
                                        szImageId = "";
                                    }
                                    if (row.SelectSingleNode("SCREEN_NAME") != null)
                                    {
                                        szFollowing_ScreenName = row.SelectSingleNode("SCREEN_NAME").InnerXml;
                                        szFollowing_ScreenName = szFollowing_ScreenName.Replace("'", "");
                                    }
                                    else
                                    {
                                        szFollowing_ScreenName = "";
                                    }

                                    if (row.SelectSingleNode("ADDRESS") != null)
                                    {
                                        szAddr = row.SelectSingleNode("ADDRESS").InnerXml;
                                        szAddr = szAddr.Replace("'", "");
                                    }
                                    else
                                    {
                                        szAddr = "";
                                    }

                                    if (row.SelectSingleNode("DESCRIPTION") != null)
                                    {
                                        szDesc = row.SelectSingleNode("DESCRIPTION").InnerXml;
                                        szDesc = szDesc.Replace("'", "");
                                    }
                                    else
                                    {
                                        szDesc = "";
                                    }
                                    // Only the name goes through `EncodeFormFieldData` here, after
                                    // the quote removal; the other fields are inserted as they
                                    // are.
                                    szFollowing_Name = CommonObj.EncodeFormFieldData(szFollowing_Name);
                                    szQuery = CONF.GetQueryFromXML("INSERT_SM_TWITTER_FOLLOWING");
                                    szQuery = szQuery.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                                    szQuery = szQuery.Replace("%AUTO_ID%", obj.Auto_ID);
                                    szQuery = szQuery.Replace("%SCREEN_NAME%", obj.Screen_Name);
                                    szQuery = szQuery.Replace("%FOLLOWER_ID%", szFollowing_ID);
                                    szQuery = szQuery.Replace("%FOLLOWER_NAME%", szFollowing_Name);
                                    // The following template uses `%FLW_S_NAME%` for the screen
                                    // name, and it reuses the `%FOLLOWER_ID%` and
                                    // `%FOLLOWER_NAME%` placeholders for the followed account.
                                    szQuery = szQuery.Replace("%FLW_S_NAME%", szFollowing_ScreenName);
                                    szQuery = szQuery.Replace("%IMAGE_ID%", szImageId);
                                    szQuery = szQuery.Replace("%USER_ID%", obj.Screen_Name);
                                    szQuery = szQuery.Replace("%FLW_ADR%", szAddr);
                                    szQuery = szQuery.Replace("%DESCR%", szDesc);
                                    System.Web.HttpContext.Current.Trace.Warn("Follower", szFollowing_ID + "  " + szFollowing_Name + "  " + szFollowing_ScreenName);
                                    db.ExecCommand(szQuery);

                                }
                            }
                            else
                            {
                                // An empty first page is recorded as 20002. An empty later page
                                // records "0" with the total gathered from the earlier pages.
                                if (nCursor <= 1)
                                {
                                    SetAuditInfo(obj, "20002","No Record Found", "0", "0");
                                }
                                else
                                {
                                    SetAuditInfo(obj, "0","", "0", totalCount.ToString());
                                }

                                isDone = true;
                                UpdateLastAccessDate(obj, db);
                                db.CommitTranaction();
                            }
                            nCursor++;
                        }
                        catch (Exception e)
                        {
                            // The walk stops, and the rollback discards the rows from every page
                            // read so far.
                            isDone = true;
                            try
                            {
                                db.RollBackTransaction();
                                SetAuditInfo(obj,"10000","RollBack: " + e.ToString(), "0", "0");
                            }
                            catch (Exception e2)
                            {
                                SetAuditInfo(obj, "10001","Error RollBack: " + e2.ToString(), "0", "0");

                            }
                        }
                    }
                    else
                    {

                        if (nCursor <= 1)
                        {
                            SetAuditInfo(obj, "20002","No Record Found", "0", "0");
                        }
                        else
                        {
                            SetAuditInfo(obj, "0","", "0", totalCount.ToString());
                        }
                        isDone = true;
                        UpdateLastAccessDate(obj, db);
                        db.CommitTranaction();
                        
                    }

                  
                    
                } while (isDone == false);
            }
            catch (Exception e)
            {
                // Code 20004 marks failures outside the page handling. The partial work is still
                // committed when a connection exists.
                SetAuditInfo(obj, "20004",
                    "Service Exception: " + e.ToString(), "0", "0");
                if (db != null)
                {
                    UpdateLastAccessDate(obj, db);
                    db.CommitTranaction();
                }
            }
            finally
            {
                if (db != null)
                {
                    db.CleanUp();
                    db.Dispose();
                }
            }
        }

        // Tweets of the account (Function 43): stored with their mentions by SMSocial.fnGetTwitterHashTags,
        // the full form of this job; the audit counts the tweets it added.
        public void GetTweets(midaLor.SocialMedia.Service objService, Media obj)
        {
            // No transaction is opened here. The storing is done inside `fnGetTwitterHashTags`,
            // and this method only measures its effect.
            obj.CallStartDate = DateTime.Now.ToString();
            // The count before the call is the baseline for counting the new rows.
            long nBefore = CountTweets(obj.Auto_ID);
            obj.SrvStartDate = DateTime.Now.ToString();
            // This call has no catch around it, so an exception from it leaves `obj` without an
            // audit, a last-access update or a `CallEndDate`.
            new midaLor.SMSocial().fnGetTwitterHashTags(obj.Screen_Name, obj.Last_Update, obj.Auto_ID, obj.Email, "", "", "");
            obj.SrvEndDate = DateTime.Now.ToString();
            // Example: 120 rows before and 135 after give 15, which is recorded as success. A
            // difference of 0 or less is recorded as 20002.
            long nStored = CountTweets(obj.Auto_ID) - nBefore;
            if (nStored > 0)
                SetAuditInfo(obj, "0", "", "NULL", nStored.ToString());
            else
                SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
            // This connection uses `CONF.APP_DBENGINE` and `CONF.APP_FTDBCON` rather than the
            // fields set from app settings. It is used only for the last-access update, and no
            // transaction is started on it.
            DBAccess db = new DBAccess(CONF.APP_DBENGINE, CONF.APP_FTDBCON);
            try
            {
                UpdateLastAccessDate(obj, db);
            }
            finally
            {
                // Disposal and the `CallEndDate` stamp both run even if the last-access update
                // throws.
                db.Dispose();
                obj.CallEndDate = DateTime.Now.ToString();
            }
        }

        private long CountTweets(string szAutoId)
        {
            System.Collections.Generic.Dictionary<string, object> dicParams = new System.Collections.Generic.Dictionary<string, object>();
            // A null id is bound as an empty string, so the query still runs and simply matches
            // whatever rows carry that value.
            dicParams.Add("@AUTO_ID", szAutoId ?? "");
            DBReader objReader = new DBReader(CONF.APP_DBENGINE, CONF.APP_FTDBCON, false, CONF.GetQueryFromXML("COUNT_SM_TWITTER_ST"), 0, dicParams);
            // The first column of the first row is read as text and parsed as a long. When no row
            // comes back, the count is 0.
            long nCount = objReader.Read() ? long.Parse(objReader.GetString(0)) : 0;
            // The reader is closed before returning, so each call to `CountTweets` releases its
            // own reader.
            objReader.Close();
            return nCount;
        }
    }
        
}
