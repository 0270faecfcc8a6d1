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


        [WebMethod]
        public string fnGetPublicWebsite()
        {
            string SQLSTR = "";
            string BrLastUpdatedDate = "";

             gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            ArrayList arrFB9 = new ArrayList();
            ArrayList arrFB8 = new ArrayList();
            ArrayList arrFB7 = new ArrayList();
            ArrayList arrFB6 = new ArrayList();
            ArrayList arrFB5 = new ArrayList();
            ArrayList arrFB9LDate = new ArrayList();
            ArrayList arrFB8LDate = new ArrayList();
            ArrayList arrFB7LDate = new ArrayList();
            ArrayList arrFB6LDate = new ArrayList();
            ArrayList arrFB5LDate = new ArrayList();
            ArrayList arrFB9ID = new ArrayList();
            ArrayList arrFB8ID = new ArrayList();
            ArrayList arrFB7ID = new ArrayList();
            ArrayList arrFB6ID = new ArrayList();
            ArrayList arrFB5ID = new ArrayList();
            BrLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            DBReader odrReader = null;
            SQLSTR = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_WEBSITE_ID");
            try
            {
                odrReader = new DBReader(nDBEngine, gszConnectionString, false, SQLSTR, 0, null);
                while (odrReader.Read())
                {
                    if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                    {
                        arrFB9.Add(odrReader.GetString(0));
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                            arrFB9LDate.Add(odrReader.GetString(1));
                        else
                            arrFB9LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB9ID.Add(odrReader.GetString(10));
                        else
                            arrFB9ID.Add(String.Empty);
                    }
                    if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                    {
                        arrFB8.Add(odrReader.GetString(2));
                        if (odrReader[3] != DBNull.Value && odrReader.GetString(3) != "")
                            arrFB8LDate.Add(odrReader.GetString(3));
                        else
                            arrFB8LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB8ID.Add(odrReader.GetString(10));
                        else
                            arrFB8ID.Add(String.Empty);
                    }
                    if (odrReader[4] != DBNull.Value && odrReader.GetString(4) != "")
                    {
                        arrFB7.Add(odrReader.GetString(4));
                        if (odrReader[5] != DBNull.Value && odrReader.GetString(5) != "")
                            arrFB7LDate.Add(odrReader.GetString(5));
                        else
                            arrFB7LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB7ID.Add(odrReader.GetString(10));
                        else
                            arrFB7ID.Add(String.Empty);
                    }
                    if (odrReader[6] != DBNull.Value && odrReader.GetString(6) != "")
                    {
                        arrFB6.Add(odrReader.GetString(6));
                        if (odrReader[7] != DBNull.Value && odrReader.GetString(7) != "")
                            arrFB6LDate.Add(odrReader.GetString(7));
                        else
                            arrFB6LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB6ID.Add(odrReader.GetString(10));
                        else
                            arrFB6ID.Add(String.Empty);
                    }
                    if (odrReader[8] != DBNull.Value && odrReader.GetString(8) != "")
                    {
                        arrFB5.Add(odrReader.GetString(8));
                        if (odrReader[9] != DBNull.Value && odrReader.GetString(9) != "")
                            arrFB5LDate.Add(odrReader.GetString(9));
                        else
                            arrFB5LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB5ID.Add(odrReader.GetString(10));
                        else
                            arrFB5ID.Add(String.Empty);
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


            for (int i = 0; i < arrFB5.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrFB5[i].ToString());
                fnGetWebsite(arrFB5[i].ToString(), arrFB5LDate[i].ToString(), arrFB5ID[i].ToString(), "1");
            }

            for (int i = 0; i < arrFB6.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrFB6[i].ToString());
                fnGetWebsite(arrFB6[i].ToString(), arrFB6LDate[i].ToString(), arrFB6ID[i].ToString(), "2");
            }

            for (int i = 0; i < arrFB7.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrFB7[i].ToString());
                fnGetWebsite(arrFB7[i].ToString(), arrFB7LDate[i].ToString(), arrFB7ID[i].ToString(), "3");
            }

            for (int i = 0; i < arrFB8.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrFB8[i].ToString());
                fnGetWebsite(arrFB8[i].ToString(), arrFB8LDate[i].ToString(), arrFB8ID[i].ToString(), "4");
            }
            for (int i = 0; i < arrFB9.Count; i++)
            {
                HttpContext.Current.Trace.Write("Website=", arrFB9[i].ToString());
                fnGetWebsite(arrFB9[i].ToString(), arrFB9LDate[i].ToString(), arrFB9ID[i].ToString(), "5");
            }
            return "1";
        }

        [WebMethod]
        public string fnGetPublicWikipedia()
        {
            string SQLSTR = "";
            string BrLastUpdatedDate = "";

             gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            ArrayList arrFBL = new ArrayList();
            ArrayList arrFBD = new ArrayList();
            ArrayList arrFBB = new ArrayList();
            ArrayList arrFBBID = new ArrayList();
            ArrayList arrFBRID = new ArrayList();

            BrLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            DBReader odrReader = null;
            SQLSTR = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_WIKIPEDIA_ID");
            try
            {
                odrReader = new DBReader(nDBEngine, gszConnectionString, false, SQLSTR, 0, null);
                while (odrReader.Read())
                {
                    if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                    {
                        arrFBL.Add(odrReader.GetString(0));
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                            arrFBD.Add(odrReader.GetString(1));
                        else
                            arrFBD.Add(BrLastUpdatedDate);
                        if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                            arrFBBID.Add(odrReader.GetString(2));
                        else
                            arrFBBID.Add(String.Empty);
                        if (odrReader[3] != DBNull.Value && odrReader.GetString(3) != "")
                            arrFBB.Add(odrReader.GetString(3));
                        else
                            arrFBB.Add(String.Empty);
                        arrFBRID.Add(odrReader.GetString(4));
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
            for (int i = 0; i < arrFBL.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrFBL[i].ToString());
                fnGetWikipedia(arrFBL[i].ToString(), arrFBD[i].ToString(), arrFBBID[i].ToString(), arrFBB[i].ToString(), arrFBRID[i].ToString(), "");
            }
            return "1";
        }

        [WebMethod]
        public string fnGetPublicDeepWeb()
        {
            string SQLSTR = "";
            string BrLastUpdatedDate = "";

             gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            ArrayList arrFB9 = new ArrayList();
            ArrayList arrFB8 = new ArrayList();
            ArrayList arrFB7 = new ArrayList();
            ArrayList arrFB6 = new ArrayList();
            ArrayList arrFB5 = new ArrayList();
            ArrayList arrFB9LDate = new ArrayList();
            ArrayList arrFB8LDate = new ArrayList();
            ArrayList arrFB7LDate = new ArrayList();
            ArrayList arrFB6LDate = new ArrayList();
            ArrayList arrFB5LDate = new ArrayList();
            ArrayList arrFB9ID = new ArrayList();
            ArrayList arrFB8ID = new ArrayList();
            ArrayList arrFB7ID = new ArrayList();
            ArrayList arrFB6ID = new ArrayList();
            ArrayList arrFB5ID = new ArrayList();
            BrLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            DBReader odrReader = null;
            SQLSTR = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_DEEPWEB_ID");
            try
            {
                odrReader = new DBReader(nDBEngine, gszConnectionString, false, SQLSTR, 0, null);
                while (odrReader.Read())
                {
                    if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                    {
                        arrFB9.Add(odrReader.GetString(0));
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                            arrFB9LDate.Add(odrReader.GetString(1));
                        else
                            arrFB9LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB9ID.Add(odrReader.GetString(10));
                        else
                            arrFB9ID.Add(String.Empty);
                    }
                    if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                    {
                        arrFB8.Add(odrReader.GetString(2));
                        if (odrReader[3] != DBNull.Value && odrReader.GetString(3) != "")
                            arrFB8LDate.Add(odrReader.GetString(3));
                        else
                            arrFB8LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB8ID.Add(odrReader.GetString(10));
                        else
                            arrFB8ID.Add(String.Empty);
                    }
                    if (odrReader[4] != DBNull.Value && odrReader.GetString(4) != "")
                    {
                        arrFB7.Add(odrReader.GetString(4));
                        if (odrReader[5] != DBNull.Value && odrReader.GetString(5) != "")
                            arrFB7LDate.Add(odrReader.GetString(5));
                        else
                            arrFB7LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB7ID.Add(odrReader.GetString(10));
                        else
                            arrFB7ID.Add(String.Empty);
                    }
                    if (odrReader[6] != DBNull.Value && odrReader.GetString(6) != "")
                    {
                        arrFB6.Add(odrReader.GetString(6));
                        if (odrReader[7] != DBNull.Value && odrReader.GetString(7) != "")
                            arrFB6LDate.Add(odrReader.GetString(7));
                        else
                            arrFB6LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB6ID.Add(odrReader.GetString(10));
                        else
                            arrFB6ID.Add(String.Empty);
                    }
                    if (odrReader[8] != DBNull.Value && odrReader.GetString(8) != "")
                    {
                        arrFB5.Add(odrReader.GetString(8));
                        if (odrReader[9] != DBNull.Value && odrReader.GetString(9) != "")
                            arrFB5LDate.Add(odrReader.GetString(9));
                        else
                            arrFB5LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB5ID.Add(odrReader.GetString(10));
                        else
                            arrFB5ID.Add(String.Empty);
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


            for (int i = 0; i < arrFB5.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrFB5[i].ToString());
                fnGetDeepWebDetails(arrFB5[i].ToString(), arrFB5LDate[i].ToString(), arrFB5ID[i].ToString(), "1");
            }

            for (int i = 0; i < arrFB6.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrFB6[i].ToString());
                fnGetDeepWebDetails(arrFB6[i].ToString(), arrFB6LDate[i].ToString(), arrFB6ID[i].ToString(), "2");
            }

            for (int i = 0; i < arrFB7.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrFB7[i].ToString());
                fnGetDeepWebDetails(arrFB7[i].ToString(), arrFB7LDate[i].ToString(), arrFB7ID[i].ToString(), "3");
            }

            for (int i = 0; i < arrFB8.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrFB8[i].ToString());
                fnGetDeepWebDetails(arrFB8[i].ToString(), arrFB8LDate[i].ToString(), arrFB8ID[i].ToString(), "4");
            }
            for (int i = 0; i < arrFB9.Count; i++)
            {
                HttpContext.Current.Trace.Write("DeepWeb=", arrFB9[i].ToString());
                fnGetDeepWebDetails(arrFB9[i].ToString(), arrFB9LDate[i].ToString(), arrFB9ID[i].ToString(), "5");
            }
            return "1";
        }


        [WebMethod]
        public string fnGetPublicLinkedIn()
        {
            string SQLSTR = "";
            string BrLastUpdatedDate = "";

             gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            ArrayList arrFB9 = new ArrayList();
            ArrayList arrFB8 = new ArrayList();
            ArrayList arrFB7 = new ArrayList();
            ArrayList arrFB6 = new ArrayList();
            ArrayList arrFB5 = new ArrayList();
            ArrayList arrFB9LDate = new ArrayList();
            ArrayList arrFB8LDate = new ArrayList();
            ArrayList arrFB7LDate = new ArrayList();
            ArrayList arrFB6LDate = new ArrayList();
            ArrayList arrFB5LDate = new ArrayList();
            ArrayList arrFB9ID = new ArrayList();
            ArrayList arrFB8ID = new ArrayList();
            ArrayList arrFB7ID = new ArrayList();
            ArrayList arrFB6ID = new ArrayList();
            ArrayList arrFB5ID = new ArrayList();
            ArrayList arrFB9I = new ArrayList();
            ArrayList arrFB8I = new ArrayList();
            ArrayList arrFB7I = new ArrayList();
            ArrayList arrFB6I = new ArrayList();
            ArrayList arrFB5I = new ArrayList();
            ArrayList arrFB9RID = new ArrayList();
            ArrayList arrFB8RID = new ArrayList();
            ArrayList arrFB7RID = new ArrayList();
            ArrayList arrFB6RID = new ArrayList();
            ArrayList arrFB5RID = new ArrayList();
            BrLastUpdatedDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");
            DBReader odrReader = null;
            SQLSTR = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "SELECT_LinkedIn_ID");
            try
            {
                odrReader = new DBReader(nDBEngine, gszConnectionString, false, SQLSTR, 0, null);
                while (odrReader.Read())
                {
                    if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                    {
                        arrFB9.Add(odrReader.GetString(0));
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                            arrFB9LDate.Add(odrReader.GetString(1));
                        else
                            arrFB9LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB9ID.Add(odrReader.GetString(10));
                        else
                            arrFB9ID.Add(String.Empty);
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrFB9I.Add(odrReader.GetString(11));
                        else
                            arrFB9I.Add(String.Empty);
                        arrFB9RID.Add(odrReader.GetString(12));

                    }
                    if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                    {
                        arrFB8.Add(odrReader.GetString(2));
                        if (odrReader[3] != DBNull.Value && odrReader.GetString(3) != "")
                            arrFB8LDate.Add(odrReader.GetString(3));
                        else
                            arrFB8LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB8ID.Add(odrReader.GetString(10));
                        else
                            arrFB8ID.Add(String.Empty);
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrFB8I.Add(odrReader.GetString(11));
                        else
                            arrFB8I.Add(String.Empty);
                        arrFB8RID.Add(odrReader.GetString(12));
                    }
                    if (odrReader[4] != DBNull.Value && odrReader.GetString(4) != "")
                    {
                        arrFB7.Add(odrReader.GetString(4));
                        if (odrReader[5] != DBNull.Value && odrReader.GetString(5) != "")
                            arrFB7LDate.Add(odrReader.GetString(5));
                        else
                            arrFB7LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB7ID.Add(odrReader.GetString(10));
                        else
                            arrFB7ID.Add(String.Empty);
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrFB7I.Add(odrReader.GetString(11));
                        else
                            arrFB7I.Add(String.Empty);
                        arrFB7RID.Add(odrReader.GetString(12));
                    }
                    if (odrReader[6] != DBNull.Value && odrReader.GetString(6) != "")
                    {
                        arrFB6.Add(odrReader.GetString(6));
                        if (odrReader[7] != DBNull.Value && odrReader.GetString(7) != "")
                            arrFB6LDate.Add(odrReader.GetString(7));
                        else
                            arrFB6LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB6ID.Add(odrReader.GetString(10));
                        else
                            arrFB6ID.Add(String.Empty);
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrFB6I.Add(odrReader.GetString(11));
                        else
                            arrFB6I.Add(String.Empty);
                        arrFB6RID.Add(odrReader.GetString(12));
                    }
                    if (odrReader[8] != DBNull.Value && odrReader.GetString(8) != "")
                    {
                        arrFB5.Add(odrReader.GetString(8));
                        if (odrReader[9] != DBNull.Value && odrReader.GetString(9) != "")
                            arrFB5LDate.Add(odrReader.GetString(9));
                        else
                            arrFB5LDate.Add(BrLastUpdatedDate);
                        if (odrReader[10] != DBNull.Value && odrReader.GetString(10) != "")
                            arrFB5ID.Add(odrReader.GetString(10));
                        else
                            arrFB5ID.Add(String.Empty);
                        if (odrReader[11] != DBNull.Value && odrReader.GetString(11) != "")
                            arrFB5I.Add(odrReader.GetString(11));
                        else
                            arrFB5I.Add(String.Empty);
                        arrFB5RID.Add(odrReader.GetString(12));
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


            for (int i = 0; i < arrFB5.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrFB5[i].ToString());
                fnGetLI(arrFB5[i].ToString(), arrFB5LDate[i].ToString(), arrFB5ID[i].ToString(), arrFB5I[i].ToString(), arrFB5RID[i].ToString(),"");
            }

            for (int i = 0; i < arrFB6.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrFB6[i].ToString());
                fnGetLI(arrFB6[i].ToString(), arrFB6LDate[i].ToString(), arrFB6ID[i].ToString(), arrFB6I[i].ToString(), arrFB6RID[i].ToString(), "2");
            }

            for (int i = 0; i < arrFB7.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrFB7[i].ToString());
                fnGetLI(arrFB7[i].ToString(), arrFB7LDate[i].ToString(), arrFB7ID[i].ToString(), arrFB7I[i].ToString(), arrFB7RID[i].ToString(), "3");
            }

            for (int i = 0; i < arrFB8.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrFB8[i].ToString());
                fnGetLI(arrFB8[i].ToString(), arrFB8LDate[i].ToString(), arrFB8ID[i].ToString(), arrFB8I[i].ToString(), arrFB8RID[i].ToString(), "4");
            }
            for (int i = 0; i < arrFB9.Count; i++)
            {
                HttpContext.Current.Trace.Write("LinkedIn=", arrFB9[i].ToString());
                fnGetLI(arrFB9[i].ToString(), arrFB9LDate[i].ToString(), arrFB9ID[i].ToString(), arrFB9I[i].ToString(), arrFB9RID[i].ToString(), "5");
            }
            return "1";
        }

    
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

        [WebMethod]
        public string GetGroupNewsFeed()
        {
            
            string SQLSTR = "";
            string LAST_UPDATED_DATE = "";
            string strGroupNames = "";
            string strPrevID = "";
            string strNamestr = "";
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
                if (odrReader.RecordsCount > 0)
                {
                    while (odrReader.Read())
                    {
                        nPos = nPos + 1;
                        if (strPrevID != "" && strPrevID != null && strPrevID!=odrReader.GetString(0))
                        {
                            arrArticleName.Add(strNamestr);
                            strNamestr = "";
                        }

                        if (odrReader[0] != DBNull.Value && odrReader.GetString(0) != "")
                        {
                            if (strPrevID == "" || strPrevID == null)
                            {
                                arrGroupIDs.Add(odrReader.GetString(0));
                            }
                            else if (strPrevID != "" && strPrevID != null && strPrevID != odrReader.GetString(0))
                            {
                                arrGroupIDs.Add(odrReader.GetString(0));
                            }
                        }
                        if (odrReader[1] != DBNull.Value && odrReader.GetString(1) != "")
                        {
                            if (strNamestr == "" || strNamestr == null)
                            {
                                strNamestr = odrReader.GetString(1);
                            }
                            else
                                strNamestr = strNamestr+"#"+ odrReader.GetString(1);
                        }

                        if (strPrevID != odrReader.GetString(0))
                        {
                            if (odrReader[2] != DBNull.Value && odrReader.GetString(2) != "")
                                arrUpdatedDate.Add(odrReader.GetString(2));
                            else
                                arrUpdatedDate.Add(LAST_UPDATED_DATE);
                        }
                        strPrevID = odrReader.GetString(0);
                    }
                    if (nPos == odrReader.RecordsCount)
                    {
                        arrArticleName.Add(strNamestr);
                    }
                }
                else // if no feed entries found
                {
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
                        int nEnterID = 901;
                        int nModID = 913;

                        HttpContext.Current.Trace.Warn(odrError.ToString());
                        CommonObj.SaveAuditInfo("News Feeds", "", nEnterID, nModID, odrError.ToString(), "");
                    }

                }

            }
            catch (Exception odrError)
            {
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

            for (int i = 0; i < arrGroupIDs.Count; i++)
            {
                HttpContext.Current.Trace.Write("News Feed =", arrGroupIDs[i].ToString());
                string[] strgroupnameArr = null;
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
            HttpContext.Current.Trace.Write("Website", strSiteId);
            try
            {
                string strResult = new evmeNia.Classes.Utils().PrepareClient().GetWebsiteMonitorDetailsContent(strSiteId, DateTime.Parse(strLastUpdDate), DateTime.Now);
                fnSaveRecords(strResult, "WebsiteContent",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_WEBSITE (AUTO_ID, SITE_ID, SRC_TYPE, TITLE, URL, CONTENT, PUBLISHED_AT, TRAN_DATE) VALUES (@AUTO_ID, @ID, @TYPE, @TITLE, @URL, @CONTENT, NULLIF(@PUBLISHED_AT, ''), NOW())",
                    "UPDATE FM_LK SET WEB_LAST_UP = NOW() WHERE AUTO_ID = @AUTO_ID",
                    new Dictionary<string, object> { { "@AUTO_ID", strAutoId }, { "@ID", strSiteId }, { "@TYPE", strType } });
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(ex.ToString());
                CommonObj.SaveAuditInfo("Website", "", 901, 913, "GET Website ERROR for " + strSiteId + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Stores the Wikipedia articles the gateway finds for one name.
        /// </summary>
        public void fnGetWikipedia(string strName, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string strType)
        {
            HttpContext.Current.Trace.Write("Wikipedia", strName);
            try
            {
                string strResult = new evmeNia.Classes.Utils().PrepareClient().GetWikiDetails(strName);
                fnSaveRecords(strResult, "WikiDetails",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_WIKI (AUTO_ID, WIKI_NAME, TITLE, URL, SUMMARY, TRAN_DATE) VALUES (@AUTO_ID, @ID, @TITLE, @URL, @SUMMARY, NOW())",
                    "UPDATE FM_LK SET WIKI_LAST_UP = NOW() WHERE M_ID = @M_ID",
                    new Dictionary<string, object> { { "@AUTO_ID", strAutoId }, { "@ID", strName }, { "@M_ID", strMID } });
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(ex.ToString());
                CommonObj.SaveAuditInfo("Wikipedia", "", 901, 913, "GET Wikipedia ERROR for " + strName + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Stores the deep-web entries the gateway holds for one id since its last update.
        /// </summary>
        public void fnGetDeepWebDetails(string strId, string strLastUpdDate, string strAutoId, string strType)
        {
            HttpContext.Current.Trace.Write("DeepWeb", strId);
            try
            {
                string strResult = new evmeNia.Classes.Utils().PrepareClient().GetDeepWebDetails(strId, DateTime.Parse(strLastUpdDate), DateTime.Now);
                fnSaveRecords(strResult, "DeepWebDetails",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_DEEP_WEB (AUTO_ID, DW_ID, SRC_TYPE, TITLE, URL, CONTENT, PUBLISHED_AT, TRAN_DATE) VALUES (@AUTO_ID, @ID, @TYPE, @TITLE, @URL, @CONTENT, NULLIF(@PUBLISHED_AT, ''), NOW())",
                    "UPDATE FM_LK SET DW_LAST_UP = NOW() WHERE AUTO_ID = @AUTO_ID",
                    new Dictionary<string, object> { { "@AUTO_ID", strAutoId }, { "@ID", strId }, { "@TYPE", strType } });
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(ex.ToString());
                CommonObj.SaveAuditInfo("DeepWeb", "", 901, 913, "GET DeepWeb ERROR for " + strId + " " + ex.Message, "");
            }
        }

        /// <summary>
        /// Stores the LinkedIn profile the gateway holds for one id.
        /// </summary>
        public void fnGetLI(string strId, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string strType)
        {
            HttpContext.Current.Trace.Write("LinkedIn", strId);
            try
            {
                string strResult = new evmeNia.Classes.Utils().PrepareClient().GetLinkedInProfile(strId);
                fnSaveRecords(strResult, "LinkedInProfile",
                    "INSERT INTO " + FTSM_SCHEMA + "SM_LI_PROFILE (AUTO_ID, LI_ID, SRC_TYPE, FULL_NAME, HEADLINE, LOCATION, INDUSTRY, PICTURE_URL, PROFILE_URL, TRAN_DATE) VALUES (@AUTO_ID, @ID, @TYPE, @FULL_NAME, @HEADLINE, @LOCATION, @INDUSTRY, @PICTURE_URL, @PROFILE_URL, NOW())",
                    "UPDATE FM_LK SET LI_LAST_UP = NOW() WHERE M_ID = @M_ID",
                    new Dictionary<string, object> { { "@AUTO_ID", strAutoId }, { "@ID", strId }, { "@TYPE", strType }, { "@M_ID", strMID } });
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(ex.ToString());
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
            XmlDocument xmlDoc = (strXML ?? "").TrimStart().StartsWith("<") ? LoadXmlDoc(strXML) : null;
            DBAccess objDB = new DBAccess(nDBEngine, gszConnectionString);
            try
            {
                objDB.BeignTransaction();
                if (xmlDoc != null)
                {
                    foreach (XmlNode xNode in xmlDoc.DocumentElement.SelectNodes(strNode))
                    {
                        Dictionary<string, object> dicRow = new Dictionary<string, object>(dicParams);
                        foreach (Match m in Regex.Matches(strInsert, @"@\w+"))
                            if (!dicRow.ContainsKey(m.Value))
                                dicRow[m.Value] = xNode.SelectSingleNode(m.Value.Substring(1)) != null ? xNode.SelectSingleNode(m.Value.Substring(1)).InnerText : "";
                        objDB.ExecCommand(strInsert, dicRow);
                        nCount++;
                    }
                }
                if (strUpdate != null)
                    objDB.ExecCommand(strUpdate, dicParams);
                objDB.CommitTranaction();
            }
            catch (Exception ex)
            {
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
