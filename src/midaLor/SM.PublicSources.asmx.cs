/*
 * Pulls content from a gateway client for monitored websites, Wikipedia names, deep-web ids,
 * LinkedIn ids and group news feeds, and stores it in the database. Each fnGetPublic method runs
 * an id query looked up by key in the XML file at strQueriesFilePath, copies the rows into
 * parallel lists, closes the reader, and only then calls a per-id fetcher. Each fetcher asks the
 * gateway for XML and hands it to fnSaveRecords, which inserts one row per record and stamps the
 * source's last-update time in one transaction. The members gszConnectionString and nDBEngine are
 * assigned at the start of each fetching web method and read again by fnSaveRecords. Per-id
 * failures are traced and written to the audit log, not returned, so a fetching method's result
 * only tells whether its id query could be read.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Collections;
using System.Text;
using OA.DB;
using System.Configuration;
using System.Data;
using System.Web.Configuration;
using System.Net.Mail;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
namespace midaLor
{
    public partial class SM : System.Web.Services.WebService
    {
        #region Web service


        /// <summary>
        /// Each result row can hold up to five site ids, one per tier, and each site found is
        /// fetched and stored with its tier number as the source type. It returns "1" once every
        /// fetch has been attempted, or the exception message if the id query fails.
        /// </summary>
        [WebMethod]
        public string fnGetPublicWebsite()
        {
            string SQLSTR = "";
            string strLastUpdDate = "";

             // These values are stored on the instance rather than in locals because fnSaveRecords
             // opens its own DBAccess with them. Int32.Parse throws if the configured engine value
             // is not an integer, and because this runs before the try, that exception leaves the
             // method instead of being returned as a message.
             gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            // The suffix is the tier number, and the three lists of one tier are parallel. Every
            // add to arrIdN is matched by exactly one add to arrLastUpdN and arrAutoIdN, so index
            // i in all three describes the same site.
            ArrayList arrId5 = new ArrayList();
            ArrayList arrId4 = new ArrayList();
            ArrayList arrId3 = new ArrayList();
            ArrayList arrId2 = new ArrayList();
            ArrayList arrId1 = new ArrayList();
            ArrayList arrLastUpd5 = new ArrayList();
            ArrayList arrLastUpd4 = new ArrayList();
            ArrayList arrLastUpd3 = new ArrayList();
            ArrayList arrLastUpd2 = new ArrayList();
            ArrayList arrLastUpd1 = new ArrayList();
            ArrayList arrAutoId5 = new ArrayList();
            ArrayList arrAutoId4 = new ArrayList();
            ArrayList arrAutoId3 = new ArrayList();
            ArrayList arrAutoId2 = new ArrayList();
            ArrayList arrAutoId1 = new ArrayList();
            // This is the fallback start date for rows whose date column is null or empty.
            // fnGetWebsite later passes it to DateTime.Parse, so a value that does not parse as a
            // date turns every such site into an audited error.
            strLastUpdDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            DBReader odrReader = null;
            SQLSTR = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_WEBSITE_ID");
            try
            {
                // The reader is opened by the constructor, so a bad query or connection throws
                // inside this try and ends up as the returned message.
                odrReader = new DBReader(nDBEngine, gszConnectionString, false, SQLSTR, 0, null);
                while (odrReader.Read())
                {
                    // Column pairs (0,1), (2,3), (4,5), (6,7) and (8,9) hold the id and
                    // last-update date for tiers 5, 4, 3, 2 and 1. A pair whose id is null or
                    // empty is skipped, so one row can feed anywhere from zero to five tiers. For
                    // example, a row with ids only in columns 0 and 8 adds one site to tier 5 and
                    // one to tier 1.
                    if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                    {
                        arrId5.Add(odrReader.GetString(0));
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                            arrLastUpd5.Add(odrReader.GetString(1));
                        else
                            arrLastUpd5.Add(strLastUpdDate);
                        // Column 10 is read again for every tier, so all sites taken from one row
                        // carry the same auto id. fnGetWebsite later uses that id both as AUTO_ID
                        // on the inserted pages and as the key of the last-update stamp.
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId5.Add(odrReader.GetString(10));
                        else
                            arrAutoId5.Add(String.Empty);
                    }
                    if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                    {
                        arrId4.Add(odrReader.GetString(2));
                        if (odrReader[3] != DBNull.Value && odrReader.GetString(3) != "")
                            arrLastUpd4.Add(odrReader.GetString(3));
                        else
                            arrLastUpd4.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId4.Add(odrReader.GetString(10));
                        else
                            arrAutoId4.Add(String.Empty);
                    }
                    if (odrReader[4] != DBNull.Value && odrReader.GetString(4) != "")
                    {
                        arrId3.Add(odrReader.GetString(4));
                        if (odrReader[5] != DBNull.Value && odrReader.GetString(5) != "")
                            arrLastUpd3.Add(odrReader.GetString(5));
                        else
                            arrLastUpd3.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId3.Add(odrReader.GetString(10));
                        else
                            arrAutoId3.Add(String.Empty);
                    }
                    if (odrReader[6] != DBNull.Value && odrReader.GetString(6) != "")
                    {
                        arrId2.Add(odrReader.GetString(6));
                        if (odrReader[7] != DBNull.Value && odrReader.GetString(7) != "")
                            arrLastUpd2.Add(odrReader.GetString(7));
                        else
                            arrLastUpd2.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId2.Add(odrReader.GetString(10));
                        else
                            arrAutoId2.Add(String.Empty);
                    }
                    if (odrReader[8] != DBNull.Value && odrReader.GetString(8) != "")
                    {
                        arrId1.Add(odrReader.GetString(8));
                        if (odrReader[9] != DBNull.Value && odrReader.GetString(9) != "")
                            arrLastUpd1.Add(odrReader.GetString(9));
                        else
                            arrLastUpd1.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId1.Add(odrReader.GetString(10));
                        else
                            arrAutoId1.Add(String.Empty);
                    }
                }

            }
            catch (Exception odrError)
            {
                // On any read error nothing has been fetched yet, because the fetch loops come
                // after the try. The caller gets the exception text instead of "1".
                HttpContext.Current.Trace.Write("XML=", odrError.Message);
                return odrError.Message;
            }
            finally
            {
                // The reader is closed before any fetch starts, so no connection stays open during
                // the gateway calls that follow.
                if (odrReader != null)
                    odrReader.Close();
            }


            // Tiers are fetched in the order 1, 2, 3, 4, 5, and the tier number is passed as
            // strType, which fnGetWebsite stores as SRC_TYPE. fnGetWebsite catches its own
            // exceptions, so one failing site does not stop the loops.
            for (int i = 0; i < arrId1.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrId1[i].ToString());
                fnGetWebsite(arrId1[i].ToString(), arrLastUpd1[i].ToString(), arrAutoId1[i].ToString(), "1");
            }

            for (int i = 0; i < arrId2.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrId2[i].ToString());
                fnGetWebsite(arrId2[i].ToString(), arrLastUpd2[i].ToString(), arrAutoId2[i].ToString(), "2");
            }

            for (int i = 0; i < arrId3.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrId3[i].ToString());
                fnGetWebsite(arrId3[i].ToString(), arrLastUpd3[i].ToString(), arrAutoId3[i].ToString(), "3");
            }

            for (int i = 0; i < arrId4.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrId4[i].ToString());
                fnGetWebsite(arrId4[i].ToString(), arrLastUpd4[i].ToString(), arrAutoId4[i].ToString(), "4");
            }
            for (int i = 0; i < arrId5.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrId5[i].ToString());
                fnGetWebsite(arrId5[i].ToString(), arrLastUpd5[i].ToString(), arrAutoId5[i].ToString(), "5");
            }
            // "1" is returned even if every single fetch failed, because those failures appear
            // only in the trace and the audit log.
            return "1";
        }

        /// <summary>
        /// Each row holds one name and no tiers. Column 0 is the name, 1 the last-update date, 2
        /// the auto id, 3 an email and 4 the M_ID value. Rows with an empty name are skipped, and
        /// "1" is returned after all fetches, or the exception message if the query fails.
        /// </summary>
        [WebMethod]
        public string fnGetPublicWikipedia()
        {
            string SQLSTR = "";
            string strLastUpdDate = "";

             gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            ArrayList arrNames = new ArrayList();
            ArrayList arrLastUpd = new ArrayList();
            ArrayList arrEmail = new ArrayList();
            ArrayList arrAutoId = new ArrayList();
            ArrayList arrMID = new ArrayList();

            strLastUpdDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            DBReader odrReader = null;
            SQLSTR = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_WIKIPEDIA_ID");
            try
            {
                odrReader = new DBReader(nDBEngine, gszConnectionString, false, SQLSTR, 0, null);
                while (odrReader.Read())
                {
                    if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                    {
                        arrNames.Add(odrReader.GetString(0));
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                            arrLastUpd.Add(odrReader.GetString(1));
                        else
                            arrLastUpd.Add(strLastUpdDate);
                        // Null or empty auto ids and emails become String.Empty, so the later
                        // ToString calls on these lists never meet a null entry.
                        if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                            arrAutoId.Add(odrReader.GetString(2));
                        else
                            arrAutoId.Add(String.Empty);
                        if (odrReader[3] != DBNull.Value && odrReader.GetString(3) != "")
                            arrEmail.Add(odrReader.GetString(3));
                        else
                            arrEmail.Add(String.Empty);
                        // arrMID gets one entry for each accepted row, just like the other four
                        // lists, which keeps the five lists index-aligned for the fetch loop.
                        arrMID.Add(odrReader.GetString(4));
                    }
                }

            }
            catch (Exception odrError)
            {
                HttpContext.Current.Trace.Write("XML=", odrError.Message);
                return odrError.Message;
            }
            finally
            {
                if (odrReader != null)
                    odrReader.Close();
            }
            // Names are fetched in the order the query returned them. fnGetWikipedia catches and
            // audits its own failures, so the loop always runs through every name.
            for (int i = 0; i < arrNames.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrNames[i].ToString());
                fnGetWikipedia(arrNames[i].ToString(), arrLastUpd[i].ToString(), arrAutoId[i].ToString(), arrEmail[i].ToString(), arrMID[i].ToString(), "");
            }
            return "1";
        }

        /// <summary>
        /// Uses the same five-tier row layout as fnGetPublicWebsite, with its own query key, and
        /// hands each id with its tier number to fnGetDeepWebDetails. It returns "1" after all
        /// fetches, or the exception message if the id query fails.
        /// </summary>
        [WebMethod]
        public string fnGetPublicDeepWeb()
        {
            string SQLSTR = "";
            string strLastUpdDate = "";

             gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            ArrayList arrId5 = new ArrayList();
            ArrayList arrId4 = new ArrayList();
            ArrayList arrId3 = new ArrayList();
            ArrayList arrId2 = new ArrayList();
            ArrayList arrId1 = new ArrayList();
            ArrayList arrLastUpd5 = new ArrayList();
            ArrayList arrLastUpd4 = new ArrayList();
            ArrayList arrLastUpd3 = new ArrayList();
            ArrayList arrLastUpd2 = new ArrayList();
            ArrayList arrLastUpd1 = new ArrayList();
            ArrayList arrAutoId5 = new ArrayList();
            ArrayList arrAutoId4 = new ArrayList();
            ArrayList arrAutoId3 = new ArrayList();
            ArrayList arrAutoId2 = new ArrayList();
            ArrayList arrAutoId1 = new ArrayList();
            // This fallback date is used for ids without a last-update value and is later parsed
            // by fnGetDeepWebDetails, so it must be a parseable date.
            strLastUpdDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            DBReader odrReader = null;
            SQLSTR = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_DEEPWEB_ID");
            try
            {
                odrReader = new DBReader(nDBEngine, gszConnectionString, false, SQLSTR, 0, null);
                while (odrReader.Read())
                {
                    // Columns 0, 2, 4, 6 and 8 are the ids for tiers 5 down to 1, and each is
                    // followed by its date column. A null or empty id skips that tier for this
                    // row.
                    if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                    {
                        arrId5.Add(odrReader.GetString(0));
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                            arrLastUpd5.Add(odrReader.GetString(1));
                        else
                            arrLastUpd5.Add(strLastUpdDate);
                        // Column 10 gives the one auto id shared by every tier of the row.
                        // fnGetDeepWebDetails uses it as AUTO_ID and as the key of the DW_LAST_UP
                        // stamp.
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId5.Add(odrReader.GetString(10));
                        else
                            arrAutoId5.Add(String.Empty);
                    }
                    if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                    {
                        arrId4.Add(odrReader.GetString(2));
                        if (odrReader[3] != DBNull.Value && odrReader.GetString(3) != "")
                            arrLastUpd4.Add(odrReader.GetString(3));
                        else
                            arrLastUpd4.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId4.Add(odrReader.GetString(10));
                        else
                            arrAutoId4.Add(String.Empty);
                    }
                    if (odrReader[4] != DBNull.Value && odrReader.GetString(4) != "")
                    {
                        arrId3.Add(odrReader.GetString(4));
                        if (odrReader[5] != DBNull.Value && odrReader.GetString(5) != "")
                            arrLastUpd3.Add(odrReader.GetString(5));
                        else
                            arrLastUpd3.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId3.Add(odrReader.GetString(10));
                        else
                            arrAutoId3.Add(String.Empty);
                    }
                    if (odrReader[6] != DBNull.Value && odrReader.GetString(6) != "")
                    {
                        arrId2.Add(odrReader.GetString(6));
                        if (odrReader[7] != DBNull.Value && odrReader.GetString(7) != "")
                            arrLastUpd2.Add(odrReader.GetString(7));
                        else
                            arrLastUpd2.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId2.Add(odrReader.GetString(10));
                        else
                            arrAutoId2.Add(String.Empty);
                    }
                    if (odrReader[8] != DBNull.Value && odrReader.GetString(8) != "")
                    {
                        arrId1.Add(odrReader.GetString(8));
                        if (odrReader[9] != DBNull.Value && odrReader.GetString(9) != "")
                            arrLastUpd1.Add(odrReader.GetString(9));
                        else
                            arrLastUpd1.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId1.Add(odrReader.GetString(10));
                        else
                            arrAutoId1.Add(String.Empty);
                    }
                }

            }
            catch (Exception odrError)
            {
                // A read failure returns the message before any deep-web id is fetched.
                HttpContext.Current.Trace.Write("XML=", odrError.Message);
                return odrError.Message;
            }
            finally
            {
                if (odrReader != null)
                    odrReader.Close();
            }


            // Tiers are processed in the order 1 to 5. Per-id errors are absorbed inside
            // fnGetDeepWebDetails, so a bad id does not stop the remaining ids.
            for (int i = 0; i < arrId1.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrId1[i].ToString());
                fnGetDeepWebDetails(arrId1[i].ToString(), arrLastUpd1[i].ToString(), arrAutoId1[i].ToString(), "1");
            }

            for (int i = 0; i < arrId2.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrId2[i].ToString());
                fnGetDeepWebDetails(arrId2[i].ToString(), arrLastUpd2[i].ToString(), arrAutoId2[i].ToString(), "2");
            }

            for (int i = 0; i < arrId3.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrId3[i].ToString());
                fnGetDeepWebDetails(arrId3[i].ToString(), arrLastUpd3[i].ToString(), arrAutoId3[i].ToString(), "3");
            }

            for (int i = 0; i < arrId4.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrId4[i].ToString());
                fnGetDeepWebDetails(arrId4[i].ToString(), arrLastUpd4[i].ToString(), arrAutoId4[i].ToString(), "4");
            }
            for (int i = 0; i < arrId5.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrId5[i].ToString());
                fnGetDeepWebDetails(arrId5[i].ToString(), arrLastUpd5[i].ToString(), arrAutoId5[i].ToString(), "5");
            }
            return "1";
        }


        /// <summary>
        /// Uses the same five-tier layout as the website query and adds two columns shared by every
        /// tier of a row: column 11 holds an email and column 12 the M_ID value. fnGetLI later uses
        /// M_ID to key the LI_LAST_UP stamp.
        /// </summary>
        [WebMethod]
        public string fnGetPublicLinkedIn()
        {
            string SQLSTR = "";
            string strLastUpdDate = "";

             gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            ArrayList arrId5 = new ArrayList();
            ArrayList arrId4 = new ArrayList();
            ArrayList arrId3 = new ArrayList();
            ArrayList arrId2 = new ArrayList();
            ArrayList arrId1 = new ArrayList();
            ArrayList arrLastUpd5 = new ArrayList();
            ArrayList arrLastUpd4 = new ArrayList();
            ArrayList arrLastUpd3 = new ArrayList();
            ArrayList arrLastUpd2 = new ArrayList();
            ArrayList arrLastUpd1 = new ArrayList();
            ArrayList arrAutoId5 = new ArrayList();
            ArrayList arrAutoId4 = new ArrayList();
            ArrayList arrAutoId3 = new ArrayList();
            ArrayList arrAutoId2 = new ArrayList();
            ArrayList arrAutoId1 = new ArrayList();
            ArrayList arrEmail5 = new ArrayList();
            ArrayList arrEmail4 = new ArrayList();
            ArrayList arrEmail3 = new ArrayList();
            ArrayList arrEmail2 = new ArrayList();
            ArrayList arrEmail1 = new ArrayList();
            ArrayList arrMID5 = new ArrayList();
            ArrayList arrMID4 = new ArrayList();
            ArrayList arrMID3 = new ArrayList();
            ArrayList arrMID2 = new ArrayList();
            ArrayList arrMID1 = new ArrayList();
            strLastUpdDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            DBReader odrReader = null;
            SQLSTR = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_LinkedIn_ID");
            try
            {
                odrReader = new DBReader(nDBEngine, gszConnectionString, false, SQLSTR, 0, null);
                while (odrReader.Read())
                {
                    if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                    {
                        arrId5.Add(odrReader.GetString(0));
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                            arrLastUpd5.Add(odrReader.GetString(1));
                        else
                            arrLastUpd5.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId5.Add(odrReader.GetString(10));
                        else
                            arrAutoId5.Add(String.Empty);
                        // The email falls back to String.Empty, so arrEmailN stays the same length
                        // as arrIdN and is safe to index.
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrEmail5.Add(odrReader.GetString(11));
                        else
                            arrEmail5.Add(String.Empty);
                        // M_ID is added for every accepted tier id, which keeps arrMIDN aligned
                        // with arrIdN at the same index.
                        arrMID5.Add(odrReader.GetString(12));

                    }
                    if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                    {
                        arrId4.Add(odrReader.GetString(2));
                        if (odrReader[3] != DBNull.Value && odrReader.GetString(3) != "")
                            arrLastUpd4.Add(odrReader.GetString(3));
                        else
                            arrLastUpd4.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId4.Add(odrReader.GetString(10));
                        else
                            arrAutoId4.Add(String.Empty);
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrEmail4.Add(odrReader.GetString(11));
                        else
                            arrEmail4.Add(String.Empty);
                        arrMID4.Add(odrReader.GetString(12));
                    }
                    // Tier 3 reads id column 4 and date column 5, and shares columns 10 to 12 with
                    // the other tiers of the row.
                    if (odrReader[4] != DBNull.Value && odrReader.GetString(4) != "")
                    {
                        arrId3.Add(odrReader.GetString(4));
                        if (odrReader[5] != DBNull.Value && odrReader.GetString(5) != "")
                            arrLastUpd3.Add(odrReader.GetString(5));
                        else
                            arrLastUpd3.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId3.Add(odrReader.GetString(10));
                        else
                            arrAutoId3.Add(String.Empty);
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrEmail3.Add(odrReader.GetString(11));
                        else
                            arrEmail3.Add(String.Empty);
                        arrMID3.Add(odrReader.GetString(12));
                    }
                    if (odrReader[6] != DBNull.Value && odrReader.GetString(6) != "")
                    {
                        arrId2.Add(odrReader.GetString(6));
                        if (odrReader[7] != DBNull.Value && odrReader.GetString(7) != "")
                            arrLastUpd2.Add(odrReader.GetString(7));
                        else
                            arrLastUpd2.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId2.Add(odrReader.GetString(10));
                        else
                            arrAutoId2.Add(String.Empty);
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrEmail2.Add(odrReader.GetString(11));
                        else
                            arrEmail2.Add(String.Empty);
                        arrMID2.Add(odrReader.GetString(12));
                    }
                    if (odrReader[8] != DBNull.Value && odrReader.GetString(8) != "")
                    {
                        arrId1.Add(odrReader.GetString(8));
                        if (odrReader[9] != DBNull.Value && odrReader.GetString(9) != "")
                            arrLastUpd1.Add(odrReader.GetString(9));
                        else
                            arrLastUpd1.Add(strLastUpdDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrAutoId1.Add(odrReader.GetString(10));
                        else
                            arrAutoId1.Add(String.Empty);
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrEmail1.Add(odrReader.GetString(11));
                        else
                            arrEmail1.Add(String.Empty);
                        arrMID1.Add(odrReader.GetString(12));
                    }
                }
            }
            catch (Exception odrError)
            {
                HttpContext.Current.Trace.Write("XML=", odrError.Message);
                return odrError.Message;
            }
            finally
            {
                if (odrReader != null)
                    odrReader.Close();
            }


            // All tier-1 profiles are fetched first and tier 5 last. fnGetLI catches its own
            // errors, so each profile is attempted whatever happened to the earlier ones.
            for (int i = 0; i < arrId1.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrId1[i].ToString());
                fnGetLI(arrId1[i].ToString(), arrLastUpd1[i].ToString(), arrAutoId1[i].ToString(), arrEmail1[i].ToString(), arrMID1[i].ToString(),"");
            }

            for (int i = 0; i < arrId2.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrId2[i].ToString());
                fnGetLI(arrId2[i].ToString(), arrLastUpd2[i].ToString(), arrAutoId2[i].ToString(), arrEmail2[i].ToString(), arrMID2[i].ToString(), "2");
            }

            for (int i = 0; i < arrId3.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrId3[i].ToString());
                fnGetLI(arrId3[i].ToString(), arrLastUpd3[i].ToString(), arrAutoId3[i].ToString(), arrEmail3[i].ToString(), arrMID3[i].ToString(), "3");
            }

            for (int i = 0; i < arrId4.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrId4[i].ToString());
                fnGetLI(arrId4[i].ToString(), arrLastUpd4[i].ToString(), arrAutoId4[i].ToString(), arrEmail4[i].ToString(), arrMID4[i].ToString(), "4");
            }
            for (int i = 0; i < arrId5.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrId5[i].ToString());
                fnGetLI(arrId5[i].ToString(), arrLastUpd5[i].ToString(), arrAutoId5[i].ToString(), arrEmail5[i].ToString(), arrMID5[i].ToString(), "5");
            }
            // As in the other fetching methods, "1" only means the id query was read, not that any
            // profile was stored.
            return "1";
        }

    
        /// <summary>
        /// Hands the mail text, subject, recipient and mobile numbers straight to
        /// CommonObj.SendMail_New. It returns "1" if that call returns normally, and "0" if it
        /// throws, in which case the full exception is written as a trace warning.
        /// </summary>
        [WebMethod]
        public string SendMailSMS(string strBody, string strSubject,string strToMail,string strMobiles)
        {
            try
            {
                CommonObj.SendMail_New(strBody, strSubject, strToMail, strMobiles);
                return "1";
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(ex.ToString());
                return "0";
            }
        }

        /// <summary>
        /// Groups the query rows by the id in column 0. All article names of one group are joined
        /// with "#", and the updated date comes from the first row of each group. Each group is
        /// then passed to GetGroupNewsFeedResult. Grouping compares each row only with the row
        /// before it, so rows of one group must arrive next to each other, or the group is split
        /// into several entries.
        /// </summary>
        [WebMethod]
        public string GetGroupNewsFeed()
        {
            
            string SQLSTR = "";
            string LAST_UPDATED_DATE = "";
            string strGroupNames = "";
            string strPrevID = "";
            string strArticleNames = "";
            // nPos counts the rows read. After the loop it is compared with RecordsCount to decide
            // whether the last group's names still need to be stored.
            int nPos = 0;
            
            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            ArrayList arrGroupIDs = new ArrayList();
            ArrayList arrArticleName = new ArrayList();
            ArrayList arrUpdatedDate = new ArrayList();

             LAST_UPDATED_DATE = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            strGroupNames = CommonObj.GetWebConfigValue("GROUPNAME", "0");
            DBReader odrReader = null;
            SQLSTR = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_GROUP_NEWS_FEEDS");
            try
            {
                odrReader = new DBReader(nDBEngine, gszConnectionString, false, SQLSTR, 0, null);
                // When the query returns no rows, the else branch runs fnErrorFBNew instead of
                // grouping, and the method still ends by returning "1".
                if (odrReader.RecordsCount > 0)
                {
                    while (odrReader.Read())
                    {
                        nPos = nPos + 1;
                        // A change of id closes the previous group: its accumulated names are
                        // stored and the buffer is cleared before this row's name is added. On the
                        // first row strPrevID is still empty, so nothing is stored.
                        if (strPrevID != "" && strPrevID != null && strPrevID!=odrReader.GetString(0))
                        {
                            arrArticleName.Add(strArticleNames);
                            strArticleNames = "";
                        }

                        if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                        {
                            // A group id is recorded on the first row and whenever the id changes,
                            // so arrGroupIDs gets one entry per run of equal ids.
                            if (strPrevID == "" || strPrevID == null)
                            {
                                arrGroupIDs.Add(odrReader.GetString(0));
                            }
                            else if (strPrevID != "" && strPrevID != null && strPrevID != odrReader.GetString(0))
                            {
                                arrGroupIDs.Add(odrReader.GetString(0));
                            }
                        }
                        // Example: rows (G1,a), (G1,b), (G2,c) give arrGroupIDs [G1,G2] and
                        // arrArticleName ["a#b","c"]. A null or empty name adds nothing, so a
                        // group whose names are all empty stores "".
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                        {
                            if (strArticleNames == "" || strArticleNames == null)
                            {
                                strArticleNames = odrReader.GetString(1);
                            }
                            else
                                strArticleNames = strArticleNames+"#"+ odrReader.GetString(1);
                        }

                        // The date is read only on the first row of a group. Later rows of that
                        // group are ignored for it, and a null or empty date falls back to
                        // LAST_UPDATED_DATE.
                        if (strPrevID != odrReader.GetString(0))
                        {
                            if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                                arrUpdatedDate.Add(odrReader.GetString(2));
                            else
                                arrUpdatedDate.Add(LAST_UPDATED_DATE);
                        }
                        strPrevID = odrReader.GetString(0);
                    }
                    // The last group has no following id change to trigger storing its names, so
                    // it is stored here once every counted row has been read.
                    if (nPos == odrReader.RecordsCount)
                    {
                        arrArticleName.Add(strArticleNames);
                    }
                }
                else // if no feed entries found
                {
                    // Runs fnErrorFBNew inside its own transaction on a new connection. A failure
                    // here is traced and audited but does not change the method's result.
                    try
                    {
                        DBAccess objdb = new DBAccess(nDBEngine, gszConnectionString);
                        objdb.BeignTransaction();
                        fnErrorFBNew(objdb,"","0");
                        objdb.CommitTranaction();
                        objdb.Dispose();
                    }
                    catch (Exception odrError)
                    {
                        // These are the same two audit codes that every other SaveAuditInfo call
                        // in this file passes.
                        int nEnterID = 901;
                        int nModID = 913;

                        HttpContext.Current.Trace.Warn(odrError.ToString());
                        CommonObj.SaveAuditInfo("News Feeds", "", nEnterID, nModID, odrError.ToString(), "");
                    }

                }

            }
            catch (Exception odrError)
            {
                // A query or grouping error is audited with the message prefixed, and the raw
                // message is returned. No group reaches GetGroupNewsFeedResult in that case.
                HttpContext.Current.Trace.Write("XML=", odrError.Message);
                string strmessage = "GET News Feeds  ERROR for  " + odrError.Message;
                int nEnterID = 901;
                int nModID = 913;
                CommonObj.SaveAuditInfo("News Feeds", "", nEnterID, nModID, strmessage, "");
                return odrError.Message;
            }
            finally
            {
                if (odrReader != null)
                    odrReader.Close();
            }

            // arrGroupIDs, arrArticleName and arrUpdatedDate are indexed together here. The
            // grouping loop adds one entry to each per group.
            for (int i = 0; i < arrGroupIDs.Count; i++)
            {
                HttpContext.Current.Trace.Write("News Feed =", arrGroupIDs[i].ToString());
                string[] strgroupnameArr = null;
                // An empty name string is passed on as a null array rather than as an array
                // holding one empty string.
                if (!string.IsNullOrEmpty(arrArticleName[i].ToString()))
                {
                    strgroupnameArr = arrArticleName[i].ToString().Split('#');
                }
                GetGroupNewsFeedResult(arrGroupIDs[i].ToString(), strgroupnameArr, arrUpdatedDate[i].ToString());
            }
            return "1";
        }

    #endregion

        /// <summary>
        /// Stores the pages the gateway holds for one monitored website since its last update.
        /// </summary>
        public void fnGetWebsite(string strSiteId, string strLastUpdDate, string strAutoId, string strType)
        {
            // The trace entry is written before the try, so it also appears for sites whose fetch
            // fails.
            HttpContext.Current.Trace.Write("Website", strSiteId);
            try
            {
                // Asks for content published between strLastUpdDate and the current local time.
                // DateTime.Parse uses the current culture, and a parse failure is caught below and
                // audited like a gateway error.
                string strResult = new evmeNia.Classes.Utils().PrepareClient().GetWebsiteMonitorDetailsContent(strSiteId, DateTime.Parse(strLastUpdDate), DateTime.Now);
                // AUTO_ID, ID and TYPE come from the fixed parameters. TITLE, URL, CONTENT and
                // PUBLISHED_AT come from the child elements of each WebsiteContent record. NULLIF
                // stores a missing publication time as NULL instead of an empty string, and the
                // WEB_LAST_UP stamp is keyed by the same auto id.
                fnSaveRecords(strResult, "WebsiteContent",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_WEBSITE (AUTO_ID, SITE_ID, SRC_TYPE, TITLE, URL, CONTENT, PUBLISHED_AT, TRAN_DATE) VALUES (@AUTO_ID, @ID, @TYPE, @TITLE, @URL, @CONTENT, NULLIF(@PUBLISHED_AT, ''), NOW())",
                    "UPDATE FM_LK SET WEB_LAST_UP = NOW() WHERE AUTO_ID = @AUTO_ID",
                    new Dictionary<string, object> { { "@AUTO_ID", strAutoId }, { "@ID", strSiteId }, { "@TYPE", strType } });
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(ex.ToString());
                // The site id is put into the audit text so that a failing site can be found among
                // the many processed in one call.
                CommonObj.SaveAuditInfo("Website", "", 901, 913, "GET Website ERROR for " + strSiteId + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Stores the Wikipedia articles the gateway finds for one name.
        /// </summary>
        public void fnGetWikipedia(string strName, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string strType)
        {
            // The trace entry is written whether or not the lookup succeeds.
            HttpContext.Current.Trace.Write("Wikipedia", strName);
            try
            {
                // The gateway is queried by name alone, without any date range.
                string strResult = new evmeNia.Classes.Utils().PrepareClient().GetWikiDetails(strName);
                // WIKI_NAME is filled from @ID, that is the looked-up name. The WIKI_LAST_UP stamp
                // is keyed by M_ID instead of the auto id, so it updates every FM_LK row sharing
                // that M_ID.
                fnSaveRecords(strResult, "WikiDetails",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_WIKI (AUTO_ID, WIKI_NAME, TITLE, URL, SUMMARY, TRAN_DATE) VALUES (@AUTO_ID, @ID, @TITLE, @URL, @SUMMARY, NOW())",
                    "UPDATE FM_LK SET WIKI_LAST_UP = NOW() WHERE M_ID = @M_ID",
                    new Dictionary<string, object> { { "@AUTO_ID", strAutoId }, { "@ID", strName }, { "@M_ID", strMID } });
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(ex.ToString());
                // The failure is audited with the name and message and is not returned, so
                // fnGetPublicWikipedia carries on with the next name.
                CommonObj.SaveAuditInfo("Wikipedia", "", 901, 913, "GET Wikipedia ERROR for " + strName + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Stores the deep-web entries the gateway holds for one id since its last update.
        /// </summary>
        public void fnGetDeepWebDetails(string strId, string strLastUpdDate, string strAutoId, string strType)
        {
            // The trace entry comes before the try, so failing ids are traced too.
            HttpContext.Current.Trace.Write("DeepWeb", strId);
            try
            {
                // As in fnGetWebsite, the range runs from the parsed last-update date up to the
                // current local time, and a parse error is caught and audited.
                string strResult = new evmeNia.Classes.Utils().PrepareClient().GetDeepWebDetails(strId, DateTime.Parse(strLastUpdDate), DateTime.Now);
                // DW_ID takes the deep-web id and SRC_TYPE the tier number. NULLIF turns a missing
                // PUBLISHED_AT into NULL, and DW_LAST_UP is stamped for the row matching the auto
                // id.
                fnSaveRecords(strResult, "DeepWebDetails",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_DEEP_WEB (AUTO_ID, DW_ID, SRC_TYPE, TITLE, URL, CONTENT, PUBLISHED_AT, TRAN_DATE) VALUES (@AUTO_ID, @ID, @TYPE, @TITLE, @URL, @CONTENT, NULLIF(@PUBLISHED_AT, ''), NOW())",
                    "UPDATE FM_LK SET DW_LAST_UP = NOW() WHERE AUTO_ID = @AUTO_ID",
                    new Dictionary<string, object> { { "@AUTO_ID", strAutoId }, { "@ID", strId }, { "@TYPE", strType } });
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(ex.ToString());
                // The audit text contains the id and the exception message, and the error goes no
                // further up.
                CommonObj.SaveAuditInfo("DeepWeb", "", 901, 913, "GET DeepWeb ERROR for " + strId + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Stores the LinkedIn profile the gateway holds for one id.
        /// </summary>
        public void fnGetLI(string strId, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string strType)
        {
            // The trace entry is written whether or not the profile can be fetched.
            HttpContext.Current.Trace.Write("LinkedIn", strId);
            try
            {
                // The profile is requested by id alone, without any date range.
                string strResult = new evmeNia.Classes.Utils().PrepareClient().GetLinkedInProfile(strId);
                // The profile fields come from the child elements of each LinkedInProfile record,
                // and a missing field is stored as an empty string. LI_LAST_UP is stamped for
                // every FM_LK row with the given M_ID.
                fnSaveRecords(strResult, "LinkedInProfile",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_LI_PROFILE (AUTO_ID, LI_ID, SRC_TYPE, FULL_NAME, HEADLINE, LOCATION, INDUSTRY, PICTURE_URL, PROFILE_URL, TRAN_DATE) VALUES (@AUTO_ID, @ID, @TYPE, @FULL_NAME, @HEADLINE, @LOCATION, @INDUSTRY, @PICTURE_URL, @PROFILE_URL, NOW())",
                    "UPDATE FM_LK SET LI_LAST_UP = NOW() WHERE M_ID = @M_ID",
                    new Dictionary<string, object> { { "@AUTO_ID", strAutoId }, { "@ID", strId }, { "@TYPE", strType }, { "@M_ID", strMID } });
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(ex.ToString());
                // The failing LinkedIn id goes into the audit text, so the loop in
                // fnGetPublicLinkedIn can continue.
                CommonObj.SaveAuditInfo("LinkedIn", "", 901, 913, "GET LinkedIn ERROR for " + strId + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Stores the strNode records of a gateway answer in one transaction: strInsert runs once per
        /// record with its child elements as @NAME parameters ("" for those it lacks) beside dicParams,
        /// then strUpdate (the source's last-update stamp, none when null) runs with dicParams. An answer
        /// that is no XML (the gateway's error texts) stores no record. Returns the records stored, -1 on
        /// a database error (rolled back and audited).
        /// </summary>
        protected int fnSaveRecords(string strXML, string strNode, string strInsert, string strUpdate, Dictionary<string, object> dicParams)
        {
            int nCount = 0;
            // A null answer is treated as "". Only text that starts with "<" after leading
            // whitespace is parsed. Parsing happens before the try, so any exception from
            // LoadXmlDoc reaches the calling fetcher, whose catch audits it, and is not counted as
            // -1.
            XmlDocument xmlDoc = (strXML ?? "").TrimStart().StartsWith("<") ? LoadXmlDoc(strXML) : null;
            // The connection is created outside the try but disposed in the finally, so it is
            // released on both the commit path and the rollback path.
            DBAccess objDB = new DBAccess(nDBEngine, gszConnectionString);
            try
            {
                objDB.BeignTransaction();
                if (xmlDoc != null)
                {
                    // The path is evaluated against the root element, so only records that are
                    // direct children of the root are stored. Records nested deeper are not found.
                    foreach (XmlNode xNode in xmlDoc.DocumentElement.SelectNodes(strNode))
                    {
                        // Each record gets a fresh copy of dicParams, so element values cannot
                        // leak into the next record or into the update, which uses dicParams
                        // itself.
                        Dictionary<string, object> dicRow = new Dictionary<string, object>(dicParams);
                        // Every @word in the SQL text becomes a lookup of the child element with
                        // that name. For example, @TITLE reads the TITLE element. Names already in
                        // dicParams, such as @AUTO_ID, are skipped, so fixed values win over an
                        // element with the same name.
                        foreach (Match m in Regex.Matches(strInsert, @"@\w+"))
                            if (!dicRow.ContainsKey(m.Value))
                                dicRow[m.Value] = xNode.SelectSingleNode(m.Value.Substring(1)) != null ? xNode.SelectSingleNode(m.Value.Substring(1)).InnerText : "";
                        objDB.ExecCommand(strInsert, dicRow);
                        nCount++;
                    }
                }
                // The stamp is written even when zero records were inserted, for example when the
                // gateway answered with an error text. In that case the last-update time moves
                // forward and the method returns 0.
                if (strUpdate != null)
                    objDB.ExecCommand(strUpdate, dicParams);
                objDB.CommitTranaction();
            }
            catch (Exception ex)
            {
                // Rollback discards every insert from this call, including the ones that had
                // already succeeded, so a source is stored either completely or not at all.
                objDB.RollBackTransaction();
                HttpContext.Current.Trace.Warn(ex.ToString());
                CommonObj.SaveAuditInfo("SM", "", 901, 913, "SAVE " + strNode + " ERROR " + ex.Message, "");
                nCount = -1;
            }
            finally
            {
                objDB.Dispose();
            }
            return nCount;
        }
    }
}
