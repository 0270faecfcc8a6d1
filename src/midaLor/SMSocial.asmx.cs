/*
 * Takes one account id, runs a named query from the SM queries XML for it, and hands each returned
 * row to a fetch routine that asks the SocialMedia client for Facebook posts, photos, details,
 * counts or comments, or for Twitter, Instagram, YouTube or news-feed data, and stores or forwards
 * the answer. Every query is built the same way: %%IDCOND%% gets the id reduced by fnGetSafeID,
 * %%DT%% gets 0, %%FTSM%% gets the schema, and the criteria and country placeholders get the empty
 * strings returned by getCriteria and fnByCountryCriteria. The Facebook entry points collect rows
 * into parallel ArrayLists, and the others collect them as five-string arrays through fnForIdRows.
 * In every case the reader is closed before the first fetch starts. When a query returns no row,
 * ProcessRecEmpty sets the account's status field to "0" and writes an audit record. It opens its
 * own connection from the connection-string and engine fields that each entry point sets on the
 * instance first.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Web.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace midaLor
{
    public partial class SMSocial : SM
    {
        /// <summary>
        /// Returns nothing, and a query failure is rethrown rather than returned as text, unlike
        /// the other Facebook entry points. Columns come as id/date pairs for five groups (0/1,
        /// 2/3, 4/5, 6/7, 8/9), and all groups share column 10 (auto id), 11 (e-mail), 12 (M_ID)
        /// and 13 (comment id). One row may fill several groups: a row with column 0 = "A" and
        /// column 4 = "B" adds A to the arFacebook lists and B to the Event lists, each with the
        /// same auto id, e-mail and M_ID.
        /// </summary>
        [WebMethod]
        public void fnGetFB_PST_ID(string strId)
        {
            System.Web.HttpContext.Current.Trace.Warn("Start fnGetFB_PST_ID");
            string strFBPSTQuery = "";
            string strLastUpdatedDate = "";
            // These fields are set again on every call because ProcessRecEmpty later opens its own
            // connection from them. A DATABASEENGINE value that int.Parse can't read throws here,
            // before the try, and goes straight to the caller.
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            // Each group has its own parallel lists (id, date, auto id, e-mail, M_ID, comment id).
            // A group's block below adds exactly one entry to each of its lists, so index x means
            // the same row in all of them, and the call loops at the end rely on this.
            ArrayList arFacebookIDs = new ArrayList();
            ArrayList arFacebookLastUpdDates = new ArrayList();
            ArrayList arFacebookWallIDs = new ArrayList();
            ArrayList arFacebookWallLastUpdDates = new ArrayList();
            ArrayList arFacebookEventIDs = new ArrayList();
            ArrayList arFacebookEventLastUpdDates = new ArrayList();

            ArrayList arFacebookEventAutoIDs = new ArrayList();
            ArrayList arFacebookEventEmails = new ArrayList();
            ArrayList arFacebookWallAutoIDs = new ArrayList();
            ArrayList arFacebookWallEmails = new ArrayList();

            ArrayList arFacebookAutoIDs = new ArrayList();
            ArrayList arFacebookEmails = new ArrayList();
            ArrayList arFacebookMIDs = new ArrayList();


            ArrayList arFacebookNotePageIDs = new ArrayList();
            ArrayList arFacebookNotePageLastUpdDates = new ArrayList();
            ArrayList arFacebookWallMIDs = new ArrayList();
            ArrayList arFacebookNotePageMIDs = new ArrayList();
            ArrayList arFacebookNotePageAutoIDs = new ArrayList();
            ArrayList arFacebookNotePageEmails = new ArrayList();

            ArrayList arFacebookTrackPageIDs = new ArrayList();
            ArrayList arFacebookTrackPageLastUpdDates = new ArrayList();
            ArrayList arFacebookEventMIDs = new ArrayList();
            ArrayList arFacebookTrackPageMIDs = new ArrayList();
            ArrayList arFacebookTrackPageAutoIDs = new ArrayList();
            ArrayList arFacebookTrackPageEmails = new ArrayList();

            ArrayList arFacebookCommIDs = new ArrayList();
            ArrayList arFacebookWallCommIDs = new ArrayList();
            ArrayList arFacebookEventCommIDs = new ArrayList();
            ArrayList arFacebookNotePageCommIDs = new ArrayList();
            ArrayList arFacebookTrackPageCommIDs = new ArrayList();

            // This is the fallback date for any group whose own date column is null or empty.
            strLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            strFBPSTQuery = evmeNia.Common.GetQueryFromXML(strSMQueriesFilePath, "SELECT_SM_FB_ID_PST");

            // fnGetSafeID leaves only plain digits or NULL, so no other text from the caller
            // reaches the SQL. For example, " 42" becomes " AND FM.AUTO_ID = 42".
            strFBPSTQuery = strFBPSTQuery.Replace("%%IDCOND%%", " AND FM.AUTO_ID = " + fnGetSafeID(strId));
            strFBPSTQuery = strFBPSTQuery.Replace("%%DT%%", "0");
            strFBPSTQuery = strFBPSTQuery.Replace("%%FTSM%%", FTSM_SCHEMA);
            // getCriteria and fnByCountryCriteria both return "", so these two placeholders drop
            // out of the query text. "28" is only the function code handed to getCriteria.
            strFBPSTQuery = strFBPSTQuery.Replace("%%CRITERIA%%", getCriteria(strInstanceID, "28", strId));
            strFBPSTQuery = strFBPSTQuery.Replace("%%CNTR%%", fnByCountryCriteria(strId));

            // This holds the reader's record count, not the number of ids kept. If rows come back
            // but all their id columns are empty, ncnt is still above 0, so ProcessRecEmpty is
            // skipped and nothing is fetched.
            int ncnt = 0;

            System.Web.HttpContext.Current.Trace.Warn("SELECT_SM_FB_ID_PST: " + strFBPSTQuery);
            OA.DB.DBReader dbReader = null;
            try
            {
                dbReader = new OA.DB.DBReader(nDBEngine, gszConnectionString, false, strFBPSTQuery);
                // Rows are read only when RecordsCount reports some. Otherwise ncnt stays 0 and
                // the empty path after the try runs.
                if (dbReader.RecordsCount > 0)
                {
                    ncnt = dbReader.RecordsCount;
                    while (dbReader.Read())
                    {
                        // The comment id (column 13, "" when empty) is shared the same way: each
                        // group the row fills keeps it in its own list, in step with its ids.
                        string strCommID = "";
                        if (!dbReader.IsDBNull(13) && dbReader.GetString(13) != "")
                            strCommID = dbReader.GetString(13);

                        // Main group, columns 0 and 1. A null or empty id skips the whole block,
                        // so none of this group's lists grows for the row.
                        if (!dbReader.IsDBNull(0) && dbReader.GetString(0) != "")
                        {
                            arFacebookIDs.Add(dbReader.GetString(0));
                            // A missing date takes strLastUpdatedDate, which keeps the date list
                            // as long as the id list.
                            if (!dbReader.IsDBNull(1) && dbReader.GetString(1) != "")
                                arFacebookLastUpdDates.Add(dbReader.GetString(1));
                            else
                                arFacebookLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookAutoIDs.Add("");
                            // Columns 10 and 11 fall back to "" rather than the configured date, so
                            // they stay in step with the ids. They are stored only when the id in
                            // the same row is present.
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookEmails.Add("");

                            arFacebookMIDs.Add(dbReader.GetString(12));
                            arFacebookCommIDs.Add(strCommID);
                        }

                        // Columns 2 and 3 fill the Wall lists under the same rules as the main
                        // group. The id is also written to the trace.
                        if (!dbReader.IsDBNull(2) && dbReader.GetString(2) != "")
                        {
                            System.Web.HttpContext.Current.Trace.Warn(dbReader.GetString(2));
                            arFacebookWallIDs.Add(dbReader.GetString(2));
                            if (!dbReader.IsDBNull(3) && dbReader.GetString(3) != "")
                                arFacebookWallLastUpdDates.Add(dbReader.GetString(3));
                            else
                                arFacebookWallLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookWallAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookWallAutoIDs.Add("");
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookWallEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookWallEmails.Add("");

                            arFacebookWallMIDs.Add(dbReader.GetString(12));
                            arFacebookWallCommIDs.Add(strCommID);

                        }

                        // Columns 4 and 5 fill the Event lists, again sharing columns 10 to 13 of
                        // the same row.
                        if (!dbReader.IsDBNull(4) && dbReader.GetString(4) != "")
                        {
                            System.Web.HttpContext.Current.Trace.Warn(dbReader.GetString(4));
                            arFacebookEventIDs.Add(dbReader.GetString(4));
                            if (!dbReader.IsDBNull(5) && dbReader.GetString(5) != "")
                                arFacebookEventLastUpdDates.Add(dbReader.GetString(5));
                            else
                                arFacebookEventLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookEventAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookEventAutoIDs.Add("");
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookEventEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookEventEmails.Add("");

                            arFacebookEventMIDs.Add(dbReader.GetString(12));
                            arFacebookEventCommIDs.Add(strCommID);

                        }

                        // Columns 6 and 7 fill the NotePage lists.
                        if (!dbReader.IsDBNull(6) && dbReader.GetString(6) != "")
                        {
                            System.Web.HttpContext.Current.Trace.Warn(dbReader.GetString(6));
                            arFacebookNotePageIDs.Add(dbReader.GetString(6));
                            if (!dbReader.IsDBNull(7) && dbReader.GetString(7) != "")
                                arFacebookNotePageLastUpdDates.Add(dbReader.GetString(7));
                            else
                                arFacebookNotePageLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookNotePageAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookNotePageAutoIDs.Add("");
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookNotePageEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookNotePageEmails.Add("");

                            arFacebookNotePageMIDs.Add(dbReader.GetString(12));
                            arFacebookNotePageCommIDs.Add(strCommID);

                        }

                        // Columns 8 and 9 fill the TrackPage lists.
                        if (!dbReader.IsDBNull(8) && dbReader.GetString(8) != "")
                        {
                            System.Web.HttpContext.Current.Trace.Warn(dbReader.GetString(8));
                            arFacebookTrackPageIDs.Add(dbReader.GetString(8));
                            if (!dbReader.IsDBNull(9) && dbReader.GetString(9) != "")
                                arFacebookTrackPageLastUpdDates.Add(dbReader.GetString(9));
                            else
                                arFacebookTrackPageLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookTrackPageAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookTrackPageAutoIDs.Add("");
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookTrackPageEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookTrackPageEmails.Add("");

                            arFacebookTrackPageMIDs.Add(dbReader.GetString(12));
                            arFacebookTrackPageCommIDs.Add(strCommID);

                        }
                    }
                }
            }
            catch (Exception Err)
            {
                System.Web.HttpContext.Current.Trace.Write("XML=", Err.Message);
                string strErrorMsg = "GET Public FB ERROR for  " + Err.Message;
                int errType = 901;
                int notFoundErrType = 913;
                // A failed query fetches and marks nothing; the error goes on to the caller.
                throw;
            }
            finally
            {
                // This runs whether the read succeeded or threw. The reader is therefore released
                // before any fetch starts, and also before a rethrown exception leaves the method.
                if (dbReader != null)
                {
                    dbReader.Dispose();
                    dbReader.Close();
                }
            }

            // Only a result with no rows at all marks the account: status field FB_PST_ID gets
            // "0", audited as FB POST.
            if (ncnt == 0)
                ProcessRecEmpty("FB_PST_ID", strId, "0", "FB POST");
            else
            {
                // Groups are fetched in a fixed order: TrackPage, NotePage, Event, Wall, then
                // main. Each passes its own type code ("", "2", "3", "4", "5") and its comment
                // ids. These calls are outside the try, so an exception from fnGetFacebookPosts
                // stops the remaining pages and reaches the caller.
                int x;
                for (x = 0; x < arFacebookTrackPageIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookTrackPageIDs[x].ToString());
                    // The type code "" marks the TrackPage group. It becomes the job's PostType
                    // inside fnGetFacebookPosts.
                    fnGetFacebookPosts(arFacebookTrackPageIDs[x].ToString(), arFacebookTrackPageLastUpdDates[x].ToString(), arFacebookTrackPageAutoIDs[x].ToString(), arFacebookTrackPageEmails[x].ToString(), arFacebookTrackPageMIDs[x].ToString(), "", arFacebookTrackPageCommIDs[x].ToString());
                }
                x = 0;
                for (x = 0; x < arFacebookNotePageIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookNotePageIDs[x].ToString());
                    fnGetFacebookPosts(arFacebookNotePageIDs[x].ToString(), arFacebookNotePageLastUpdDates[x].ToString(), arFacebookNotePageAutoIDs[x].ToString(), arFacebookNotePageEmails[x].ToString(), arFacebookNotePageMIDs[x].ToString(), "2", arFacebookNotePageCommIDs[x].ToString());
                }
                x = 0;
                for (x = 0; x < arFacebookEventIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookEventIDs[x].ToString());
                    fnGetFacebookPosts(arFacebookEventIDs[x].ToString(), arFacebookEventLastUpdDates[x].ToString(), arFacebookEventAutoIDs[x].ToString(), arFacebookEventEmails[x].ToString(), arFacebookEventMIDs[x].ToString(), "3", arFacebookEventCommIDs[x].ToString());
                }
                x = 0;
                for (x = 0; x < arFacebookWallIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookWallIDs[x].ToString());
                    // Wall ids go out with type code "4", just before the main group.
                    fnGetFacebookPosts(arFacebookWallIDs[x].ToString(), arFacebookWallLastUpdDates[x].ToString(), arFacebookWallAutoIDs[x].ToString(), arFacebookWallEmails[x].ToString(), arFacebookWallMIDs[x].ToString(), "4", arFacebookWallCommIDs[x].ToString());
                }
                x = 0;
                for (x = 0; x < arFacebookIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookIDs[x].ToString());
                    // The main group goes last, with type code "5".
                    fnGetFacebookPosts(arFacebookIDs[x].ToString(), arFacebookLastUpdDates[x].ToString(), arFacebookAutoIDs[x].ToString(), arFacebookEmails[x].ToString(), arFacebookMIDs[x].ToString(), "5", arFacebookCommIDs[x].ToString());
                }

            }
            System.Web.HttpContext.Current.Trace.Warn("End fnGetFB_PST_ID");

        }

        /// <summary>
        /// Same column layout and group order as fnGetFB_PST_ID, but without the comment-id column.
        /// It uses criteria code "35" and calls fnGetFacebookPhotos. It returns "1" when it
        /// finishes, or the exception text when the query fails, so a caller must compare the
        /// answer with "1".
        /// </summary>
        [WebMethod]
        public string fnGetFB_PH_ID(string strId)
        {
            string strFBQuery = "";
            string strLastUpdatedDate = "";
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            System.Web.HttpContext.Current.Trace.Warn("Start fnGetFB_PH_ID");
            ArrayList arFacebookIDs = new ArrayList();
            ArrayList arFacebookLastUpdDates = new ArrayList();
            ArrayList arFacebookWallIDs = new ArrayList();
            ArrayList arFacebookWallLastUpdDates = new ArrayList();
            ArrayList arFacebookEventIDs = new ArrayList();
            ArrayList arFacebookEventLastUpdDates = new ArrayList();

            ArrayList arFacebookEventAutoIDs = new ArrayList();
            ArrayList arFacebookEventEmails = new ArrayList();
            ArrayList arFacebookWallAutoIDs = new ArrayList();
            ArrayList arFacebookWallEmails = new ArrayList();

            ArrayList arFacebookAutoIDs = new ArrayList();
            ArrayList arFacebookEmails = new ArrayList();
            ArrayList arFacebookMIDs = new ArrayList();


            ArrayList arFacebookNotePageIDs = new ArrayList();
            ArrayList arFacebookNotePageLastUpdDates = new ArrayList();
            ArrayList arFacebookWallMIDs = new ArrayList();
            ArrayList arFacebookNotePageMIDs = new ArrayList();
            ArrayList arFacebookNotePageAutoIDs = new ArrayList();
            ArrayList arFacebookNotePageEmails = new ArrayList();

            ArrayList arFacebookTrackPageIDs = new ArrayList();
            ArrayList arFacebookTrackPageLastUpdDates = new ArrayList();
            ArrayList arFacebookEventMIDs = new ArrayList();
            ArrayList arFacebookTrackPageMIDs = new ArrayList();
            ArrayList arFacebookTrackPageAutoIDs = new ArrayList();
            ArrayList arFacebookTrackPageEmails = new ArrayList();

            strLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            // SELECT_SM_FB_ID_PH is read with the same column positions 0 to 12 as the post query.
            strFBQuery = evmeNia.Common.GetQueryFromXML(strSMQueriesFilePath, "SELECT_SM_FB_ID_PH");
            strFBQuery = strFBQuery.Replace("%%IDCOND%%", " AND FM.AUTO_ID = " + fnGetSafeID(strId));
            strFBQuery = strFBQuery.Replace("%%DT%%", "0");
            strFBQuery = strFBQuery.Replace("%%FTSM%%", FTSM_SCHEMA);
            strFBQuery = strFBQuery.Replace("%%CRITERIA%%", getCriteria(strInstanceID, "35", strId));
            strFBQuery = strFBQuery.Replace("%%CNTR%%", fnByCountryCriteria(strId));

            int ncnt = 0;

            System.Web.HttpContext.Current.Trace.Warn("SELECT_SM_FB_ID_PH: " + strFBQuery);
            OA.DB.DBReader dbReader = null;
            try
            {
                dbReader = new OA.DB.DBReader(nDBEngine, gszConnectionString, false, strFBQuery);
                if (dbReader.RecordsCount > 0)
                {
                    ncnt = dbReader.RecordsCount;
                    while (dbReader.Read())
                    {
                        // Main group first. The other four groups follow with the same skip and
                        // fallback rules as in fnGetFB_PST_ID.
                        if (!dbReader.IsDBNull(0) && dbReader.GetString(0) != "")
                        {
                            arFacebookIDs.Add(dbReader.GetString(0));
                            if (!dbReader.IsDBNull(1) && dbReader.GetString(1) != "")
                                arFacebookLastUpdDates.Add(dbReader.GetString(1));
                            else
                                arFacebookLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookAutoIDs.Add("");
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookEmails.Add("");

                            arFacebookMIDs.Add(dbReader.GetString(12));
                        }
                        if (!dbReader.IsDBNull(2) && dbReader.GetString(2) != "")
                        {
                            arFacebookWallIDs.Add(dbReader.GetString(2));
                            if (!dbReader.IsDBNull(3) && dbReader.GetString(3) != "")
                                arFacebookWallLastUpdDates.Add(dbReader.GetString(3));
                            else
                                arFacebookWallLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookWallAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookWallAutoIDs.Add("");
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookWallEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookWallEmails.Add("");

                            arFacebookWallMIDs.Add(dbReader.GetString(12));

                        }

                        if (!dbReader.IsDBNull(4) && dbReader.GetString(4) != "")
                        {
                            arFacebookEventIDs.Add(dbReader.GetString(4));
                            if (!dbReader.IsDBNull(5) && dbReader.GetString(5) != "")
                                arFacebookEventLastUpdDates.Add(dbReader.GetString(5));
                            else
                                arFacebookEventLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookEventAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookEventAutoIDs.Add("");
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookEventEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookEventEmails.Add("");

                            arFacebookEventMIDs.Add(dbReader.GetString(12));

                        }

                        if (!dbReader.IsDBNull(6) && dbReader.GetString(6) != "")
                        {
                            arFacebookNotePageIDs.Add(dbReader.GetString(6));
                            if (!dbReader.IsDBNull(7) && dbReader.GetString(7) != "")
                                arFacebookNotePageLastUpdDates.Add(dbReader.GetString(7));
                            else
                                arFacebookNotePageLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookNotePageAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookNotePageAutoIDs.Add("");
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookNotePageEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookNotePageEmails.Add("");

                            arFacebookNotePageMIDs.Add(dbReader.GetString(12));

                        }

                        if (!dbReader.IsDBNull(8) && dbReader.GetString(8) != "")
                        {
                            arFacebookTrackPageIDs.Add(dbReader.GetString(8));
                            if (!dbReader.IsDBNull(9) && dbReader.GetString(9) != "")
                                arFacebookTrackPageLastUpdDates.Add(dbReader.GetString(9));
                            else
                                arFacebookTrackPageLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arFacebookTrackPageAutoIDs.Add(dbReader.GetString(10));
                            else
                                arFacebookTrackPageAutoIDs.Add("");
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arFacebookTrackPageEmails.Add(dbReader.GetString(11));
                            else
                                arFacebookTrackPageEmails.Add("");

                            arFacebookTrackPageMIDs.Add(dbReader.GetString(12));

                        }

                    }
                }
            }
            catch (Exception Err)
            {

                System.Web.HttpContext.Current.Trace.Write("fnGetFB_PH_ID Error=", Err.Message);
                string strErrorMsg = "GET Public FB ERROR for  " + Err.Message;
                int errType = 901;
                int notFoundErrType = 913;
                // The message is returned instead of rethrown. The finally block still closes the
                // reader, and no status is set.
                return Err.Message;
            }
            finally
            {
                if (dbReader != null)
                {
                    dbReader.Dispose();
                    dbReader.Close();
                }
            }

            // Status field FB_PH_ST_ID gets "0" only when the query returned no row at all.
            if (ncnt == 0)
                ProcessRecEmpty("FB_PH_ST_ID", strId, "0", "FB PHOTO");
            else
            {
                // Photos are fetched per group in the order TrackPage, NotePage, Event, Wall,
                // main. An exception inside fnGetFacebookPhotos's try is caught and audited there,
                // so the loop moves on to the next page.
                int x;
                for (x = 0; x < arFacebookTrackPageIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookTrackPageIDs[x].ToString());
                    fnGetFacebookPhotos(arFacebookTrackPageIDs[x].ToString(), arFacebookTrackPageLastUpdDates[x].ToString(), arFacebookTrackPageAutoIDs[x].ToString(), arFacebookTrackPageEmails[x].ToString(), arFacebookTrackPageMIDs[x].ToString(), "");
                }
                x = 0;
                for (x = 0; x < arFacebookNotePageIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookNotePageIDs[x].ToString());
                    fnGetFacebookPhotos(arFacebookNotePageIDs[x].ToString(), arFacebookNotePageLastUpdDates[x].ToString(), arFacebookNotePageAutoIDs[x].ToString(), arFacebookNotePageEmails[x].ToString(), arFacebookNotePageMIDs[x].ToString(), "2");
                }
                x = 0;
                for (x = 0; x < arFacebookEventIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookEventIDs[x].ToString());
                    fnGetFacebookPhotos(arFacebookEventIDs[x].ToString(), arFacebookEventLastUpdDates[x].ToString(), arFacebookEventAutoIDs[x].ToString(), arFacebookEventEmails[x].ToString(), arFacebookEventMIDs[x].ToString(), "3");
                }
                x = 0;
                for (x = 0; x < arFacebookWallIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookWallIDs[x].ToString());
                    fnGetFacebookPhotos(arFacebookWallIDs[x].ToString(), arFacebookWallLastUpdDates[x].ToString(), arFacebookWallAutoIDs[x].ToString(), arFacebookWallEmails[x].ToString(), arFacebookWallMIDs[x].ToString(), "4");
                }
                x = 0;
                for (x = 0; x < arFacebookIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook=", arFacebookIDs[x].ToString());
                    fnGetFacebookPhotos(arFacebookIDs[x].ToString(), arFacebookLastUpdDates[x].ToString(), arFacebookAutoIDs[x].ToString(), arFacebookEmails[x].ToString(), arFacebookMIDs[x].ToString(), "5");
                }
            }
            System.Web.HttpContext.Current.Trace.Warn("End fnGetFB_PH_ID");
            // This is reached only when the query succeeded, whether or not any page was fetched.
            return "1";
        }

        /// <summary>
        /// Single-group variant: columns 0 to 4 hold id, date, auto id, e-mail and M_ID. Each kept
        /// row leads to one fnGetFacebookDetails call, with criteria code "20".
        /// </summary>
        [WebMethod]
        public string fnGetFB_DTL_ID(string strId)
        {
            string strFBQuery = "";
            string strLastUpdatedDate = "";
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            System.Web.HttpContext.Current.Trace.Warn("Start fnGetFB_DTL_ID");
            ArrayList arFacebookIDs = new ArrayList();
            ArrayList arFacebookLastUpdDates = new ArrayList();
            ArrayList arFacebookAutoIDs = new ArrayList();
            ArrayList arFacebookEmails = new ArrayList();
            ArrayList arFacebookMIDs = new ArrayList();


            strLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            strFBQuery = evmeNia.Common.GetQueryFromXML(strSMQueriesFilePath, "SELECT_SM_FB_ID_DTL");
            strFBQuery = strFBQuery.Replace("%%IDCOND%%", " AND FM.AUTO_ID = " + fnGetSafeID(strId));
            strFBQuery = strFBQuery.Replace("%%DT%%", "0");
            strFBQuery = strFBQuery.Replace("%%FTSM%%", FTSM_SCHEMA);
            strFBQuery = strFBQuery.Replace("%%CRITERIA%%", getCriteria(strInstanceID, "20", strId));
            strFBQuery = strFBQuery.Replace("%%CNTR%%", fnByCountryCriteria(strId));

            int ncnt = 0;
            System.Web.HttpContext.Current.Trace.Warn("SELECT_SM_FB_ID_DTL: " + strFBQuery);
            OA.DB.DBReader dbReader = null;
            try
            {
                dbReader = new OA.DB.DBReader(nDBEngine, gszConnectionString, false, strFBQuery);
                if (dbReader.RecordsCount > 0)
                {
                    ncnt = dbReader.RecordsCount;

                    while (dbReader.Read())
                    {
                        // A row with a null or empty id is skipped. The other four lists grow only
                        // inside this block, so all five stay the same length.
                        if (!dbReader.IsDBNull(0) && dbReader.GetString(0) != "")
                        {
                            arFacebookIDs.Add(dbReader.GetString(0));

                            // A missing date again falls back to LASTUPDATEDDATE, which keeps
                            // arFacebookLastUpdDates the same length as arFacebookIDs.
                            if (!dbReader.IsDBNull(1) && dbReader.GetString(1) != "")
                                arFacebookLastUpdDates.Add(dbReader.GetString(1));
                            else
                                arFacebookLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(2) && dbReader.GetString(2) != "")
                                arFacebookAutoIDs.Add(dbReader.GetString(2));
                            else
                                arFacebookAutoIDs.Add("");
                            if (!dbReader.IsDBNull(3) && dbReader.GetString(3) != "")
                                arFacebookEmails.Add(dbReader.GetString(3));
                            else
                                arFacebookEmails.Add("");

                            arFacebookMIDs.Add(dbReader.GetString(4));

                        }

                        
                    }
                }
            }
            catch (Exception Err)
            {
                System.Web.HttpContext.Current.Trace.Write("fnGetFB_DTL_ID error=", Err.Message);
                string strErrorMsg = "GET Public FB ERROR for  " + Err.Message;
                int errType = 901;
                int notFoundErrType = 913;
                // A query failure returns its message. Nothing is fetched, and FB_DT_ID is left as
                // it was.
                return Err.Message;
            }
            finally
            {
                if (dbReader != null)
                {
                    dbReader.Dispose();
                    dbReader.Close();
                }
            }

            // FB_DT_ID is set to "0" when no row came back.
            if (ncnt == 0)
                ProcessRecEmpty("FB_DT_ID", strId, "0", "FB DETAIL");
            else
            {
                int x;
                for (x = 0; x < arFacebookIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook DETAILS =", arFacebookIDs[x].ToString());
                    // No try surrounds this loop, so an exception from fnGetFacebookDetails ends
                    // the loop and leaves the method.
                    fnGetFacebookDetails(arFacebookIDs[x].ToString(), arFacebookLastUpdDates[x].ToString(), arFacebookAutoIDs[x].ToString(), arFacebookEmails[x].ToString(), arFacebookMIDs[x].ToString(),"");
                }
            }
            System.Web.HttpContext.Current.Trace.Warn("End fnGetFB_DTL_ID");
            return "1";
        }

        /// <summary>
        /// Same shape as fnGetFB_DTL_ID, including criteria code "20". Each kept row goes to
        /// fnGetFacebookCount instead, and an empty result marks field FB_ST_ID.
        /// </summary>
        [WebMethod]
        public string fnGetFB_CNT_ID(string strId)
        {
            string strFBQuery = "";
            string strLastUpdatedDate = "";
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            ArrayList arFacebookIDs = new ArrayList();
            ArrayList arFacebookLastUpdDates = new ArrayList();
            ArrayList arFacebookAutoIDs = new ArrayList();
            ArrayList arFacebookEmails = new ArrayList();
            ArrayList arFacebookMIDs = new ArrayList();


            strLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            strFBQuery = evmeNia.Common.GetQueryFromXML(strSMQueriesFilePath, "SELECT_SM_FB_ID_CNT");
            strFBQuery = strFBQuery.Replace("%%IDCOND%%", " AND FM.AUTO_ID = " + fnGetSafeID(strId));
            strFBQuery = strFBQuery.Replace("%%DT%%", "0");
            strFBQuery = strFBQuery.Replace("%%FTSM%%", FTSM_SCHEMA);
            strFBQuery = strFBQuery.Replace("%%CRITERIA%%", getCriteria(strInstanceID, "20", strId));
            strFBQuery = strFBQuery.Replace("%%CNTR%%", fnByCountryCriteria(strId));

            int ncnt = 0;
            System.Web.HttpContext.Current.Trace.Warn("SELECT_SM_FB_ID_CNT: " + strFBQuery);
            OA.DB.DBReader dbReader = null;
            try
            {
                dbReader = new OA.DB.DBReader(nDBEngine, gszConnectionString, false, strFBQuery);
                if (dbReader.RecordsCount > 0)
                {
                    ncnt = dbReader.RecordsCount;

                    while (dbReader.Read())
                    {
                        if (!dbReader.IsDBNull(0) && dbReader.GetString(0) != "")
                        {
                            arFacebookIDs.Add(dbReader.GetString(0));

                            if (!dbReader.IsDBNull(1) && dbReader.GetString(1) != "")
                                arFacebookLastUpdDates.Add(dbReader.GetString(1));
                            else
                                arFacebookLastUpdDates.Add(strLastUpdatedDate);

                            if (!dbReader.IsDBNull(2) && dbReader.GetString(2) != "")
                                arFacebookAutoIDs.Add(dbReader.GetString(2));
                            else
                                arFacebookAutoIDs.Add("");
                            if (!dbReader.IsDBNull(3) && dbReader.GetString(3) != "")
                                arFacebookEmails.Add(dbReader.GetString(3));
                            else
                                arFacebookEmails.Add("");

                            arFacebookMIDs.Add(dbReader.GetString(4));

                        }
                    }
                }
            }
            catch (Exception Err)
            {
                System.Web.HttpContext.Current.Trace.Write("XML=", Err.Message);
                string strErrorMsg = "GET Public FB ERROR for  " + Err.Message;
                int errType = 901;
                int notFoundErrType = 913;
                return Err.Message;
            }
            finally
            {
                // The reader is closed here, before the first count request.
                if (dbReader != null)
                    dbReader.Close();
            }

            if (ncnt == 0)
                ProcessRecEmpty("FB_ST_ID", strId, "0", "FB COUNT");
            else
            {
                int x;
                for (x = 0; x < arFacebookIDs.Count; x++)
                {
                    System.Web.HttpContext.Current.Trace.Write("faceboook COUNT =", arFacebookIDs[x].ToString());
                    // fnGetFacebookCount asks only by screen name, so the date passed from column
                    // 1 does not narrow the request.
                    fnGetFacebookCount(arFacebookIDs[x].ToString(), arFacebookLastUpdDates[x].ToString(), arFacebookAutoIDs[x].ToString(), arFacebookEmails[x].ToString(), arFacebookMIDs[x].ToString(),"");
                }
            }
            return "1";
        }

        /// <summary>
        /// Fetches comments for the stored posts of one account, with criteria code "21". ncnt is
        /// taken from RecordsCount before the check. A missing date is stored as "" instead of the
        /// configured date; fnGetFacebookComments applies that fallback itself.
        /// </summary>
        [WebMethod]
        public string fnGetFB_CMT_ID(string strId)
        {
            string strFBQuery = "";
            string strLastUpdatedDate = "";
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            ArrayList arFacebookIDs = new ArrayList();
            ArrayList arFacebookLastUpdDates = new ArrayList();
            ArrayList arFacebookAutoIDs = new ArrayList();
            ArrayList arFacebookEmails = new ArrayList();
            ArrayList arFacebookMIDs = new ArrayList();


            strLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            strFBQuery = evmeNia.Common.GetQueryFromXML(strSMQueriesFilePath, "SELECT_SM_FB_ID_CMT");
            strFBQuery = strFBQuery.Replace("%%IDCOND%%", " AND FM.AUTO_ID = " + fnGetSafeID(strId));
            strFBQuery = strFBQuery.Replace("%%DT%%", "0");
            strFBQuery = strFBQuery.Replace("%%FTSM%%", FTSM_SCHEMA);
            strFBQuery = strFBQuery.Replace("%%CRITERIA%%", getCriteria(strInstanceID, "21", strId));
            strFBQuery = strFBQuery.Replace("%%CNTR%%", fnByCountryCriteria(strId));

            int ncnt = 0;
            OA.DB.DBReader dbReader = null;
            try
            {
                dbReader = new OA.DB.DBReader(nDBEngine, gszConnectionString, false, strFBQuery);
                 ncnt = dbReader.RecordsCount;
                if (ncnt > 0)
                {
                   
                    while (dbReader.Read())
                    {
                        // A row without a post id has no comments to fetch and adds to no list.
                        if (!dbReader.IsDBNull(0) && dbReader.GetString(0) != "")
                            arFacebookIDs.Add(dbReader.GetString(0));
                        else
                            continue;
                        // Once the post id is kept, each later column adds exactly one entry, ""
                        // when null or empty, so the five lists stay aligned.
                        if (!dbReader.IsDBNull(1) && dbReader.GetString(1) != "")
                            arFacebookLastUpdDates.Add(dbReader.GetString(1));
                        else
                            arFacebookLastUpdDates.Add("");

                        if (!dbReader.IsDBNull(2) && dbReader.GetString(2) != "")
                            arFacebookAutoIDs.Add(dbReader.GetString(2));
                        else
                            arFacebookAutoIDs.Add("");

                        if (!dbReader.IsDBNull(3) && dbReader.GetString(3) != "")
                            arFacebookEmails.Add(dbReader.GetString(3));
                        else
                            arFacebookEmails.Add("");

                        if (!dbReader.IsDBNull(4) && dbReader.GetString(4) != "")
                            arFacebookMIDs.Add(dbReader.GetString(4));
                        else
                            arFacebookMIDs.Add("");

                    }
                }
            }
            catch (Exception Err)
            {
                System.Web.HttpContext.Current.Trace.Write("XML=", Err.Message);
                string strErrorMsg = "GET Public FBCMT ERROR for  " + Err.Message;
                int errType = 901;
                int notFoundErrType = 913;
                // A query failure returns its message, and no comment is fetched.
                return Err.Message;
            }
            finally
            {
                if (dbReader != null)
                {
                    dbReader.Close();
                    dbReader.Dispose();
                }
            }

            // FBCMT_ST_ID gets "0" only when the query returned no row. Rows that all lacked a
            // post id leave ncnt above 0 and fetch nothing.
            if (ncnt == 0)
                ProcessRecEmpty("FBCMT_ST_ID", strId, "0", "FB CMT");
            else
            {
                int x;
                for (x = 0; x < arFacebookIDs.Count; x++)
                {
                    // One request per stored post. An exception inside fnGetFacebookComments's try
                    // is caught and audited there, so the next post is still fetched.
                    fnGetFacebookComments(arFacebookIDs[x].ToString(), arFacebookLastUpdDates[x].ToString(), arFacebookAutoIDs[x].ToString(), arFacebookEmails[x].ToString(), arFacebookMIDs[x].ToString());
                }
            }
            return "1";
        }

        /// <summary>
        /// Twitter posts, code "43". Each row's five columns go to fnGetTwitterHashTags in order,
        /// followed by "" for the type and the criteria string, which getCriteria makes "".
        /// </summary>
        [WebMethod]
        public string fnGetTW_PST_ID(string strId)
        {
            return fnForIdRows("SELECT_SM_TW_ID_PST", "43", strId, "TW_PST_ID", "TW POST", arrRow =>
                fnGetTwitterHashTags(arrRow[0], arrRow[1], arrRow[2], arrRow[3], arrRow[4], "", getCriteria(strInstanceID, "43", strId)));
        }

        /// <summary>
        /// Friend counts, code "18". An empty result marks TW_CNT_ID, and each row's five columns
        /// go to GetFriendsCount in order.
        /// </summary>
        [WebMethod]
        public string fnGetTW_CNT_ID(string strId)
        {
            return fnForIdRows("SELECT_SM_TW_ID_CNT", "18", strId, "TW_CNT_ID", "TW COUNT", arrRow =>
                GetFriendsCount(arrRow[0], arrRow[1], arrRow[2], arrRow[3], arrRow[4], ""));
        }

        // The followers of one account (Main's live triggers); columns: screen name, last update, M_ID, account, e-mail.
        public string fnGetTW_FLWR_ID(string strId)
        {
            // This method has no [WebMethod] attribute, so it can be called from code but is not
            // an operation of the service. M_ID (column 2) is passed last, after the account
            // (column 3) and the e-mail (column 4).
            return fnForIdRows("SELECT_SM_TW_ID_FLWR", "100", strId, "TW_FLWR_ID", "TW FOLLOWERS", arrRow =>
                fnGetTweetsFollowers(arrRow[0], arrRow[1], arrRow[3], arrRow[4], arrRow[2]));
        }

        // The following list of one account (Main's live triggers): the crawler's job for function 11.
        public string fnGetTW_FLWG_ID(string strId)
        {
            // Reuses the followers query and marks the same field, TW_FLWR_ID, on an empty result.
            // It differs in criteria code "11" and label TW FOLLOWING, and it builds the job from
            // columns 0, 1, 3 and 4. Like fnGetTW_FLWR_ID, it is not exposed as a web method.
            return fnForIdRows("SELECT_SM_TW_ID_FLWR", "11", strId, "TW_FLWR_ID", "TW FOLLOWING", arrRow =>
                new evmeNia.Classes.XMLProcessor().GetTweetsFollowing(new evmeNia.Classes.Utils().PrepareClient(), fnGetMedia(arrRow[0], arrRow[1], arrRow[3], arrRow[4], "11")));
        }

        /// <summary>
        /// Retweets, code "29": GetRetweetResult receives account, tweet id, screen name, count and
        /// date, in that order. An empty count becomes 0. Any other count text must parse as an
        /// int, or the FormatException leaves this method, because fnForIdRows runs its fetches
        /// outside its try.
        /// </summary>
        [WebMethod]
        public string fnGetTW_RTW_ID(string strId)
        {
            // columns: tweet id, tweet date, account, screen name, retweet count
            return fnForIdRows("SELECT_SM_TW_ID_RTW", "29", strId, "TW_RTW_ID", "TW RETWEET", arrRow =>
                GetRetweetResult(arrRow[2], arrRow[0], arrRow[3], arrRow[4] == "" ? 0 : int.Parse(arrRow[4]), arrRow[1]));
        }

        [WebMethod]
        public string fnGetINST_PH_ID(string strId)
        {
            // Instagram photos, code "24": columns 0 to 3 become the job's screen name, last
            // update, auto id and e-mail. The job is passed with a freshly prepared client to
            // GetInstagramPhotos.
            return fnForIdRows("SELECT_SM_INST_ID_PH", "24", strId, "INST_PH_ST_ID", "INST PHOTO", arrRow =>
                new evmeNia.Classes.XMLProcessor().GetInstagramPhotos(new evmeNia.Classes.Utils().PrepareClient(), fnGetMedia(arrRow[0], arrRow[1], arrRow[2], arrRow[3], "24")));
        }

        [WebMethod]
        public string fnGetYT_PST_ID(string strId)
        {
            // YouTube posts, code "902". An empty result marks YT_ST_ID.
            return fnForIdRows("SELECT_SM_YT_ID_PST", "902", strId, "YT_ST_ID", "YT POST", arrRow =>
            {
                evmeNia.Classes.Media objMedia = fnGetMedia(arrRow[0], arrRow[1], arrRow[2], arrRow[3], "902");
                // PostType comes from the YTType app setting and is set before the job is handed
                // on. The third GetYouTube argument is null.
                objMedia.PostType = ConfigurationManager.AppSettings["YTType"];
                new evmeNia.Classes.XMLProcessor().GetYouTube(new evmeNia.Classes.Utils().PrepareClient(), objMedia, null);
            });
        }

        /// <summary>
        /// News feeds, code "40": column 0 goes first, column 2 as a one-element keyword array, and
        /// column 1 last. An empty column 1 already holds the LASTUPDATEDDATE value from
        /// fnForIdRows.
        /// </summary>
        [WebMethod]
        public string fnGetNW_FEEDS_ID(string strId)
        {
            // columns: feed keyword row, last run, keyword
            return fnForIdRows("SELECT_SM_NW_ID_FEEDS", "40", strId, "NW_FEEDS_ID", "NEWS FEED", arrRow =>
                GetGroupNewsFeedResult(arrRow[0], new string[] { arrRow[2] }, arrRow[1]));
        }

        /// <summary>
        /// Reads the SM query strQueryName for the account strId (function code strCode) and hands each
        /// row (columns 0-4, an empty date in column 1 taken from LASTUPDATEDDATE) to fnFetch; with no
        /// row the account's status field strField is set to "0". Returns "1", or the error message
        /// when the query fails.
        /// </summary>
        private string fnForIdRows(string strQueryName, string strCode, string strId, string strField, string strLabel, Action<string[]> fnFetch)
        {
            // Rows are collected first and fetched only after the reader is closed, so no fetch
            // runs while the query's connection is open.
            List<string[]> lstRows = new List<string[]>();
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            string strLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            string strQuery = evmeNia.Common.GetQueryFromXML(strSMQueriesFilePath, strQueryName);
            strQuery = strQuery.Replace("%%IDCOND%%", " AND FM.AUTO_ID = " + fnGetSafeID(strId));
            strQuery = strQuery.Replace("%%DT%%", "0");
            strQuery = strQuery.Replace("%%FTSM%%", FTSM_SCHEMA);
            strQuery = strQuery.Replace("%%CRITERIA%%", getCriteria(strInstanceID, strCode, strId));
            strQuery = strQuery.Replace("%%CNTR%%", fnByCountryCriteria(strId));
            System.Web.HttpContext.Current.Trace.Warn(strQueryName + ": " + strQuery);
            OA.DB.DBReader dbReader = null;
            try
            {
                dbReader = new OA.DB.DBReader(nDBEngine, gszConnectionString, false, strQuery);
                // There is no RecordsCount check. Emptiness is judged by the rows actually
                // collected, and unlike the Facebook methods, a row with an empty column 0 still
                // reaches fnFetch.
                while (dbReader.Read())
                {
                    string[] arrRow = new string[5];
                    for (int i = 0; i < arrRow.Length; i++)
                        arrRow[i] = dbReader.IsDBNull(i) ? "" : dbReader.GetString(i);
                    // Only the date column gets a fallback. For example, the row ("abc", null,
                    // "7", null, "9") becomes ("abc", the LASTUPDATEDDATE value, "7", "", "9").
                    if (arrRow[1] == "")
                        arrRow[1] = strLastUpdatedDate;
                    lstRows.Add(arrRow);
                }
            }
            catch (Exception Err)
            {
                System.Web.HttpContext.Current.Trace.Write(strQueryName + " error=", Err.Message);
                // A failed query fetches nothing and marks nothing. The caller gets the message
                // instead of "1".
                return Err.Message;
            }
            finally
            {
                if (dbReader != null)
                    dbReader.Close();
            }

            // With no rows the loop below runs zero times, so marking and fetching never both
            // happen for one call.
            if (lstRows.Count == 0)
                ProcessRecEmpty(strField, strId, "0", strLabel);
            // Fetches run after the try, so an exception from fnFetch is not turned into a message
            // here. It leaves this method and the calling entry point.
            foreach (string[] arrRow in lstRows)
                fnFetch(arrRow);
            return "1";
        }

        /// <summary>
        /// The crawler's job description for one account (function strFunctionID), from its last update to now.
        /// </summary>
        private evmeNia.Classes.Media fnGetMedia(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strFunctionID)
        {
            evmeNia.Classes.Media objMedia = new evmeNia.Classes.Media();
            objMedia.Screen_Name = strScreenName;
            objMedia.Last_Update = strLastUpdDate;
            // The window ends at the current local time, formatted by DateTime.ToString, so this
            // text follows the server's culture.
            objMedia.DateTo = DateTime.Now.ToString();
            objMedia.Auto_ID = strAutoId;
            objMedia.Email = strEmail;
            objMedia.Function_ID = strFunctionID;
            // Every job built here carries "0" in Sm_d_ID. Callers that need more, such as
            // PostType or Data_ID, set it on the returned object.
            objMedia.Sm_d_ID = "0";
            return objMedia;
        }

        // Facebook posts of one page: the crawler's job for function 28.
        public void fnGetFacebookPosts(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string strType, string strDataID)
        {
            // The function id "28" is fixed. The caller's group code becomes PostType, and the
            // comment id from column 13 becomes Data_ID.
            evmeNia.Classes.Media objMedia = fnGetMedia(strScreenName, strLastUpdDate, strAutoId, strEmail, "28");
            objMedia.PostType = strType;
            objMedia.Data_ID = strDataID;
            // A new client is prepared for each page. Nothing is caught here, so a failure reaches
            // the loop in fnGetFB_PST_ID and stops the pages after it.
            new evmeNia.Classes.XMLProcessor().GetFacebookPosts(new evmeNia.Classes.Utils().PrepareClient(), objMedia);
        }

        // Profile details of one page: the crawler's job for function 20.
        public void fnGetFacebookDetails(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string strType)
        {
            // Only screen name, date, auto id and e-mail reach the job, with function id "20". An
            // exception here is not caught and ends the caller's loop.
            new evmeNia.Classes.XMLProcessor().GetFacebookDetails(new evmeNia.Classes.Utils().PrepareClient(), fnGetMedia(strScreenName, strLastUpdDate, strAutoId, strEmail, "20"));
        }

        /// <summary>
        /// Stores the album photos of one page since its last photo update as SM_FB rows with their picture.
        /// </summary>
        public void fnGetFacebookPhotos(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string strType)
        {
            // Everything here, the date parse included, is inside the try. A failure for one page
            // is audited instead of reaching fnGetFB_PH_ID's loop.
            try
            {
                // The window runs from the parsed last-update date to now. DateTime.Parse follows
                // the current culture, and text it can't read throws into the catch below.
                SocialMedia.ResponseResult objResult = new evmeNia.Classes.Utils().PrepareClient().RW_GetFacebookAlbumPhotos(SocialMedia.ProfileType.Public, SocialMedia.ResponseType.Xml, strScreenName, DateTime.Parse(strLastUpdDate), DateTime.Now);
                // fnSaveRecords receives the response XML, the element name FACEBOOK_PHOTO, the
                // insert, an update that sets FB_PH_LAST_UP to the database's NOW() for this M_ID,
                // and fixed values for @AUTO_ID and @M_ID. NULLIF stores an empty created time as
                // NULL.
                fnSaveRecords(objResult.ResponseXML, "FACEBOOK_PHOTO",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_FB (DATA_ID, AUTO_ID, PICTURE, CREATED_TIME) VALUES (@DATA_ID, @AUTO_ID, @PICTURE, NULLIF(@CREATED_TIME, ''))",
                    "UPDATE FM_LK SET FB_PH_LAST_UP = NOW() WHERE M_ID = @M_ID",
                    new Dictionary<string, object> { { "@AUTO_ID", strAutoId }, { "@M_ID", strMID } });
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn(ex.ToString());
                // The full exception goes to the trace. The audit names the page and the message,
                // and the caller carries on.
                CommonObj.SaveAuditInfo("FB", "", 901, 913, "GET FB PHOTOS ERROR for " + strScreenName + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Stores today's like and talking-about counts of one page in FB_DTL.
        /// </summary>
        public void fnGetFacebookCount(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string strType)
        {
            try
            {
                // Only the screen name identifies the page here, so the last-update date plays no
                // part in the request.
                SocialMedia.ResponseResult objResult = new evmeNia.Classes.Utils().PrepareClient().RW_GetFacebookProfileDetails(SocialMedia.ProfileType.Public, SocialMedia.ResponseType.Xml, strScreenName);
                // With null as the fourth argument, no follow-up statement is given. TRAN_DATE
                // comes from the database's NOW(), so each run inserts a freshly dated FB_DTL row
                // for the auto id.
                fnSaveRecords(objResult.ResponseXML, "PageDetails",
                    "INSERT INTO " + FTSM_SCHEMA + "FB_DTL (DATA_ID, AUTO_ID, LIKES, TALKING_ABOUT_COUNT, TRAN_DATE) VALUES (@DATA_ID, @AUTO_ID, @LIKES, @TALKING_ABOUT_COUNT, NOW())",
                    null, new Dictionary<string, object> { { "@AUTO_ID", strAutoId } });
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn(ex.ToString());
                // Errors are audited with the page name and do not reach fnGetFB_CNT_ID's loop.
                CommonObj.SaveAuditInfo("FB", "", 901, 913, "GET FB COUNT ERROR for " + strScreenName + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Stores the comments made on one stored post since the account's last update.
        /// </summary>
        public void fnGetFacebookComments(string strPostID, string strLastUpdDate, string strAutoId, string strEmail, string strMID)
        {
            try
            {
                // An empty date, which fnGetFB_CMT_ID stores when column 1 is missing, is replaced
                // by LASTUPDATEDDATE before parsing. The window ends at the current time.
                string strResult = new evmeNia.Classes.Utils().PrepareClient().GetFacebookPostComments(strPostID, DateTime.Parse(strLastUpdDate != "" ? strLastUpdDate : CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0")), DateTime.Now);
                // @POST_ID and @AUTO_ID are the same for every comment of this post, and
                // TIME_STAMP comes from the database's NOW().
                fnSaveRecords(strResult, "FACEBOOK_COMMENT",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_FB_COMMENT (CMT_ID, POST_ID, FROM_ID, FROM_NAME, MESSAGE, CREATED_TIME, TIME_STAMP, AUTO_ID) VALUES (@CMT_ID, @POST_ID, @FROM_ID, @FROM_NAME, @MESSAGE, @CREATED_TIME, NOW(), @AUTO_ID)",
                    null, new Dictionary<string, object> { { "@POST_ID", strPostID }, { "@AUTO_ID", strAutoId } });
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn(ex.ToString());
                // The failing post id is named in the audit, and the caller moves on to the next
                // post.
                CommonObj.SaveAuditInfo("FB", "", 901, 913, "GET FB COMMENTS ERROR for " + strPostID + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Answers the %%CRITERIA%% condition of the SM queries for instance strInstance and function
        /// strCode: the empty string, so the queries select the accounts of every instance.
        /// </summary>
        public string getCriteria(string strInstance, string strCode, string strId)
        {
            return "";
        }

        /// <summary>
        /// The %%CNTR%% condition of the SM queries: none, accounts of every country are fetched.
        /// </summary>
        public string fnByCountryCriteria(string strId)
        {
            return "";
        }

        /// <summary>
        /// No account was due: sets status field strField of account strId (of every account when
        /// strId is "") to strValue and audits strLabel.
        /// </summary>
        public void ProcessRecEmpty(string strField, string strId, string strValue, string strLabel)
        {
            OA.DB.DBAccess objDB = null;
            try
            {
                // Uses the connection-string and engine fields, so the calling entry point must
                // have set them first, as each one in this class does.
                objDB = new OA.DB.DBAccess(nDBEngine, gszConnectionString);
                objDB.BeignTransaction();
                // A non-null, non-empty strId limits the update to that AUTO_ID through the @ID
                // parameter. Null or "" gives no WHERE clause at all. Callers pass their raw strId
                // here, not the fnGetSafeID form.
                fnUpdateFmLk(objDB, strField, strId != "" && strId != null ? "WHERE AUTO_ID = @ID" : "", strId, strValue);
                objDB.CommitTranaction();
                // The audit is written only after the commit. An exception from the update or
                // commit skips it and is only traced.
                CommonObj.SaveAuditInfo(strLabel, "", 901, 913, strLabel + " no record for " + strId, "");
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn(ex.ToString());
            }
            finally
            {
                // Disposed whether or not the update worked.
                if (objDB != null)
                    objDB.Dispose();
            }
        }

        /// <summary>
        /// Sets status field strField of the account strMID to strValue, inside the caller's transaction.
        /// </summary>
        public void fnErrorStatusNew(OA.DB.DBAccess objDataAccess, string strField, string strMID, string strValue, string strCriteria)
        {
            // Matches by M_ID, where ProcessRecEmpty matches by AUTO_ID. The update runs inside
            // the caller's DBAccess, whose transaction the caller commits.
            fnUpdateFmLk(objDataAccess, strField, "WHERE M_ID = @ID", strMID, strValue);
        }

        /// <summary>
        /// The source strSource answered nothing usable: sets status field strField of the account
        /// strMID to "1" (as fnErrorStatusNew does for an empty answer).
        /// </summary>
        public void fnErrorStatus(OA.DB.DBAccess objDataAccess, string strField, string strMID, string strSource)
        {
            System.Web.HttpContext.Current.Trace.Warn("fnErrorStatus " + strField + " source " + strSource);
            // An unusable answer writes "1", where ProcessRecEmpty writes "0" when no account was
            // due.
            fnErrorStatusNew(objDataAccess, strField, strMID, "1", "");
        }

        /// <summary>
        /// Log record of a gateway call with its call and return times (writeFacebookToFile's From
        /// line carries the call time).
        /// </summary>
        public void writeToFile(string scrName, string fnName, string strXML, string request, string message, string url, string callTime, string returnTime)
        {
            // All eight arguments go to writeFacebookToFile in the same order.
            writeFacebookToFile(scrName, fnName, strXML, request, message, url, callTime, returnTime);
        }

        /// <summary>
        /// Read from app settings when the instance is created. Every query builder in this class
        /// passes it to getCriteria as the instance argument.
        /// </summary>
        private string strInstanceID = ConfigurationManager.AppSettings["INSTANCE_ID"];

        /// <summary>
        /// Reduces strId to the digits of a 64-bit integer before it is put into SQL text.
        /// NumberStyles.Integer allows surrounding spaces and a leading sign, so " -15 " gives
        /// "-15" and "007" gives "7". Anything else, including "" or a number beyond the long
        /// range, gives NULL. In standard SQL, AUTO_ID = NULL is never true, so the query returns
        /// no row and the caller takes its empty path.
        /// </summary>
        private static string fnGetSafeID(string strId)
        {
            long nId;
            if (long.TryParse(strId, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out nId))
                return nId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return "NULL";
        }
    }
}
