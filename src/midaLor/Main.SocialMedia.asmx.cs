/*
 * Records the outcome of Facebook fetches against a member's FM_lK row, stores raw XML payloads,
 * and triggers live social media refreshes from web methods of the Main service. fnErrorFB turns
 * an error id, request id or error message into an UPDATE of date, status or message columns,
 * choosing the photo column set when the caller was fnGetFB_AlbumPhotos. fnInsertXMLFB fills a
 * query template read from the queries file and runs it, and LoadXmlDoc parses a string into an
 * XmlDocument. The two web methods do nothing unless the GetSocialMedia app setting is "1";
 * otherwise they dispatch on the request Type to SMSocial fetch calls, each in its own try so one
 * failure is traced and the rest still run.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Xml;
using OA.DB;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Web.UI.WebControls;
using System.Data.SqlTypes;
using System.Configuration;
using System.Web.Services.Protocols;

namespace midaLor
{
    public partial class Main : System.Web.Services.WebService
    {
       /// <summary>
       /// Takes one of three branches in order: error id "300" stamps the last-update date;
       /// otherwise a non-empty request id writes status 3 with that id; otherwise a status code is
       /// derived from the error text. szFrom equal to fnGetFB_AlbumPhotos switches every branch to
       /// the photo columns (FB_PH_...), and any other value uses the post columns.
       /// </summary>
       public void fnErrorFB(string accountNbr, string szError, string szErrorId,DBAccess objDataAccess,string szFrom,string strMID, string szRequestID)
       {
           string query = "";
           // Null becomes an empty string so Replace cannot throw, and doubling single quotes lets
           // the text sit inside a SQL string literal, e.g. O'Neil becomes O''Neil.
           string szErrorSql = (szError ?? "").Replace("'", "''");
           string strMIDSql = (strMID ?? "").Replace("'", "''");
           // The "300" branch wins even when a request id or message is also passed, and it writes
           // neither the status nor the message column.
           if (szErrorId == "300")
           {
               if (szFrom == "fnGetFB_AlbumPhotos")
               {
                   //track the last update date time    
                   query = "UPDATE FM_lK SET FB_PH_LAST_UP%NBR% = CONVERT(varchar(10),'" + DateTime.Now.ToString("MM/dd/yyyy") + "',101) WHERE M_ID = '" + strMIDSql + "'";
               }
               else
               {
                   //track the last update date time    
                   query = "UPDATE FM_lK SET FB_LAST_UP%NBR% = CONVERT(varchar(10),'" + DateTime.Now.ToString("MM/dd/yyyy") + "',101) WHERE M_ID = '" + strMIDSql + "'";
               }


               // %NBR% selects a numbered column, so accountNbr "2" turns FB_LAST_UP%NBR% into
               // FB_LAST_UP2; accountNbr is inserted as given.
               query = query.Replace("%NBR%", accountNbr);
               objDataAccess.ExecCommand(query);
               // Traced under category "300" with the full query text; unlike the other branches,
               // a failing ExecCommand here is not caught and reaches the caller.
               HttpContext.Current.Trace.Write("300", query);
           }
           else if (!string.IsNullOrEmpty(szRequestID))
           {
               // Any exception from the update is swallowed, so the caller gets no sign of failure
               // and the row keeps its previous values.
               try
               {
                   string szRequestIDSql = szRequestID.Replace("'", "''");
                   if (szFrom == "fnGetFB_AlbumPhotos")
                   {
                       // Status '3' is stored together with the request id and the escaped error
                       // message, on the photo columns here and on FB_ST_ID/REQ_ID below.
                       query = "Update  FAMILYTREE.dbo.FM_LK set FB_PH_ST_ID ='3'  ,REQ_PH_ID='" + szRequestIDSql + "',Message='" + szErrorSql + "' where M_ID='" + strMIDSql + "'";
                   }
                   else
                   {
                       query = "Update  FAMILYTREE.dbo.FM_LK set FB_ST_ID ='3'  ,REQ_ID='" + szRequestIDSql + "',Message='" + szErrorSql + "' where M_ID='" + strMIDSql + "'";
                   }
                   objDataAccess.ExecCommand(query);
               }
               catch (Exception)
               {
               }
           }
           else
           {
               string szStatus;
               // Checks run in this order, so the first match decides: null or empty text, or text
               // with "Not Found", gives 1; "Bad Request" gives 2; "Logged errorId = " gives 5;
               // "No response from facebook" gives 6; anything else gives 8. For example "Bad
               // Request: Not Found" gives 1 because the "Not Found" test comes first, and the
               // matches are case-sensitive.
               if (string.IsNullOrEmpty(szError) || szError.Contains("Not Found"))
                   szStatus = "1";
               else if (szError.Contains("Bad Request"))
                   szStatus = "2";
               else if (szError.Contains("Logged errorId = "))
                   szStatus = "5";
               else if (szError.Contains("No response from facebook"))
                   szStatus = "6";
               else
                   szStatus = "8";

               // As in the request id branch, failures are swallowed and leave the status
               // unchanged.
               try
               {
                   if (szFrom == "fnGetFB_AlbumPhotos")
                   {
                       query = "Update  FAMILYTREE.dbo.FM_LK set FB_PH_ST_ID ='" + szStatus + "',Message='" + szErrorSql + "' where M_ID='" + strMIDSql + "'";
                   }
                   else
                   {
                       query = "Update  FAMILYTREE.dbo.FM_LK set FB_ST_ID ='" + szStatus + "',Message='" + szErrorSql + "' where M_ID='" + strMIDSql + "'";
                   }
                   objDataAccess.ExecCommand(query);
               }
               catch (Exception)
               {
               }
           }
       }


       /// <summary>
       /// Reads the INSERT_SM_FB_XML template from the file at strQueriesFilePath and replaces
       /// %1..%4 with the auto id, the XML text, the type and the current time before running it.
       /// </summary>
       public void fnInsertXMLFB(OA.DB.DBAccess objDBAccess, string strAutoId, string strXML, string strType)
       {
           string strQuery = evmeNia.Common.GetQueryFromXML(strQueriesFilePath, "INSERT_SM_FB_XML");
           
           
           // The first three values are null-guarded and quote-doubled because they land inside
           // SQL literals of the template.
           strQuery = strQuery.Replace("%1", (strAutoId ?? "").Replace("'", "''"));
           strQuery = strQuery.Replace("%2", (strXML ?? "").Replace("'", "''"));
           strQuery = strQuery.Replace("%3", (strType ?? "").Replace("'", "''"));
           // The timestamp uses DateTime.ToString() with the server's current culture, so its
           // format depends on the server's regional settings.
           strQuery = strQuery.Replace("%4", System.DateTime.Now.ToString());
           // A failed insert is only written to the trace as a warning and is not rethrown, so
           // callers carry on as if it succeeded.
           try
           {
               objDBAccess.ExecCommand(strQuery);
           }
           catch (Exception ex)
           {
               HttpContext.Current.Trace.Warn(ex.ToString());
           }
       }
      

        /// <summary>
        /// Returns null for a null or empty string instead of an empty document; malformed XML
        /// makes LoadXml throw an XmlException, which is not caught here and reaches the caller.
        /// </summary>
        public XmlDocument LoadXmlDoc(string strXML)
        {
            XmlDocument objXml = null;
            if (strXML == null)
                return null;
            if (strXML.Length == 0)
                return null;
            else
            {
                objXml = new XmlDocument();
                objXml.LoadXml(strXML);
                return objXml;
            }
        }

       
        /// <summary>
        /// Type "1" fetches Facebook posts, "2" runs the four Twitter fetches (posts, following,
        /// followers, count), and "0" runs the Twitter fetches and then Facebook posts; any other
        /// Type matches no case and does nothing. Nothing is returned to the client, and results
        /// only appear through what SMSocial does.
        /// </summary>
        [WebMethod(EnableSession = true, Description = "Returns the Lists of Facebook posts")]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public void fnGetLiveSocialMedia1(SearchParam objparam)
        {
           
            SMSocial objSM = new SMSocial();
             // A missing setting reads as null, which fails the comparison with "1", so the method
             // then only writes its begin and end trace lines.
             string szSMFlag = System.Configuration.ConfigurationManager.AppSettings["GetSocialMedia"];
             HttpContext.Current.Trace.Warn("Begin fnGetLiveSocialMedia");

             // objparam is first dereferenced inside this block, so a null parameter throws only
             // when the flag is "1".
             if (szSMFlag == "1")
             {
                 switch (objparam.Type)
                 {
                     case "1":
                           try
                           {
                               objSM.fnGetFB_PST_ID(objparam.AutoId);
                           }
                           catch (Exception ex)
                           {
                               HttpContext.Current.Trace.Warn("fnGetLiveMediaFB error: " + ex.ToString());
                           }
                        break;
                     case "2":
                             try
                             {
                                 objSM.fnGetTW_PST_ID(objparam.AutoId);
                             }
                             catch (Exception ex)
                             {
                                 HttpContext.Current.Trace.Warn("fnGetLiveMediaTweet error: " + ex.ToString());
                             }
                       
                            // Each Twitter call has its own try, so a failed posts fetch still
                            // lets the following, followers and count fetches run for the same
                            // AutoId.
                            try
                            {
                                objSM.fnGetTW_FLWG_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                HttpContext.Current.Trace.Warn("fnGetLiveTweetFollowing error: " + ex.ToString());
                            }
                            try
                            {
                                objSM.fnGetTW_FLWR_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                HttpContext.Current.Trace.Warn("fnGetLiveTweetFollowers error: " + ex.ToString());
                            }

                            try
                            {
                                objSM.fnGetTW_CNT_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                HttpContext.Current.Trace.Warn("fnGetLiveTwitterFriendsCount error: " + ex.ToString());
                            }
                       break;
                     // Type "0" runs the Twitter calls before the Facebook one, so a slow or
                     // failing Twitter fetch delays but does not block the Facebook posts fetch.
                     case "0" :
                            try
                            {
                                objSM.fnGetTW_PST_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                HttpContext.Current.Trace.Warn("fnGetLiveMediaTweet error: " + ex.ToString());
                            }

                            try
                            {
                                objSM.fnGetTW_FLWG_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                HttpContext.Current.Trace.Warn("fnGetLiveTweetFollowing error: " + ex.ToString());
                            }
                            try
                            {
                                objSM.fnGetTW_FLWR_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                HttpContext.Current.Trace.Warn("fnGetLiveTweetFollowers error: " + ex.ToString());
                            }

                            try
                            {
                                objSM.fnGetTW_CNT_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                HttpContext.Current.Trace.Warn("fnGetLiveTwitterFriendsCount error: " + ex.ToString());
                            }
                           
                            try
                            {
                                objSM.fnGetFB_PST_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                HttpContext.Current.Trace.Warn("fnGetLiveMediaFB error: " + ex.ToString());
                            }
                        break;
                 }
             }
             HttpContext.Current.Trace.Warn("End fnGetLiveSocialMedia");

        }

        /// <summary>
        /// Covers more networks than fnGetLiveSocialMedia1: "1" adds Facebook counts and album
        /// photos to the posts, "3" fetches Instagram user details and then media, "4" fetches
        /// YouTube, and "0" runs every fetch. Unmatched Type values, or a GetSocialMedia setting
        /// other than "1", do nothing, and no begin line is traced.
        /// </summary>
        [WebMethod(EnableSession = true, Description = "Returns the Lists of Facebook posts")]
        [SoapHeader("Credentials", Direction = SoapHeaderDirection.In)]
        public void fnGetLiveSocialMedia2(SearchParam objparam)
        {

            SMSocial objSM = new SMSocial();
            string szSMFlag = System.Configuration.ConfigurationManager.AppSettings["GetSocialMedia"];

            if (szSMFlag == "1")
            {
                switch (objparam.Type)
                {
                    case "1":
                        try
                        {
                            objSM.fnGetFB_PST_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveMediaFB error: " + ex.ToString());
                        }

                        try
                        {
                            // Runs after the posts fetch whether or not that fetch succeeded,
                            // because every call is caught separately.
                            objSM.fnGetFB_CNT_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveFBCount error: " + ex.ToString());
                        }

                        try
                        {
                            objSM.fnGetFB_PH_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveFBAlbumPhotos error: " + ex.ToString());
                        }
                        break;
                    case "2":
                        try
                        {
                            objSM.fnGetTW_PST_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveMediaTweet error: " + ex.ToString());
                        }
                        try
                        {
                            objSM.fnGetTW_FLWG_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveTweetFollowing error: " + ex.ToString());
                        }
                        try
                        {
                            objSM.fnGetTW_FLWR_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveTweetFollowers error: " + ex.ToString());
                        }

                        try
                        {
                            objSM.fnGetTW_CNT_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveTwitterFriendsCount error: " + ex.ToString());
                        }
                        break;
                    // User details are fetched before the media, and a failure in the first is
                    // traced without stopping the second.
                    case "3":
                        try
                        {
                            objSM.fnGetINST_User_DTL_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveInstagramCount error: " + ex.ToString());
                        }
                        try
                        {
                            objSM.fnGetINST_PH_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveInstagramPublicUserMedia error: " + ex.ToString());
                        }
                        break;
                    case "4":
                        try
                        {
                            objSM.fnGetYT_PST_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveYouTube error: " + ex.ToString());
                        }
                        break;
                    // Runs all eleven fetches in a fixed order: four Twitter, three Facebook, two
                    // Instagram, then YouTube, each wrapped so every one is attempted.
                    case "0":
                        try
                        {
                            objSM.fnGetTW_PST_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveMediaTweet error: " + ex.ToString());
                        }

                        try
                        {
                            objSM.fnGetTW_FLWG_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveTweetFollowing error: " + ex.ToString());
                        }
                        try
                        {
                            objSM.fnGetTW_FLWR_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveTweetFollowers error: " + ex.ToString());
                        }

                        try
                        {
                            objSM.fnGetTW_CNT_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveTwitterFriendsCount error: " + ex.ToString());
                        }

                        try
                        {
                            objSM.fnGetFB_PST_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveMediaFB error: " + ex.ToString());
                        }

                        try
                        {
                            objSM.fnGetFB_CNT_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveFBCount error: " + ex.ToString());
                        }

                        try
                        {
                            objSM.fnGetFB_PH_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveFBAlbumPhotos error: " + ex.ToString());
                        }

                        try
                        {
                            objSM.fnGetINST_User_DTL_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveInstagramCount error: " + ex.ToString());
                        }

                        try
                        {
                            objSM.fnGetINST_PH_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveInstagramPublicUserMedia error: " + ex.ToString());
                        }
                        try
                        {
                            objSM.fnGetYT_PST_ID(objparam.AutoId);
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("fnGetLiveYouTube error: " + ex.ToString());
                        }
                        break;
                }
            }
            // The end trace text is the same as in fnGetLiveSocialMedia1, so the trace alone does
            // not show which of the two methods ran.
            HttpContext.Current.Trace.Warn("End fnGetLiveSocialMedia");

        }
    }
}
