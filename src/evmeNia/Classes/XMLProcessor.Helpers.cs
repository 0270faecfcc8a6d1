/*
 * Turns a fetched social-media response into an XmlDocument or an audit record, writes status and
 * last-run times back to the database, and matches collected photo and video URLs against stored
 * rows. getXMLDoc tries two error shapes, then known text markers, and parses only what remains.
 * The audit error code left on the Media object then steers the status placeholders in the
 * last-access updates. BuildSM grows a quoted URL list and an SMPhotos list per item. PushSM looks
 * those URLs up, queuing INSERTs in aSql for new ones and rewriting ids in the SolrRequest objects
 * for known ones. Most methods write to HttpContext.Current's trace, so they expect a live
 * request.
 */
using System;
using System.Collections;
using System.Web;
using System.Xml;
using System.Configuration;
using OA.DB;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net.NetworkInformation;
using System.Net.Mail;

using System.Xml.Serialization;
using midaLor.SocialMedia;

using System.Web.Script.Serialization;
using midaLor.Classes.Solr.Model;

namespace evmeNia.Classes
{
    public partial class XMLProcessor
    {
        /// <summary>
        /// Returns a document only when the text reaches the parse step at the end of the marker
        /// chain. Every earlier outcome records an audit entry through SetAuditInfo, or records
        /// nothing, and returns null. The order of the checks decides which code a body gets when
        /// it matches several markers.
        /// </summary>
        public XmlDocument getXMLDoc(ResponseResult objResponse, Media obj, DBAccess objDataAccess)
        {
            string szRequestId = "";
            string szMessage = "";
            XmlSerializer serializer = null;
            midaLor.Classes.XmlObjects.Error.ERROR1 objError1 = null;
            midaLor.Classes.XmlObjects.Error.ERROR2 objError2 = null;
            XmlDocument szXml = null;

            string strResponse = objResponse.ResponseXML;

            // With no body, only the message text is examined, and this branch always returns
            // null.
            if (strResponse == "" || strResponse == null)
            {
                if (objResponse.RequestId != 0)
                    szRequestId = objResponse.RequestId.ToString();

                szMessage = objResponse.message;
                // A message that fits neither error shape is dropped with no audit entry, because
                // the inner catch is empty.
                if (szMessage != "" && szMessage != null)
                {
                    try
                    {
                        // ERROR1 is tried first. Any deserialization failure falls through to
                        // ERROR2, which carries its id and text in a nested ERROR object.
                        serializer = new XmlSerializer(typeof(midaLor.Classes.XmlObjects.Error.ERROR1));
                        StringReader stream = new StringReader(szMessage);
                        objError1 = (midaLor.Classes.XmlObjects.Error.ERROR1)serializer.Deserialize(stream);
                        SetAuditInfo(obj, objError1.ERROR_ID, objError1.ERROR_DESCRIPTION, "0", "0");
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            serializer = new XmlSerializer(typeof(midaLor.Classes.XmlObjects.Error.ERROR2));
                            StringReader stream = new StringReader(szMessage);
                            objError2 = (midaLor.Classes.XmlObjects.Error.ERROR2)serializer.Deserialize(stream);
                            SetAuditInfo(obj, objError2.ERROR.ERROR_ID, objError2.ERROR.ERROR_MESSAGE, "0", "0");
                        }
                        catch (Exception ex1)
                        { }
                    }
                }
            }
            else
            {
                // The body is encoded before the error-shape attempts, so they and every marker
                // check below see the encoded text. It is encoded a second time just before
                // parsing.
                strResponse = SpecialEncodeFormFieldData(strResponse);

                try
                {
                    serializer = new XmlSerializer(typeof(midaLor.Classes.XmlObjects.Error.ERROR1));
                    StringReader stream = new StringReader(strResponse);
                    objError1 = (midaLor.Classes.XmlObjects.Error.ERROR1)serializer.Deserialize(stream);
                    SetAuditInfo(obj, objError1.ERROR_ID, objError1.ERROR_DESCRIPTION, "0", "0");
                }
                catch (Exception ex)
                {
                    try
                    {
                        serializer = new XmlSerializer(typeof(midaLor.Classes.XmlObjects.Error.ERROR2));
                        StringReader stream = new StringReader(strResponse);
                        objError2 = (midaLor.Classes.XmlObjects.Error.ERROR2)serializer.Deserialize(stream);
                        SetAuditInfo(obj, objError2.ERROR.ERROR_ID, objError2.ERROR.ERROR_MESSAGE, "0", "0");
                    }
                    catch (Exception ex1)
                    {
                        if (objResponse.RequestId != 0)
                            szRequestId = objResponse.RequestId.ToString();

                        szMessage = objResponse.message;
                        // A nonzero RequestId takes this branch. It records 50004 only when the
                        // 'Received' notice is present and otherwise records nothing. Either way,
                        // a body with a request id is never parsed and null is returned.
                        if (szRequestId != "" && szRequestId != null)
                        {
                            if (strResponse != null)
                            {
                                if (strResponse.Contains("Received, will processed in next 24"))
                                {
                                    SetAuditInfo(obj, "50004", "Request #" + szRequestId + " Received, will processed in next 24", "0", "0");
                                }
                            }
                            else
                                SetAuditInfo(obj, "50004", szMessage, "0", "0");
                        }

                        else if (strResponse == "" || strResponse == null || strResponse == "<DocumentElement/>")
                        {
                            SetAuditInfo(obj, "20001", "Empty Response", "0", "0");

                        }

                        else if (obj.Function_ID != FUNC_ID.NW_FEEDS && (strResponse.Contains("No Reecord Found") || strResponse.Contains("No Record Found") || strResponse.Contains("No Records to display") || strResponse == "<FACEBOOK_PHOTOS_DATA />" || strResponse == "<DocumentElement />" || strResponse == "<DocumentElement />" || strResponse == "<WikiHackTeamEmails />" || strResponse.Contains("Not Found") || strResponse == "<ReTweets />"))
                        {

                            SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                        }
                        else if (strResponse.Contains("Bad Request"))
                        {

                            // Checked before the server-failure markers, so a body containing both
                            // 'Bad Request' and a timeout message is recorded as 20003.
                            SetAuditInfo(obj, "20003", "Bad Request", "0", "0");
                        }
                        else if (strResponse.Trim().StartsWith("</"))
                        {
                            // A body that opens with a closing tag cannot parse, so it is recorded
                            // as 20005 instead of being handed to LoadXmlDoc.
                            SetAuditInfo(obj, "20005", "Invalid XML format", "0", "0");
                        }
                        else if (strResponse.Contains("Logged errorId") || strResponse.Contains("Timeout expired") || strResponse.Contains("System.Data.SqlClient.SqlException"))
                        {
                            if (strResponse.Contains("Logged errorId"))
                                SetAuditInfo(obj, "30001", "Empty Response", "0", "0");
                            else if (strResponse.Contains("Timeout expired"))
                                SetAuditInfo(obj, "30002", "Timeout expired", "0", "0");
                            else if (strResponse.Contains("System.Data.SqlClient.SqlException"))
                                SetAuditInfo(obj, "30003", "System.Data.SqlClient.SqlException", "0", "0");
                        }

                        else if (strResponse == "<FACEBOOK_PHOTOS_DATA />" || strResponse == "<DocumentElement />" || strResponse == "<DocumentElement />" || strResponse == "<WikiHackTeamEmails />")
                        {

                            SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                        }
                        else if (strResponse.Contains("No response from instagram") || strResponse.Contains("Logged errorId =") || strResponse.Contains("Bad Request"))
                        {
                            // A body reporting no response from instagram is recorded under 40003.
                            SetAuditInfo(obj, "40003", "System.Data.SqlClient.SqlException", "0", "0");
                        }
                        else if (obj.Function_ID != FUNC_ID.NW_FEEDS && (strResponse.Contains("Not Found") || strResponse == "<ReTweets />"))
                        {
                            SetAuditInfo(obj, "20002", "Not Found", "0", "0");
                        }
                        else if (strResponse.Contains("Received, will processed in next 24"))
                        {
                            // With no request id, the 'Received' and 'not yet processed' notices
                            // keep the full response text as the audit remark under 50004.
                            SetAuditInfo(obj, "50004", strResponse, "0", "0");
                        }
                        else if (strResponse.Contains("not yet processed with StatusId"))
                        {
                            SetAuditInfo(obj, "50004", strResponse, "0", "0");
                        }
                        else if (strResponse == "<DocumentElement><PageDetails></DocumentElement></PageDetails>" || strResponse == "</DocumentElement>")
                        {
                            // These two malformed fragments are recorded as 50005. This is the
                            // only case here that passes "1" as the fourth argument.
                            SetAuditInfo(obj, "50005", "Bad XML format", "1", "0");
                        }
                        else if (strResponse != "" && strResponse != null)
                        {
                            // Text that matched no marker is repaired and parsed. This branch is
                            // the only source of a non-null return value.
                            try
                            {
                                // Ampersand repair, traced on "Tom & Jerry &amp; Co &copy". Spaced
                                // ampersands first become "&amp;". Existing "&amp;" is then hidden
                                // behind a placeholder. Next, any & not starting amp, lt, gt,
                                // quot, apos or a numeric reference with a semicolon is escaped.
                                // Finally the placeholder is restored. The result is "Tom &amp;
                                // Jerry &amp; Co &amp;copy".
                                if (strResponse.Contains(" & "))
                                    strResponse = strResponse.Replace(" & ", " &amp; ");

                                strResponse = strResponse.Replace("&amp;", "#XY@");
                                strResponse = System.Text.RegularExpressions.Regex.Replace(strResponse, "&(?!(amp|lt|gt|quot|apos|#[0-9]+|#x[0-9a-fA-F]+);)", "&amp;");
                                strResponse = strResponse.Replace("#XY@", "&amp;");

                                // Assigned before encoding and parsing, so if either throws, the
                                // caller receives this empty document rather than null.
                                szXml = new XmlDocument();
                                strResponse = SpecialEncodeFormFieldData(strResponse);

                                szXml = LoadXmlDoc(strResponse);

                                System.Web.HttpContext.Current.Trace.Warn("LoadXmlDoc After", strResponse);
                            }

                            catch (Exception ex2)
                            {
                                // Parse errors are only traced; no audit code is recorded for
                                // them.
                                System.Web.HttpContext.Current.Trace.Warn("XML ERROR", ex2.ToString());
                            }

                        }

                    }
                }
            }

            return szXml;
        }


        /// <summary>
        /// Builds and runs, on its own connection and transaction, the query that records a queue's
        /// last run for a function. Functions on the excluded list other than news, tweet search
        /// and YouTube get no query, so nothing runs. Any other function runs the shared query only
        /// if it appears in the CR_Functions setting. The instance value is inserted as given.
        /// </summary>
        public void UpdateNewLastRun(string Function_ID, string instance)
        {
            string strSQL = "";

            if (Function_ID != FUNC_ID.YT_FEEDS && Function_ID != FUNC_ID.TW_RETWEETS && Function_ID != FUNC_ID.INST_USR_COMMENTS && Function_ID != FUNC_ID.WHTS_DTL && Function_ID != FUNC_ID.NW_FEEDS && Function_ID != FUNC_ID.TW_TWEETS_SH && Function_ID != FUNC_ID.TW_DTL_EX && Function_ID != FUNC_ID.TW_DTL_EX1 && Function_ID != FUNC_ID.TW_DTL_EX2)
            {
                string szFunctionIds = "";
                string[] Function_IDs = null;
                // The setting must be present, since its value is split directly. Entries are
                // compared exactly, so spaces around the commas keep an id from matching.
                szFunctionIds = ConfigurationManager.AppSettings["CR_Functions"];
                Function_IDs = szFunctionIds.Split(',');
                bool bfFlag = false;

                foreach (string str in Function_IDs)
                {
                    if (str == Function_ID)
                    {
                        bfFlag = true;
                        break;

                    }
                }
                if (bfFlag)
                {
                    // This query is looked up through Common.GetQueryFromXML with
                    // CONF.APP_CR_QUERY, unlike the feed queries below.
                    strSQL = Common.GetQueryFromXML(CONF.APP_CR_QUERY, "UPDATE_QUEUE_LAST_RUN_PRIORITY");

                    strSQL = strSQL.Replace("%QUEUE_ID%", instance);
                    strSQL = strSQL.Replace("%FUNCTION_ID%", Function_ID);
                }
            }

            else if (Function_ID == FUNC_ID.NW_FEEDS)
            {
                // News, tweet search and YouTube each have their own query, filled here only with
                // the queue id.
                strSQL = CONF.GetQueryFromXML("NEWS_UPDATE_LAST_RUN_PRIORITY");
                strSQL = strSQL.Replace("%QUEUE_ID%", instance);
            }
            else if (Function_ID == FUNC_ID.TW_TWEETS_SH)
            {
                strSQL = CONF.GetQueryFromXML("TWEETS_UPDATE_LAST_RUN_PRIORITY");
                strSQL = strSQL.Replace("%QUEUE_ID%", instance);
            }
            else if (Function_ID == FUNC_ID.YT_FEEDS)
            {
                strSQL = CONF.GetQueryFromXML("YOUTUBE_UPDATE_LAST_RUN_PRIORITY");
                strSQL = strSQL.Replace("%QUEUE_ID%", instance);
            }



            // An empty query means no rule matched, and the method returns without touching the
            // database.
            if (strSQL != "")
            {
                System.Web.HttpContext.Current.Trace.Warn("UpdateNewLastRun");

                DBAccess dBAc = null;

                // Filled again here so the feed queries, which bypass the first branch, also get
                // the function id. For the shared query the placeholder is already gone and this
                // does nothing.
                strSQL = strSQL.Replace("%FUNCTION_ID%", Function_ID);

                System.Web.HttpContext.Current.Trace.Warn("UpdateNewLastRun", strSQL);
                // A fresh connection on APP_FTDBCON is opened instead of using a caller's
                // connection, so this update commits in its own transaction.
                dBAc = new DBAccess(CONF.APP_DBENGINE, CONF.APP_FTDBCON);

                try
                {
                    System.Web.HttpContext.Current.Trace.Warn("Executing Query ");
                    dBAc.BeignTransaction();
                    dBAc.ExecCommand(strSQL);
                    dBAc.CommitTranaction();

                }
                catch (Exception ex)
                {
                    System.Web.HttpContext.Current.Trace.Warn("Error " + ex.ToString());
                    // On failure the transaction is rolled back and the exception rethrown, so
                    // callers see the error. The finally block disposes the connection in every
                    // case.
                    dBAc.RollBackTransaction();
                    throw ex;
                }
                finally
                {
                    dBAc.Dispose();
                }
            }
        }
        /// <summary>
        /// Writes the outcome of one fetch back to its source row: a status code and, on success, a
        /// fresh timestamp. It runs on the caller's objDataAccess and lets that connection's
        /// exceptions propagate, unlike UpdateKeywordsLastAccessDate, which catches them.
        /// </summary>
        public void UpdateLastAccessDate(Media obj, DBAccess objDataAccess)
        {
            string strSQL = "";

            if (obj.Function_ID != FUNC_ID.NW_FEEDS && obj.Function_ID != FUNC_ID.TW_TWEETS_SH && obj.Function_ID != FUNC_ID.YT_FEEDS)
            {
                // Retweet rows are keyed by the quote-escaped Data_ID. Other non-feed functions
                // use the generic processing query.
                if (obj.Function_ID == FUNC_ID.TW_RETWEETS)
                {
                    strSQL = CONF.GetQueryFromXML("UPDATE_TWITTER_RETWEETS");
                    strSQL = strSQL.Replace("%TWEET_ID%", EscapeSqlLiteral(obj.Data_ID));
                }
                else
                    strSQL = CONF.GetQueryFromXML("UPDATE_SM_DATA_PROC");
            }
            else
            {

                // News keywords come from Screen_Name, while tweet search and YouTube keywords
                // come from PostType. Each passes through EscapeSqlLiteral before insertion.
                if (obj.Function_ID == FUNC_ID.NW_FEEDS)
                {
                    strSQL = CONF.GetQueryFromXML("UPDATE_FT_NEWS_LK");
                    strSQL = strSQL.Replace("%KEYWORDS%", EscapeSqlLiteral(obj.Screen_Name));
                }
                else if (obj.Function_ID == FUNC_ID.TW_TWEETS_SH)
                {
                    strSQL = CONF.GetQueryFromXML("UPDATE_FT_TWEETS_LK");
                    strSQL = strSQL.Replace("%KEYWORDS%", EscapeSqlLiteral(obj.PostType));
                }
                else
                {
                    strSQL = CONF.GetQueryFromXML("UPDATE_FT_YOUTUBE_LK");
                    strSQL = strSQL.Replace("%KEYWORDS%", EscapeSqlLiteral(obj.PostType));
                }


            }
            // Schema, Auto_ID and, below, Sm_d_ID and Function_ID are inserted without escaping,
            // so they must not contain quotes.
            strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
            strSQL = strSQL.Replace("%AUTO_ID%", obj.Auto_ID);

            // Any error code other than empty, null or "0" counts as a failure. The code goes into
            // STATUS_ID, and the last-update fragments are cut from the template, so a failed
            // fetch does not set a new timestamp. A fragment such as "LAST_UP=%LAST_UPDATE%,"
            // disappears entirely.
            if ((obj.Audit.ErrorCode != "" && obj.Audit.ErrorCode != null && obj.Audit.ErrorCode != "0"))
            {
                // The remark is prefixed in place on obj.Audit as Screen_Name/Auto_ID/remark.
                // Later readers of the audit see the prefixed text, and a second call prefixes it
                // again.
                obj.Audit.Remark = obj.Screen_Name + "/" + obj.Auto_ID + "/" + obj.Audit.Remark;

                strSQL = strSQL.Replace("%STATUS_ID%", obj.Audit.ErrorCode);
                strSQL = strSQL.Replace("LAST_UP=%LAST_UPDATE%,", "");
                strSQL = strSQL.Replace(",LAST_UP", "");
                strSQL = strSQL.Replace(",%LAST_UPDATE%", "");

                // Feed templates carry a second timestamp placeholder, %LAST_UP%, which is removed
                // the same way.
                if (obj.Function_ID == FUNC_ID.NW_FEEDS || obj.Function_ID == FUNC_ID.TW_TWEETS_SH || obj.Function_ID == FUNC_ID.YT_FEEDS)
                {
                    strSQL = strSQL.Replace("LAST_UP=%LAST_UP%,", "");
                    strSQL = strSQL.Replace(",LAST_UP", "");
                    strSQL = strSQL.Replace(",%LAST_UP%", "");
                }

            }
            else
            {
                // On success the status becomes 0 and the timestamp placeholders become GETDATE(),
                // so the database clock supplies the time.
                strSQL = strSQL.Replace("%STATUS_ID%", "0");
                strSQL = strSQL.Replace("%LAST_UPDATE%", "GETDATE()");

                if (obj.Function_ID == FUNC_ID.NW_FEEDS || obj.Function_ID == FUNC_ID.TW_TWEETS_SH || obj.Function_ID == FUNC_ID.YT_FEEDS)
                {
                    strSQL = strSQL.Replace("%LAST_UP%", "GETDATE()");
                }
            }

            strSQL = strSQL.Replace("%SM_D_ID%", obj.Sm_d_ID);
            strSQL = strSQL.Replace("%FUNCTION_ID%", obj.Function_ID);
            // Priority is reset to 0 on every path through this method.
            strSQL = strSQL.Replace("%PRIORITY%", "0");

            System.Web.HttpContext.Current.Trace.Warn("UPDATE_QUERY", strSQL);
            System.Web.HttpContext.Current.Trace.Warn("strSQL " + strSQL);

            objDataAccess.ExecCommand(strSQL);




            // The invalid-account query is prepared on every call but runs only for error code
            // -9999, and never for retweets or VK album photos.
            string strSQLSMs = CONF.GetQueryFromXML("INVALID_ACCOUNT");

            strSQLSMs = strSQLSMs.Replace("%SM_D_ID%", obj.Sm_d_ID);




            if (obj.Function_ID != FUNC_ID.TW_RETWEETS && obj.Function_ID != FUNC_ID.VK_ALBUM_PHOTOS)
            {
                if (obj.Audit.ErrorCode == "-9999")
                    objDataAccess.ExecCommand(strSQLSMs);
            }


        }


        /// <summary>
        /// Performs the same status update as UpdateLastAccessDate, but for a set of keywords. The
        /// keys value fills %KEYWORDS% unescaped, and any function other than news or tweet search
        /// is treated as YouTube. Database errors are traced and swallowed, so callers cannot tell
        /// whether the update ran.
        /// </summary>
        public void UpdateKeywordsLastAccessDate(Media obj, DBAccess objDataAccess, string keys)
        {
            string strSQL = "";

            if (obj.Function_ID == FUNC_ID.NW_FEEDS)
            {
                int kcount = 0;
                // For news feeds the keyword ids are appended to the incoming keys, comma-joined
                // with no trailing comma: empty keys with ids 4, 7 and 9 give "4,7,9". No
                // separator is placed between the existing keys and the first id. An empty keyword
                // array leaves keys as given.
                foreach (Keyword objKeyword in obj.objKeywords)
                {
                    if (kcount != obj.objKeywords.Length - 1)
                        keys = keys + objKeyword.ID + ",";
                    else
                        keys = keys + objKeyword.ID;
                    kcount++;
                }
                strSQL = CONF.GetQueryFromXML("UPDATE_FT_NEWS_LK");
                strSQL = strSQL.Replace("%KEYWORDS%", keys);
            }
            else if (obj.Function_ID == FUNC_ID.TW_TWEETS_SH)
            {
                strSQL = CONF.GetQueryFromXML("UPDATE_FT_TWEETS_LK");
                strSQL = strSQL.Replace("%KEYWORDS%", keys);
            }
            else
            {
                strSQL = CONF.GetQueryFromXML("UPDATE_FT_YOUTUBE_LK");
                strSQL = strSQL.Replace("%KEYWORDS%", keys);
            }
            strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
            strSQL = strSQL.Replace("%AUTO_ID%", obj.Auto_ID);

            // Status and timestamp placeholders follow the same success and failure rules as in
            // UpdateLastAccessDate.
            if ((obj.Audit.ErrorCode != "" && obj.Audit.ErrorCode != null && obj.Audit.ErrorCode != "0"))
            {
                obj.Audit.Remark = obj.Screen_Name + "/" + obj.Auto_ID + "/" + obj.Audit.Remark;

                strSQL = strSQL.Replace("%STATUS_ID%", obj.Audit.ErrorCode);
                strSQL = strSQL.Replace("LAST_UP=%LAST_UPDATE%,", "");
                strSQL = strSQL.Replace(",LAST_UP", "");
                strSQL = strSQL.Replace(",%LAST_UPDATE%", "");

                if (obj.Function_ID == FUNC_ID.NW_FEEDS || obj.Function_ID == FUNC_ID.TW_TWEETS_SH || obj.Function_ID == FUNC_ID.YT_FEEDS)
                {
                    strSQL = strSQL.Replace("LAST_UP=%LAST_UP%,", "");
                    strSQL = strSQL.Replace(",LAST_UP", "");
                    strSQL = strSQL.Replace(",%LAST_UP%", "");
                }
            }
            else
            {
                strSQL = strSQL.Replace("%STATUS_ID%", "0");
                strSQL = strSQL.Replace("%LAST_UPDATE%", "GETDATE()");
                if (obj.Function_ID == FUNC_ID.NW_FEEDS || obj.Function_ID == FUNC_ID.TW_TWEETS_SH || obj.Function_ID == FUNC_ID.YT_FEEDS)
                {
                    strSQL = strSQL.Replace("%LAST_UP%", "GETDATE()");
                }
            }

            strSQL = strSQL.Replace("%SM_D_ID%", obj.Sm_d_ID);

            strSQL = strSQL.Replace("%FUNCTION_ID%", obj.Function_ID);
            strSQL = strSQL.Replace("%PRIORITY%", "0");

            System.Web.HttpContext.Current.Trace.Warn("UPDATE_QUERY", strSQL);
            System.Web.HttpContext.Current.Trace.Warn("strSQL " + strSQL);

            try
            {
                objDataAccess.ExecCommand(strSQL);

                // The invalid-account follow-up sits inside the same try, so a failure in the
                // first update also skips it.
                string strSQLSMs = CONF.GetQueryFromXML("INVALID_ACCOUNT");
                strSQLSMs = strSQLSMs.Replace("%SM_D_ID%", obj.Sm_d_ID);
                System.Web.HttpContext.Current.Trace.Warn("INVALID_ACCOUNT ", strSQLSMs);
                if (obj.Function_ID != FUNC_ID.TW_RETWEETS && obj.Function_ID != FUNC_ID.VK_ALBUM_PHOTOS)
                {
                    if (obj.Audit.ErrorCode == "-9999")
                        objDataAccess.ExecCommand(strSQLSMs);
                }
            }
            catch(Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn("UpdateKeywordsLastAccessDate", ex.ToString());
            }


        }
        /// <summary>
        /// Appends to aImages, without clearing it, one entry per row from SELECT_SM_PHOTOS_EXISTS.
        /// Column 0 is the external URL and column 1 the id, both read as strings. szExtUrl goes
        /// into the template verbatim; PushSM passes the quoted, comma-separated list built by
        /// BuildSM. The query runs on the class's nDBEngine and gszConnectionString.
        /// </summary>
        public void SelectSMPhotos(string szExtUrl, ref System.Collections.Generic.List<SMPhotos> aImages)
        {
            string strSQL = "";
            strSQL = CONF.GetQueryFromXML("SELECT_SM_PHOTOS_EXISTS");
            strSQL = strSQL.Replace("%1%", szExtUrl);

            System.Web.HttpContext.Current.Trace.Warn("SelectSMPhotos,SELECT_SM_PHOTOS_EXISTS", strSQL);

            DBReader oDbReader = new DBReader(nDBEngine, gszConnectionString, false, strSQL);
            SMPhotos objSM = null;


            while (oDbReader.Read())
            {
                objSM = new SMPhotos();
                objSM.UrlExternal = oDbReader.GetString(0);
                objSM.Id = oDbReader.GetString(1);
                aImages.Add(objSM);
            }
            oDbReader.Close();
            oDbReader.Dispose();
        }
        /// <summary>
        /// Video counterpart of SelectSMPhotos, using SELECT_SM_VIDEOS_EXISTS with the same column
        /// layout.
        /// </summary>
        public void SelectSMVideos(string szExtUrl, ref System.Collections.Generic.List<SMPhotos> aImages)
        {
            string strSQL = "";
            strSQL = CONF.GetQueryFromXML("SELECT_SM_VIDEOS_EXISTS");
            strSQL = strSQL.Replace("%1%", szExtUrl);

            System.Web.HttpContext.Current.Trace.Warn("SelectSMVideos,SELECT_SM_VIDEOS_EXISTS", strSQL);

            DBReader oDbReader = new DBReader(nDBEngine, gszConnectionString, false, strSQL);
            SMPhotos objSM = null;


            while (oDbReader.Read())
            {
                objSM = new SMPhotos();
                objSM.UrlExternal = oDbReader.GetString(0);
                objSM.Id = oDbReader.GetString(1);
                aImages.Add(objSM);
            }
            oDbReader.Close();
            oDbReader.Dispose();
        }

        // Swaps, in the space-separated id list szIds, each whole id that stands as szId in szFirstIds
        // (the list as first read, so an id just swapped in is not swapped again) for szNewId.
        public static string SwapListId(string szFirstIds, string szIds, string szId, string szNewId)
        {
            // Positions come from szFirstIds, so szIds must have at least as many space-separated
            // entries. With both lists "10 11 10", szId "10" and szNewId "55", the result is "55
            // 11 55".
            string[] arrFirst = szFirstIds.Split(' ');
            string[] arrIds = szIds.Split(' ');
            for (int k = 0; k < arrFirst.Length; k++)
                if (arrFirst[k] == szId)
                    arrIds[k] = szNewId;
            return string.Join(" ", arrIds);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit in a quoted SQL literal: O'Neil becomes
        /// O''Neil. Null stays null, and String.Replace with a null replacement removes the
        /// placeholder.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Adds one media URL to the accumulators PushSM expects. szURLS grows as a comma-separated
        /// list of single-quoted, quote-escaped URLs, while the unescaped URL, its id and UniqueId
        /// go into objList. With szFlag "1", nId is also added to szPicUrls, space-separated in the
        /// layout SwapListId splits. Two calls with a, b and ids 5, 6 give szURLS 'a','b' and
        /// szPicUrls "5 6".
        /// </summary>
        public void BuildSM(string szUrl, long nId, string UniqueId, ref string szURLS, ref string szPicUrls, ref List<SMPhotos> objList, string szFlag)
        {
            System.Web.HttpContext.Current.Trace.Warn("BuildSM", "szUrl=" + szUrl + " and nId=" + nId);

            // Whether szPicUrls starts fresh or is appended to depends on szURLS being empty, so
            // the two must start empty together.
            if (szURLS != "" && szURLS != null)
            {
                szURLS = szURLS + ",'" + EscapeSqlLiteral(szUrl) + "'";
                if (szFlag == "1")
                    szPicUrls = szPicUrls + " " + nId.ToString();
            }
            else
            {
                szURLS = "'" + EscapeSqlLiteral(szUrl) + "'";
                if (szFlag == "1")
                    szPicUrls = nId.ToString();
            }

            SMPhotos objSM = new SMPhotos();
            objSM.Id = nId.ToString();
            objSM.UrlExternal = szUrl;
            objSM.UniqueId = UniqueId;
            objList.Add(objSM);
        }

        /// <summary>
        /// szType "1" handles photos; any other value handles videos. URLs in objList that already
        /// have a stored row reuse the stored id. New URLs get an INSERT added to aSql with their
        /// current id; statements are only queued here, not executed. The SolrRequest id lists,
        /// PIC_URL or VIDEO_URL, are then rewritten so matching ids refer to stored rows. Errors in
        /// either stage are traced and swallowed.
        /// </summary>
        public void PushSM(string szURLS, List<SMPhotos> objList, string SMType,
            string szFunctionId, string szQueueId, string szType, 
        ref System.Collections.ArrayList aSql, ref List<SolrRequest> objListSolr)
        {
            System.Web.HttpContext.Current.Trace.Warn("PushSM", "szURLS=" + szURLS + " and SMType=" + SMType +
                " and szFunctionId=" + szFunctionId + " and szQueueId=" + szQueueId + " and szType=" + szType);

            var serializerSolr = new JavaScriptSerializer();

            // The incoming list is serialized to JSON only for the trace.
            var objSolr = serializerSolr.Serialize(objList);
            
            System.Web.HttpContext.Current.Trace.Warn("PushSM,List<SMPhotos>", objSolr);

            System.Collections.Generic.List<SMPhotos> objExistingPhotos = new System.Collections.Generic.List<SMPhotos>();

            if (szType == "1")
            {
                try
                {
                    // If the lookup throws, whatever was read so far stands and every unmatched
                    // URL is treated as new, so each gets an INSERT.
                    SelectSMPhotos(szURLS, ref objExistingPhotos);

                    System.Web.HttpContext.Current.Trace.Warn("PushSM,After SelectSMPhotos ", "Existing Photos count=" + objExistingPhotos.Count);
                    var strExistingPhotos = serializerSolr.Serialize(objExistingPhotos);

                    System.Web.HttpContext.Current.Trace.Warn("PushSM,strExistingPhotos", strExistingPhotos);
                }
                catch (Exception ex)
                {
                    System.Web.HttpContext.Current.Trace.Warn("PushSM,SelectSMPhotos Exception", ex.ToString());

                }
                try
                {
                    System.Collections.Generic.List<SMPhotos> objNewPhotos = new List<SMPhotos>();
                    for (int i = 0; i < objList.Count; i++)
                    {
                        SMPhotos objP = objList[i];
                        SMPhotos objNew = new SMPhotos();
                        SMPhotos objPhoto = objExistingPhotos.Find(
                            delegate(SMPhotos bk)
                            {
                                return bk.UrlExternal == objP.UrlExternal;
                            }
                            );

                        // A known URL takes the stored id. An unknown one gets an INSERT keyed by
                        // its own id, which then stays in the Solr lists unchanged.
                        if (objPhoto != null)
                        {
                            objNew.Id = objPhoto.Id;
                            objNew.UrlExternal = objList[i].UrlExternal;
                            objNew.UniqueId = objList[i].UniqueId;
                            objNewPhotos.Add(objNew);
                        }
                        else
                        {
                            InsertSMPhotos(objList[i].UrlExternal, objList[i].UrlExternal, SMType, szFunctionId, szQueueId, objList[i].Id, ref aSql);
                            objNew.Id = objList[i].Id;
                            objNew.UrlExternal = objList[i].UrlExternal;
                            objNew.UniqueId = objList[i].UniqueId;
                            objNewPhotos.Add(objNew);
                        }
                    }
                    // Each Solr request is matched to objList entries by UniqueId. For each entry
                    // whose URL is already stored, its own id in PIC_URL is replaced by the stored
                    // id. With PIC_URL "1001 1002" and entry 1002 already stored under id 77, the
                    // result is "1001 77".
                    if (objListSolr.Count > 0)
                    {
                        foreach (SolrRequest objSolrRequest in objListSolr)
                        {
                            List<SMPhotos> objExistingPhotosSolr = objList.FindAll(
                                 delegate(SMPhotos bk)
                                 {
                                     return bk.UniqueId == objSolrRequest.UNIQUEID;
                                 }
                                 );

                            string szId = objSolrRequest.PIC_URL;
                            foreach (SMPhotos objP in objExistingPhotosSolr)
                            {
                                if (objP != null)
                                {
                                    SMPhotos objPhoto = objExistingPhotos.Find(
                                    delegate(SMPhotos bk)
                                    {
                                        return bk.UrlExternal == objP.UrlExternal;
                                    }
                                    );

                                    if (objPhoto != null)
                                    {
                                        // An empty or null PIC_URL is left as it is.
                                        if (szId != "" && szId != null)
                                        {
                                            szId = SwapListId(objSolrRequest.PIC_URL, szId, objP.Id, objPhoto.Id);
                                        }
                                    }
                                }
                                else
                                {
                                    System.Web.HttpContext.Current.Trace.Warn("PushSM,Before InsertSMPhotos");

                                }
                            }
                            objSolrRequest.PIC_URL = szId;
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Web.HttpContext.Current.Trace.Warn("PushSM,InsertSMPhotos Exception", ex.ToString());

                }

            }
            else
            {
                System.Collections.Generic.List<SMPhotos> objExistingVideos = new System.Collections.Generic.List<SMPhotos>();

                try
                {

                    // As with photos, a failed lookup leaves the existing list as read so far, and
                    // unmatched videos are treated as new.
                    SelectSMVideos(szURLS, ref objExistingVideos);
                    System.Web.HttpContext.Current.Trace.Warn("PushSM,After SelectSMVideos ", "Existing video count=" + objExistingVideos.Count);
                    var objExistingVideo = serializerSolr.Serialize(objExistingVideos);
                    System.Web.HttpContext.Current.Trace.Warn("PushSM,strExistingVideos", objExistingVideo);
                }
                catch (Exception ex)
                {
                    System.Web.HttpContext.Current.Trace.Warn("PushSM,SelectSMVideos Exception", ex.ToString());

                }

                try
                {

                    System.Collections.Generic.List<SMPhotos> objNewVideos = new List<SMPhotos>();
                    for (int i = 0; i < objList.Count; i++)
                    {
                        SMPhotos objP = objList[i];
                        SMPhotos objNew = new SMPhotos();
                        SMPhotos objVideo = objExistingVideos.Find(
                            delegate(SMPhotos bk)
                            {
                                return bk.UrlExternal == objP.UrlExternal;
                            }
                            );
                        // Unlike the photo branch, only already-stored videos go into
                        // objNewVideos. New ones just get an INSERT queued and keep their own id.
                        if (objVideo != null)
                        {
                            objNew.Id = objVideo.Id;
                            objNew.UrlExternal = objList[i].UrlExternal;
                            objNew.UniqueId = objList[i].UniqueId;
                            var objNewModel = serializerSolr.Serialize(objNew);

                            System.Web.HttpContext.Current.Trace.Warn("PushSM,objNew,objVideo !=null", objNewModel);

                            objNewVideos.Add(objNew);

                        }
                        else
                        {
                            InsertSMVideos(objList[i].UrlExternal, objList[i].UrlExternal, SMType, szFunctionId, szQueueId,objList[i].Id, ref aSql);
                        }

                    }

                    var objNewVideosModel = serializerSolr.Serialize(objNewVideos);

                    System.Web.HttpContext.Current.Trace.Warn("PushSM,objVideoNew", objNewVideosModel);

                    // Here the matching runs from the other side. Stored videos with the request's
                    // UniqueId are looked up in objList by URL to recover the id used in
                    // VIDEO_URL, which is then swapped for the stored id. If objList holds the
                    // same URL twice, the first entry's id is the one swapped.
                    if (objListSolr.Count > 0)
                    {
                        foreach (SolrRequest objSolrRequest in objListSolr)
                        {
                            List<SMPhotos> objExistingPhotosSolr = objNewVideos.FindAll(
                                 delegate(SMPhotos bk)
                                 {
                                     return bk.UniqueId == objSolrRequest.UNIQUEID;
                                 }
                                 );

                            string szId = objSolrRequest.VIDEO_URL;
                            foreach (SMPhotos objP in objExistingPhotosSolr)
                            {
                                 if (objP != null)
                                {
                                     SMPhotos objPhoto = objList.Find(
                                     delegate (SMPhotos bk)
                                     {
                                         return bk.UrlExternal == objP.UrlExternal;
                                     }
                                     );

                                    if (objPhoto != null)
                                    {
                                        if (szId != "" && szId != null)
                                        {
                                            szId = SwapListId(objSolrRequest.VIDEO_URL, szId, objPhoto.Id, objP.Id);
                                        }
                                    }
                                }
                            }
                            objSolrRequest.VIDEO_URL = szId;
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Web.HttpContext.Current.Trace.Warn("PushSM,InsertSMVideos Exception", ex.ToString());

                }
            }
        }

        /// <summary>
        /// Fills INSERT_SM_PHOTOS and appends it to aSql without running it, returning the same
        /// text. Only the two URLs are quote-escaped; %3% is always 0, and the type, function,
        /// queue and id go in as given. On an exception, the partly filled text or an empty string
        /// is returned, and aSql may lack the statement.
        /// </summary>
        public string InsertSMPhotos(string szExtUrl, string szIntUrl, string szSMType,
            string szFunctionId, string szQueueId, string szId, ref System.Collections.ArrayList aSql)
        {
            string strSQL = "";

            try
            {
                strSQL = CONF.GetQueryFromXML("INSERT_SM_PHOTOS");
                strSQL = strSQL.Replace("%1%", EscapeSqlLiteral(szExtUrl));
                strSQL = strSQL.Replace("%2%", EscapeSqlLiteral(szIntUrl));
                strSQL = strSQL.Replace("%3%", "0");
                strSQL = strSQL.Replace("%4%", szSMType);
                strSQL = strSQL.Replace("%5%", szFunctionId);
                strSQL = strSQL.Replace("%6%", szQueueId);
                strSQL = strSQL.Replace("%7%", szId);

                aSql.Add(strSQL);

                System.Web.HttpContext.Current.Trace.Warn("InsertSMPhotos, szInsert", strSQL.ToString());
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn("InsertSMPhotos, exception", ex.ToString());
            }
            return strSQL;
        }

        /// <summary>
        /// Video counterpart of InsertSMPhotos, filling INSERT_SM_VIDEOS with the same placeholder
        /// order.
        /// </summary>
        public string InsertSMVideos(string szExtUrl, string szIntUrl, string szSMType,
            string szFunctionId, string szQueueId, string szId, ref System.Collections.ArrayList aSql)
        {
            string strSQL = "";

            try
            {
                strSQL = CONF.GetQueryFromXML("INSERT_SM_VIDEOS");
                strSQL = strSQL.Replace("%1%", EscapeSqlLiteral(szExtUrl));
                strSQL = strSQL.Replace("%2%", EscapeSqlLiteral(szIntUrl));
                strSQL = strSQL.Replace("%3%", "0");
                strSQL = strSQL.Replace("%4%", szSMType);

                strSQL = strSQL.Replace("%5%", szFunctionId);
                strSQL = strSQL.Replace("%6%", szQueueId);
                strSQL = strSQL.Replace("%7%", szId);
                aSql.Add(strSQL);

                System.Web.HttpContext.Current.Trace.Warn("InsertSMVideos szInsert", strSQL.ToString());
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn("InsertSMVideos exception", ex.ToString());
            }
            return strSQL;
        }


        /// <summary>
        /// Builds a numeric id by concatenating, as decimal text, the milliseconds since the Unix
        /// epoch taken from DateTime.Now (so local time counts), then szFlag, then count. A
        /// 13-digit millisecond value with flag "1" and count 5 gives 15 digits ending in "15",
        /// within the 19 a long holds. Different splits can give the same digits: flag "1" with
        /// count 12 equals flag "11" with count 2.
        /// </summary>
        public long GetID(string szFlag, int count)
        {
            TimeSpan t = (DateTime.Now - new DateTime(1970, 1, 1,0,0,0));
            long szEpoch = (long)t.TotalMilliseconds;

            string szIdUnique = szEpoch.ToString() + szFlag.ToString() + count.ToString();
            System.Web.HttpContext.Current.Trace.Warn("GetID 1 ,szIdUnique=",
               szIdUnique);

            long szId =0;

            try
            {
                szId = Convert.ToInt64(szIdUnique);
                System.Web.HttpContext.Current.Trace.Warn("GetID true,szIdUnique=",
              szId.ToString());
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn("GetID long convert exception=",
              ex.ToString());

                // The catch rebuilds the same text, so a non-numeric flag or an over-long result
                // throws again from here and leaves the method.
                szIdUnique = szEpoch.ToString() + szFlag.ToString() + count.ToString();
                System.Web.HttpContext.Current.Trace.Warn("GetID 2,szIdUnique=",
           szId.ToString());

                szId = Convert.ToInt64(szIdUnique);
            }
            return szId;
        }
        /// <summary>
        /// Removes spaces and returns the Base64 of the UTF-8 bytes: "ab c" becomes "abc" and then
        /// "YWJj". The result may contain +, / and =. On any exception, such as a null input, the
        /// error is traced and the value is returned as it stood.
        /// </summary>
        public string GetSolrUniqueId(string szUniqueID)
        {
   
            try
            {
                szUniqueID = szUniqueID.Replace(" ", "");
                System.Web.HttpContext.Current.Trace.Warn("GetSolrUniqueId",
                 szUniqueID);
                szUniqueID = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(szUniqueID));
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn("GetSolrUniqueId  convert exception=",
                 szUniqueID +" " + ex.ToString());
            }
            return szUniqueID;
        }
        /// <summary>
        /// Concatenates queue id, function id, the same millisecond count as GetID, and nCountId as
        /// decimal text. Queue "3", function "12", a 13-digit millisecond value and count 7 give 17
        /// digits, which fit in a long. Non-numeric or over-long text falls back to a form without
        /// the queue id.
        /// </summary>
        public long GetSolrID(string szFunctionId, int nCountId,string szQueueId)
        {
            TimeSpan t = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0));
            long szEpoch = (long)t.TotalMilliseconds;


            string szIdUnique = szQueueId + szFunctionId   + szEpoch.ToString()  + nCountId.ToString();
            System.Web.HttpContext.Current.Trace.Warn("GetSolrID 1 ,szIdUnique=",
               szIdUnique);

            long szId = 0;

            try
            {
                szId = Convert.ToInt64(szIdUnique);
                System.Web.HttpContext.Current.Trace.Warn("GetSolrID true,szIdUnique=",
              szId.ToString());
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn("GetSolrID long convert exception=",
              ex.ToString());

                // The fallback drops the queue id, so ids from different queues can coincide. If
                // this text also fails to convert, the exception leaves the method.
                szIdUnique = szFunctionId + szEpoch.ToString() + nCountId.ToString();
                szId = Convert.ToInt64(szIdUnique);
                System.Web.HttpContext.Current.Trace.Warn("GetSolrID 2,szIdUnique=",
           szId.ToString());
            }
            return szId;
        }
    }
}
