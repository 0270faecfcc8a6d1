/*
 * Pulls Facebook posts and page profile details for one Media record from a social media service,
 * parses the XML replies, and writes them to SQL through one DBAccess transaction per call.
 * GetFacebookPosts requests pages in a loop, numbered from 1. For each post detail it inserts
 * like, comment and place rows, inserts the post into SM_FB when its DATA_ID is not already there,
 * and builds a SolrRequest. Photo and video URLs are collected through BuildSM and flushed through
 * PushSM when the last page arrives. GetFacebookDetails makes a single request and hands the
 * deserialized page details to FBDTLPost. Both methods report their outcome through SetAuditInfo
 * and the timing fields on obj, and both commit after UpdateLastAccessDate, even on failure.
 */
using System;
using System.Collections;
using System.Web;
using System.Xml;
using System.Xml.XPath;
using System.Configuration;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using OA.DB;
using midaLor;
using midaLor.Classes.Solr;
using midaLor.Classes.Solr.Model;
namespace evmeNia.Classes
{
    public partial class XMLProcessor
    {
		/// <summary>
		/// obj supplies the screen name, the date window (Last_Update to DateTo), Auto_ID and
		/// Function_ID, and it receives the audit result and the timestamps. objService is called
		/// once per page until a page brings no FACEBOOK_INFO nodes, or brings no usable document.
		/// Rows from every page share one transaction, which is committed only in the branch that
		/// ends the loop or in the outer catch.
		/// </summary>
		public void GetFacebookPosts(midaLor.SocialMedia.Service objService, Media obj)
		{
			string PhotosDataID = "";
			string PhotoUrlLocOwn = "";
			string VideosDataID = "";
			string VideoUrlLocOwn = "";

			ArrayList Queries = new ArrayList();
			string FunctionID = obj.Function_ID;
			// QueueID is read with ToString on the indexer result, so a missing QueueId setting
			// throws a NullReferenceException before any try block is entered.
			string QueueID = ConfigurationManager.AppSettings["QueueId"].ToString();
			System.Web.HttpContext.Current.Trace.Warn("FBPost", "GetFacebookPosts");
			// strPrevAutoID starts empty and is set to obj.Auto_ID after the first detail, so
			// fnInsertStream gets "0" for the first post of this call and "1" for every later one.
			string strPrevAutoID = "";
			obj.CallStartDate = DateTime.Now.ToString();
			int val = 0;

			System.Xml.XmlDocument XMLDoc = null;
			System.Xml.XmlNodeList NodeList;
			long offset = 0;
			long count = 0;
			// count_Request is the page number sent to the service, starting at 1. It is raised
			// only after a page parses without an exception, and the end-of-data branches test it
			// to tell an empty first page from an empty later page.
			int count_Request = 1;
			// z is the sequence argument for GetID("10", z). It goes up by one after each BuildSM
			// call (post picture, video link, profile picture), so every media item in this call
			// gets its own z value.
			int z = 1;
			bool is_record = false;
			gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
			nDBEngine =
			   int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
			System.Web.HttpContext.Current.Trace.Warn("engine", nDBEngine.ToString());
			OA.DB.DBAccess objDBAccess = null;
			// RecordLogCount sums the FACEBOOK_INFO_DETAIL counts over all pages and is reported
			// as the record count on success. For example, pages holding 25 and 10 details give
			// 35.
			int RecordLogCount = 0;
			// PROCESS_ID goes up once per processed detail and feeds GetSolrID, so each
			// SolrRequest built in this call gets a different ID input.
			int PROCESS_ID = 1;

			try
			{
				try
				{
					midaLor.SocialMedia.ResponseResult xResResult = null;
					objDBAccess = new OA.DB.DBAccess(nDBEngine, gszConnectionString);
					// The transaction opened here spans every page. The inner catch rolls it back,
					// and each terminal branch commits it, so nothing written for earlier pages is
					// committed until the loop ends.
					objDBAccess.BeignTransaction();

					string strProcessedImageFB = "";
					int bIsProcessed = 0;
					string BADID = "";

				#region Get Facebook Posts
					string FBMode = ConfigurationManager.AppSettings["FBMode"];
					bool bChk = false;

					string strKeyword = "";
					string strPostType = "";

					//Likes
					string strLikeFromID = "";
					string strLikeFromName = "";
					string strLikeCount = "";

					//Comments
					string strAccount_ID = "";
					string strAccountName = "";
					string strStatus_ID = "";
					string strRet_Msg = "";
					string strCommCount = "";
					string strCommentTime = "";

					//Place
					string strPlaceID = "";
					string strPlaceName = "";
					string strStreet = "";
					string strZip = "";
					string strLat = "";
					string strLon = "";

					string strDetailID = "";
					string strDataID = "";
					string strUniqueID = "";

					//Creator and User
					string strFromID = "";
					string strFromName = "";

					string strMessage = "";
					string sPicture = "";
					string sLink = "";
					string sSource = "";
					string sSourceDescription = "";
					string strIcon = "";

					//To
					string strToID = "";
					string strToName = "";
					string strToCat = "";

					string strType = "";
					string strStatusType = "";
					string strPrvID = "";
					string strCreatedTime = "";
					string strUpdatedTime = "";
					string strStory = "";
					string strCaption = "";
					string strCategory = "";
					string strSrc = "";
					string strPrvVal = "";
					string strRetCount = "";
					string sProfilePicture = "";

					TraceObject(obj);
					bool bResult = false;
					List<SolrRequest> objListSolrRequest = new List<SolrRequest>();
					List<SMPhotos> objListPhotos = new List<SMPhotos>();
					List<SMPhotos> objListVideos = new List<SMPhotos>();

					// Each pass fetches one page. The loop ends only when is_record becomes true,
					// which happens in either end-of-data branch: an empty FACEBOOK_INFO list, or
					// a null document or failed audit.
					do
					{
					obj.SrvStartDate = DateTime.Now.ToString();
					// offset and count are filled by the service but not read afterwards.
					// Last_Update and DateTo are parsed with DateTime.Parse on each pass, so an
					// unparsable value throws into the outer catch (audit 20004).
					xResResult = objService.RW_GetFacebookPosts(midaLor.SocialMedia.ProfileType.Public, midaLor.SocialMedia.ResponseType.Xml, obj.Screen_Name, DateTime.Parse(obj.Last_Update), DateTime.Parse(obj.DateTo), count_Request, out offset, out count);        
					obj.SrvEndDate = DateTime.Now.ToString();
					XMLDoc = getXMLDoc(xResResult, obj, objDBAccess);
					// The page counts as usable when there is no audit, or when its ErrorCode is
					// "0", null or empty. Any other code sends control to the end-of-data branch.
					if (obj.Audit != null)
					{
						if ((obj.Audit.ErrorCode == "0") || ((obj.Audit.ErrorCode) == null) || (obj.Audit.ErrorCode == ""))
							bResult = true;
						else
							bResult = false;
					}
					else
					{
						bResult = true;
					}

					if ((XMLDoc != null) && (bResult))
					{
						XmlElement Root = XMLDoc.DocumentElement;
						strUniqueID = "";
						try
						{
							// An empty FACEBOOK_INFO list is the normal end of paging. The else
							// branch below finishes the run and commits.
							NodeList = Root.SelectNodes("FACEBOOK_INFO");
							if (NodeList.Count > 0)
							{
								string StrIsMe = "0";
								foreach (XmlNode FBInfo in NodeList)
								{
									strUniqueID = "";
									// bIsProcessed is reset per FACEBOOK_INFO node, not per
									// detail. When PhysicalSave is off it therefore stays 0 for
									// every detail under that node.
									bIsProcessed = 0;
									if (FBInfo.SelectSingleNode("KEYWORD") != null)
										strKeyword = FBInfo.SelectSingleNode("KEYWORD").InnerXml;
									else
										strKeyword = "";

									if (FBInfo.SelectSingleNode("POST_TYPE") != null)
										strPostType = FBInfo.SelectSingleNode("POST_TYPE").InnerXml;
									else
										strPostType = "";


									// The details are selected from the document root, not from
									// FBInfo. Every FACEBOOK_INFO node therefore walks the same
									// full set of FACEBOOK_INFO_DETAIL nodes and adds the whole
									// count to RecordLogCount.
									XmlNodeList FBInfo_detail = Root.SelectNodes("FACEBOOK_INFO_DETAIL");
									RecordLogCount = RecordLogCount + FBInfo_detail.Count;
									foreach (XmlNode FBInfoDetail in FBInfo_detail)
									{
										PhotoUrlLocOwn = "";
										VideoUrlLocOwn = "";
										// These values are filled only inside the TO, LIKES,
										// COMMENTS and PLACES loops. Clearing them here stops a
										// detail that has none of those nodes from carrying the
										// previous detail's values into INSERT_SM_FB.
										strLikeCount = strCommCount = strPlaceID = strPlaceName = strToID = strToName = strToCat = "";

										SolrRequest objSolrData = new SolrRequest();
										objSolrData.SM_TYPE = 1;
										// Int32.Parse throws on a non-numeric Auto_ID, which the
										// page-level catch turns into a rollback and audit 10000.
										objSolrData.AUTO_ID = Int32.Parse(obj.Auto_ID);
										objSolrData.STATUS_ID = 0;
										// Formatting DateTime.Now as text and parsing it back
										// drops the fractional seconds from the timestamp.
										objSolrData.TIME_STAMP = DateTime.Parse(DateTime.Now.ToString());
										objSolrData.QUEUE_ID=QueueID;
										objSolrData.COL1 = "SYS";
										objSolrData.ID = GetSolrID(FunctionID, PROCESS_ID, QueueID);
										objSolrData.COL4 = "1";
										//Detail ID
										if (FBInfoDetail.SelectSingleNode("DETAIL_ID") != null)
											strDetailID = FBInfoDetail.SelectSingleNode("DETAIL_ID").InnerXml;
										else
											strDetailID = "";

										objSolrData.ORG_TWEET_ID = strDetailID;

										//Data ID
										if (FBInfoDetail.SelectSingleNode("DATA_ID") != null)
										{
											strDataID = FBInfoDetail.SelectSingleNode("DATA_ID").InnerXml;
										}
										else
											strDataID = "";

										// The unique ID joins the data ID, the literal "_1_" and
										// Auto_ID. For example, DATA_ID "100_200" with Auto_ID
										// "42" gives "100_200_1_42". BuildSM calls receive this
										// value, so strUniqueID must be set before any of them
										// run.
										strUniqueID = strDataID + "_1_" + obj.Auto_ID;
										objSolrData.UNIQUEID = strUniqueID;
										objSolrData.SRC_ID = strDataID;

										if (strPrevAutoID != obj.Auto_ID)
										{
											val = 0;
										}
										else
											val = 1;

										// fnInsertStream runs for every detail, before the SM_FB
										// duplicate check, so it also runs for posts that are
										// already stored.
										fnInsertStream(obj.Auto_ID, "1", strDataID, val.ToString());

										strPrevAutoID = obj.Auto_ID;
										if (FBInfoDetail.SelectSingleNode("FROM_ID") != null)
										{
											strFromID = FBInfoDetail.SelectSingleNode("FROM_ID").InnerXml;
											// StrIsMe comes from compareDataID on the author ID
											// and is written as %STS_ISME%. It is declared outside
											// the detail loop, so a detail without FROM_ID reuses
											// the previous detail's value ("0" before any is set).
											StrIsMe = compareDataID(strFromID, obj, objService);
										}
										else
											strFromID = "";

										objSolrData.ACCOUNT_USER_ID = strFromID;
										if (FBInfoDetail.SelectSingleNode("FROM_NAME") != null)
											strFromName = FBInfoDetail.SelectSingleNode("FROM_NAME").InnerXml;
										else
											strFromName = "";
										objSolrData.DISPLAY_NAME = strFromName;

										if (FBInfoDetail.SelectSingleNode("FROM_CATEGORY") != null)
											strCategory = FBInfoDetail.SelectSingleNode("FROM_CATEGORY").InnerXml;
										else
											strCategory = "";

										if (FBInfoDetail.SelectSingleNode("STORY") != null)
											strStory = FBInfoDetail.SelectSingleNode("STORY").InnerXml;
										else
											strStory = "";
										objSolrData.TITLE = strStory;
										if (FBInfoDetail.SelectSingleNode("MESSAGE") != null)
											strMessage = FBInfoDetail.SelectSingleNode("MESSAGE").InnerXml;
										else
											strMessage = "";
										// Splitting on single spaces keeps empty entries. "a  b"
										// gives ["a", "", "b"] in POST_WORDS.
										string[] sNewText = strMessage.Split(' ');
										objSolrData.POST_WORDS = sNewText;
										objSolrData.POST = strMessage;

										if (FBInfoDetail.SelectSingleNode("TYPE") != null)
											strType = FBInfoDetail.SelectSingleNode("TYPE").InnerXml;
										else
											strType = "";

										// The picture URL is decoded first, then registered with
										// BuildSM as a photo with flag "1". BuildSM may update
										// PhotoUrlLocOwn through the ref argument, and that value
										// later becomes PIC_URL.
										if (FBInfoDetail.SelectSingleNode("PICTURE_URL") != null)
										{
											sPicture = FBInfoDetail.SelectSingleNode("PICTURE_URL").InnerXml;
											sPicture = CommonObj.DecodeFormFieldData(ref sPicture);
											// GetID is given the current z, and z is raised right
											// after BuildSM, so the next media item asks with the
											// next number.
											long nPicLastAutoId = GetID("10",z);

											BuildSM(sPicture, nPicLastAutoId, strUniqueID, ref PhotosDataID, ref PhotoUrlLocOwn, ref objListPhotos, "1");
											z++;
										}
										else
											sPicture = "";

										// A link is treated as a video only when TYPE is "video".
										// It then goes through BuildSM into the video list, and
										// VideoUrlLocOwn is what ends up in VIDEO_URL.
										if (FBInfoDetail.SelectSingleNode("LINK_URL") != null)
										{
											sLink = FBInfoDetail.SelectSingleNode("LINK_URL").InnerXml;
											if (strType == "video")
											{
												long nVidLastAutoId = GetID("10",z);

												BuildSM(sLink, nVidLastAutoId, strUniqueID, ref VideosDataID, ref VideoUrlLocOwn, ref objListVideos, "1");
												z++;
											}
										}
										else
											sLink = "";
										objSolrData.POST_URL = sLink;
										// Only "link" posts copy their link into URL_MENTIONS.
										// POST_URL gets the link for every type.
										if (strType == "link")
										{
											objSolrData.URL_MENTIONS = sLink;
										}
										if (FBInfoDetail.SelectSingleNode("NAME") != null)
											sSource = FBInfoDetail.SelectSingleNode("NAME").InnerXml;
										else
											sSource = "";
										objSolrData.SOURCE = sSource;

										if (FBInfoDetail.SelectSingleNode("CAPTION") != null)
											strCaption = FBInfoDetail.SelectSingleNode("CAPTION").InnerXml;
										else
											strCaption = "";

										if (FBInfoDetail.SelectSingleNode("ICON") != null)
											strIcon = FBInfoDetail.SelectSingleNode("ICON").InnerXml;
										else
											strIcon = "";

										if (FBInfoDetail.SelectSingleNode("STATUS_TYPE") != null)
											strStatusType = FBInfoDetail.SelectSingleNode("STATUS_TYPE").InnerXml;
										else
											strStatusType = "";

										if (FBInfoDetail.SelectSingleNode("OBJECT_ID") != null)
											strPrvID = FBInfoDetail.SelectSingleNode("OBJECT_ID").InnerXml;
										else
											strPrvID = "";

										if (FBInfoDetail.SelectSingleNode("SOURCE") != null)
											strSrc = FBInfoDetail.SelectSingleNode("SOURCE").InnerXml;
										else
											strSrc = "";

										if (FBInfoDetail.SelectSingleNode("CREATED_TIME") != null)
										{
											strCreatedTime = FBInfoDetail.SelectSingleNode("CREATED_TIME").InnerXml;
											// The hour of the parsed created time becomes
											// CREATED_AT_TIME. A value parsed to 10:20 gives 10,
											// and the short date string goes to CREATED_AT_DATE.
											objSolrData.CREATED_AT = DateTime.Parse(strCreatedTime);
											string date_date = DateTime.Parse(strCreatedTime).ToShortDateString();
											string date_time = DateTime.Parse(strCreatedTime).Hour.ToString();

											objSolrData.CREATED_AT_DATE = date_date;
											objSolrData.CREATED_AT_TIME = Int64.Parse(date_time);
										}
										else
											strCreatedTime = "";
										objSolrData.SRC_CREATED_AT = strCreatedTime;
										// The SQL date text is cut at the first '+' and 'T' is
										// replaced by a space. "2015-03-04T10:20:30+0000" becomes
										// "2015-03-04 10:20:30". With no CREATED_TIME the string
										// is empty, and the CONVERT below gets an empty literal.
										string[] sCrDateTemp = strCreatedTime.Split('T');
										string[] sCrDateTimeTemp = strCreatedTime.Split('+');
										string strCrDate = sCrDateTimeTemp[0];
										strCrDate = strCrDate.Replace("T", " ");
										if (FBInfoDetail.SelectSingleNode("UPDATED_TIME") != null)
											strUpdatedTime = FBInfoDetail.SelectSingleNode("UPDATED_TIME").InnerXml;
										else
											strUpdatedTime = "";

										string[] sDateUp = strUpdatedTime.Split('T');
										string[] sDateTimeUp = strUpdatedTime.Split('+');
										string strUpDate = sDateTimeUp[0];
										strUpDate = strUpDate.Replace("T", " ");

										if (FBInfoDetail.SelectSingleNode("PRIVACY_VALUE") != null)
											strPrvVal = FBInfoDetail.SelectSingleNode("PRIVACY_VALUE").InnerXml;
										else
											strPrvVal = "";

										if (FBInfoDetail.SelectSingleNode("SHARES_COUNT") != null)
										{
											strRetCount = FBInfoDetail.SelectSingleNode("SHARES_COUNT").InnerXml;
											// Int32.Parse throws on a non-numeric share count,
											// which aborts the page through the page-level catch.
											// A missing node gives RET_COUNT 0 and an empty
											// %SHARE_CNT%.
											objSolrData.RET_COUNT = Int32.Parse(strRetCount);
										}
										else
										{
											strRetCount = "";
											objSolrData.RET_COUNT = 0;
										}									

										// The profile picture goes through the same decode and
										// BuildSM path as the post picture, but with flag "0". It
										// shares PhotoUrlLocOwn, so the later of the two calls
										// decides PIC_URL.
										if (FBInfoDetail.SelectSingleNode("PROFILE_PICTURE_URL") != null)
										{
											sProfilePicture = FBInfoDetail.SelectSingleNode("PROFILE_PICTURE_URL").InnerXml;
											sProfilePicture = CommonObj.DecodeFormFieldData(ref sProfilePicture);
											long nPicLastAutoId = GetID("10",z);

											BuildSM(sProfilePicture, nPicLastAutoId, strUniqueID, ref PhotosDataID, ref PhotoUrlLocOwn, ref objListPhotos, "0");
											z++;
										}
										else
											sProfilePicture = "";

										objSolrData.PROFILE_PIC = sProfilePicture;

										// PIC_URL and VIDEO_URL are set by type here and then set
										// again unconditionally just before the request is added
										// to the list.
										if (strType == "video")
										{
											objSolrData.VIDEO_URL = VideoUrlLocOwn;
										}
										else if (strType == "photo")
										{
											objSolrData.PIC_URL = PhotoUrlLocOwn;
										}
										//To
										XmlNodeList ToS = FBInfoDetail.SelectNodes("TO");
										string strTo_UserMention = "";
										// All TO_ID values are joined with spaces into
										// USER_MENTIONS. For IDs 11 and 22 that gives "11 22". The
										// name and category fields keep only the last TO node's
										// values for INSERT_SM_FB.
										foreach (XmlNode To in ToS)// ---7
										{
											if (To.SelectSingleNode("TO_ID") != null)
												strToID = To.SelectSingleNode("TO_ID").InnerXml;
											else
												strToID = "";

											if ((strTo_UserMention != "") && (strTo_UserMention != null))
											{
												strTo_UserMention = strTo_UserMention + " " + strToID;
											}
											else
												strTo_UserMention = strToID;

											if (To.SelectSingleNode("TO_NAME") != null)
												strToName = To.SelectSingleNode("TO_NAME").InnerXml;
											else
												strToName = "";

											if (To.SelectSingleNode("TO_CATEGORY") != null)
												strToCat = To.SelectSingleNode("TO_CATEGORY").InnerXml;
											else
												strToCat = "";

										}//-----------7
										objSolrData.USER_MENTIONS = strTo_UserMention;

										//Likes
										XmlNodeList LikesS = FBInfoDetail.SelectNodes("LIKES");
										// One row per like entry is inserted. strLikeCount keeps
										// the count from the last LIKES node for the post row.
										foreach (XmlNode Likes in LikesS)
										{
											if (Likes.SelectSingleNode("LIKES_COUNT") != null)
												strLikeCount = Likes.SelectSingleNode("LIKES_COUNT").InnerXml;
											else
												strLikeCount = "";
											XmlNodeList LikesDatas = Likes.SelectNodes("DATA");
											foreach (XmlNode LikesData in LikesDatas)// ---7
											{
												if (LikesData.SelectSingleNode("FROM_ID") != null)
													strLikeFromID = LikesData.SelectSingleNode("FROM_ID").InnerXml;
												else
													strLikeFromID = "";
												if (LikesData.SelectSingleNode("FROM_NAME") != null)
													strLikeFromName = LikesData.SelectSingleNode("FROM_NAME").InnerXml;
												else
													strLikeFromName = "";

												// A like is stored when either its author ID or its
												// author name is present. Text values have single
												// quotes doubled before being placed inside the
												// query template.
												if ((strLikeFromID != "") || (strLikeFromName != ""))
												{
													string INSERT_LIKE = CONF.GetQueryFromXML("INSERT_LIKE");
													INSERT_LIKE = INSERT_LIKE.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
													INSERT_LIKE = INSERT_LIKE.Replace("%FROM_ID%", strLikeFromID.Replace("'", "''"));
													INSERT_LIKE = INSERT_LIKE.Replace("%FROM_NAME%", strLikeFromName.Replace("'", "''"));
													INSERT_LIKE = INSERT_LIKE.Replace("%POST_ID%", strDataID.Replace("'", "''"));
													INSERT_LIKE = INSERT_LIKE.Replace("%TIME_STAMP%", "GETDATE()");
													INSERT_LIKE = INSERT_LIKE.Replace("%AUTO_ID%", obj.Auto_ID);
													System.Web.HttpContext.Current.Trace.Warn("INSERT_LIKE", INSERT_LIKE);
													objDBAccess.ExecCommand(INSERT_LIKE);
												}

											}//-----------7
										}//-----------7

										XmlNodeList CommentsS = FBInfoDetail.SelectNodes("COMMENTS");
										foreach (XmlNode Comments in CommentsS)
										{
											if (Comments.SelectSingleNode("COMMENT_COUNT") != null)
												strCommCount = Comments.SelectSingleNode("COMMENT_COUNT").InnerXml;
											else
												strCommCount = "";
											XmlNodeList CommentsDatas = Comments.SelectNodes("DATA");
											foreach (XmlNode CommentsData in CommentsDatas)// ---7
											{
												if (CommentsData.SelectSingleNode("COMMENT_ID") != null)
													strStatus_ID = CommentsData.SelectSingleNode("COMMENT_ID").InnerXml;
												else
													strStatus_ID = "";

												if (CommentsData.SelectSingleNode("FROM_ID") != null)
													strAccount_ID = CommentsData.SelectSingleNode("FROM_ID").InnerXml;
												else
													strAccount_ID = "";

												if (CommentsData.SelectSingleNode("FROM_NAME") != null)
													strAccountName = CommentsData.SelectSingleNode("FROM_NAME").InnerXml;
												else
													strAccountName = "";

												if (CommentsData.SelectSingleNode("MESSAGE") != null)
													strRet_Msg = CommentsData.SelectSingleNode("MESSAGE").InnerXml;
												else
													strRet_Msg = "";

												if (CommentsData.SelectSingleNode("CREATED_TIME") != null)
													strCommentTime = CommentsData.SelectSingleNode("CREATED_TIME").InnerXml;
												else
													strCommentTime = "";

												// A comment is stored when it has a comment ID or an
												// author name. Comments link to the post through
												// strDataID.
												if ((strStatus_ID != "") || (strAccountName != "")) {

													string INSERT_COMMENT = CONF.GetQueryFromXML("INSERT_COMMENT");
													INSERT_COMMENT = INSERT_COMMENT.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
													INSERT_COMMENT = INSERT_COMMENT.Replace("%CMT_ID%", strStatus_ID.Replace("'", "''"));
													INSERT_COMMENT = INSERT_COMMENT.Replace("%FROM_ID%", strAccount_ID.Replace("'", "''"));
													INSERT_COMMENT = INSERT_COMMENT.Replace("%FROM_NAME%", strAccountName.Replace("'", "''"));
													INSERT_COMMENT = INSERT_COMMENT.Replace("%MESSAGE%", strRet_Msg.Replace("'", "''"));
													INSERT_COMMENT = INSERT_COMMENT.Replace("%CREATED_TIME%", strCommentTime.Replace("'", "''"));
													INSERT_COMMENT = INSERT_COMMENT.Replace("%POST_ID%", strDataID.Replace("'", "''"));
													INSERT_COMMENT = INSERT_COMMENT.Replace("%TIME_STAMP%", "GETDATE()");
													INSERT_COMMENT = INSERT_COMMENT.Replace("%AUTO_ID%", obj.Auto_ID);
													System.Web.HttpContext.Current.Trace.Warn("INSERT_COMMENT", INSERT_COMMENT);
													objDBAccess.ExecCommand(INSERT_COMMENT);

												}

											}//-----------7
										}//-----------7

										//Places Start
										XmlNodeList PlacesS = FBInfoDetail.SelectNodes("PLACES");
										// For each place, LOCATION, LAT and LON on the Solr
										// request are overwritten, so the last place and location
										// seen win.
										foreach (XmlNode Places in PlacesS)// -----9
										{
											if (Places.SelectSingleNode("PLACE_ID ") != null)
												strPlaceID = Places.SelectSingleNode("PLACE_ID ").InnerXml;
											else
												strPlaceID = "";

											if (Places.SelectSingleNode("PLACE_NAME") != null)
												strPlaceName = Places.SelectSingleNode("PLACE_NAME").InnerXml;
											else
												strPlaceName = "";
											objSolrData.LOCATION = strPlaceName;

											XmlNodeList LocationsDatas = Places.SelectNodes("LOCATION");
											foreach (XmlNode LocationsData in LocationsDatas)// -----9
											{
												if (LocationsData.SelectSingleNode("STREET") != null)
													strStreet = LocationsData.SelectSingleNode("STREET").InnerXml;
												else
													strStreet = "";

												if (LocationsData.SelectSingleNode("ZIP") != null)
													strZip = LocationsData.SelectSingleNode("ZIP").InnerXml;
												else
													strZip = "";

												if (LocationsData.SelectSingleNode("LATITUDE") != null)
													strLat = LocationsData.SelectSingleNode("LATITUDE").InnerXml;
												else
													strLat = "";
												objSolrData.LAT = strLat;

												if (LocationsData.SelectSingleNode("LONGITUDE") != null)
													strLon = LocationsData.SelectSingleNode("LONGITUDE").InnerXml;
												else
													strLon = "";
												objSolrData.LON = strLon;

												// A place row is written per LOCATION node when
												// either a street or a place ID is present.
												if ((strStreet != "") || (strPlaceID != ""))
												{
													string INSERT_PLACES = CONF.GetQueryFromXML("INSERT_PLACES");
													INSERT_PLACES = INSERT_PLACES.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
													INSERT_PLACES = INSERT_PLACES.Replace("%PLACE_ID%", strPlaceID.Replace("'", "''"));
													INSERT_PLACES = INSERT_PLACES.Replace("%PLACE_NAME%", strPlaceName.Replace("'", "''"));
													INSERT_PLACES = INSERT_PLACES.Replace("%STREET%", strStreet.Replace("'", "''"));
													INSERT_PLACES = INSERT_PLACES.Replace("%ZIP%", strZip.Replace("'", "''"));
													INSERT_PLACES = INSERT_PLACES.Replace("%LATITUDE%", strLat.Replace("'", "''"));
													INSERT_PLACES = INSERT_PLACES.Replace("%POST_ID%", strDataID.Replace("'", "''"));
													INSERT_PLACES = INSERT_PLACES.Replace("%LONGITUDE%", strLon.Replace("'", "''"));
													INSERT_PLACES = INSERT_PLACES.Replace("%TIME_STAMP%", "GETDATE()");
													INSERT_PLACES = INSERT_PLACES.Replace("%AUTO_ID%", obj.Auto_ID);
													System.Web.HttpContext.Current.Trace.Warn("INSERT_PLACES", INSERT_PLACES);
													objDBAccess.ExecCommand(INSERT_PLACES);

												}
											}//-----------9
										}//-----------9
										//Places End

										strMessage = strMessage.Replace("'", "''");
										strCaption = strCaption.Replace("'", "''");
										strStory = strStory.Replace("'", "''");
										sSourceDescription = sSourceDescription.Replace("'", "''");
										sSource = sSource.Replace("'", "''");
										sLink = sLink.Replace("'", "''");
										strFromName = strFromName.Replace("'", "''");
										sPicture = sPicture.Replace("'", "''");
										sProfilePicture = sProfilePicture.Replace("'", "''");

										// The existence check on SM_FB by DATA_ID makes a repeated
										// post skip the post insert. Its likes, comments, places,
										// stream entry and Solr request are still produced above
										// and below.
										BADID = "IF EXISTS (SELECT 1 FROM " + FTSM_SCHEMA + "SM_FB (NOLOCK) where DATA_ID='" + strDataID.Replace("'", "''") + "')  SELECT 1 ELSE SELECT 0";
										if (CheckData(BADID) == "0")
										{
											//Code changes for physical image save of Facebook SM

											ImageDraw objImg = new ImageDraw();
											byte[] PictureDataFB = null;
												// With PhysicalSave set to "1" the picture is
												// fetched and saved through ImageDraw. A result
												// containing "Image exception" gives bIsProcessed 2
												// and falls back to the picture URL. Any other
												// result gives 1 and stores the saved path.
												if (ConfigurationManager.AppSettings["PhysicalSave"] == "1")
												{
													PictureDataFB = objImg.GetPhoto(sPicture);
													strProcessedImageFB = objImg.SavePhotoByte(FBMode, PictureDataFB, strDataID, obj.Screen_Name);
													bIsProcessed = (strProcessedImageFB != "") ? 1 : 2;
													if (strProcessedImageFB.Contains("Image exception"))
													{
														bIsProcessed = 2;
														strProcessedImageFB = sPicture;
													}
													else
													{
														bIsProcessed = 1;
														strProcessedImageFB = strProcessedImageFB.Replace("'", "''");
													}
												}
											else
												strProcessedImageFB = sPicture;
												// When PhysicalSave is not "1", %PICTURE% gets the
												// already escaped picture URL.
												System.Web.HttpContext.Current.Trace.Warn("physicalImg", strProcessedImageFB);

												string INSERT_SM_FB = CONF.GetQueryFromXML("INSERT_SM_FB");
												INSERT_SM_FB = INSERT_SM_FB.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%FROMID%", strFromID.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%FROMNAME%", strFromName);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%MESSAGE%", strMessage);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%INT_URL%", sPicture);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%LINK%", sLink);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%NAME%", sSource);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%DESCRIPTION%", sSourceDescription);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%CAPTION%", strCaption);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%ICON%", strIcon.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%TYPE%", strType.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%STATUS_TYPE%", strStatusType.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%OBJECT_ID%", strPrvID.Replace("'", "''"));
												// CREATED_TIME and UPDATED_TIME are sent as
												// converted raw text. CR_DATE and UP_DATE below are
												// sent as DATETIME built from the trimmed strings.
												INSERT_SM_FB = INSERT_SM_FB.Replace("%CREATED_TIME%", "CONVERT(varchar(max),'" + strCreatedTime.Replace("'", "''") + "',101)");
												INSERT_SM_FB = INSERT_SM_FB.Replace("%UPDATED_TIME%", "CONVERT(varchar(max),'" + strUpdatedTime.Replace("'", "''") + "',101)");
												INSERT_SM_FB = INSERT_SM_FB.Replace("%STORY%", strStory);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%TIME_STAMP%", "GETDATE()");
												INSERT_SM_FB = INSERT_SM_FB.Replace("%USER_NAME%", (obj.Email ?? "").Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%AUTO_ID%", obj.Auto_ID);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%SOURCE%", strSrc.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%CATEGORY%", strCategory.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%PRV_VAL%", strPrvVal.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%LIKE_CNT%", strLikeCount.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%COMM_CNT%", strCommCount.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%SHARE_CNT%", strRetCount.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%POST_TYPE%", strPostType.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%DETAIL_ID%", strDetailID.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%TO_ID%", strToID.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%TO_NAME%", strToName.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%TO_CATEGORY%", strToCat.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%PLACE_ID%", strPlaceID.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%PLACE_NAME%", strPlaceName.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%DATA_ID%", strDataID.Replace("'", "''"));
												INSERT_SM_FB = INSERT_SM_FB.Replace("%CR_DATE%", "CONVERT(DATETIME,'" + strCrDate.Replace("'", "''") + "')");
												INSERT_SM_FB = INSERT_SM_FB.Replace("%UP_DATE%", "CONVERT(DATETIME,'" + strUpDate.Replace("'", "''") + "')");
												INSERT_SM_FB = INSERT_SM_FB.Replace("%STS_ISME%", StrIsMe);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%IS_PROC%", bIsProcessed.ToString());
												INSERT_SM_FB = INSERT_SM_FB.Replace("%PICTURE%", strProcessedImageFB);
												INSERT_SM_FB = INSERT_SM_FB.Replace("%PROFILE_PIC%", sProfilePicture);

												System.Web.HttpContext.Current.Trace.Warn("INSERT_SM_FB", INSERT_SM_FB);

												objDBAccess.ExecCommand(INSERT_SM_FB);
										}
										// The final PIC_URL and VIDEO_URL are whatever BuildSM
										// last left in the Own variables for this detail. They
										// were cleared at the start of the detail, so a detail
										// with no media gets empty URLs.
										objSolrData.VIDEO_URL = VideoUrlLocOwn;
										objSolrData.PIC_URL = PhotoUrlLocOwn;
										objListSolrRequest.Add(objSolrData);
										PROCESS_ID = PROCESS_ID + 1;
									}
								}
							}
							else
							{
								// An empty first page is audited as 20002 "No Record Found". An
								// empty later page means earlier pages held data, so success is
								// reported with RecordLogCount.
								if (count_Request <= 1)
								{
									SetAuditInfo(obj, "20002", "No Record Found","0","0");
								}
								else
								{
									SetAuditInfo(obj, "0", "", "NULL", RecordLogCount.ToString());	
								}
								is_record = true;
								UpdateLastAccessDate(obj, objDBAccess);

								// Queued photos and videos are only written when InsertSMTables is
								// "1". PushSM takes "1" for the photo list and "2" for the video
								// list, and it adds to Queries and the Solr list through ref.
								if (ConfigurationManager.AppSettings["InsertSMTables"] == "1")
								{
									if (objListPhotos.Count > 0)
									{
										System.Web.HttpContext.Current.Trace.Warn("before PushSM,objListPhotos.Count",objListPhotos.Count.ToString());
										PushSM(PhotosDataID, objListPhotos, "1", obj.Function_ID, QueueID, "1", ref Queries, ref objListSolrRequest);
									}
									if (objListVideos.Count > 0)
									{
										System.Web.HttpContext.Current.Trace.Warn("before PushSM,objListVideos.Count",objListVideos.Count.ToString());
										PushSM(VideosDataID, objListVideos, "1", obj.Function_ID, QueueID, "2", ref Queries, ref objListSolrRequest);
									}
									
									// A failing media query is only traced. The remaining queries
									// in the list are skipped, while the commit below still runs.
									if (Queries.Count > 0)
									{
										try
										{
											foreach (string strQuery in Queries)
											{
												objDBAccess.ExecCommand(strQuery);	
											}
										}
										catch (Exception ex)
										{
											System.Web.HttpContext.Current.Trace.Warn("Insert SM Photo Video Exception", ex.ToString());
										}
										finally
										{

										}
									}
								}
								// This commit covers all rows from every page of this call.
								objDBAccess.CommitTranaction();
								obj.CallEndDate = DateTime.Now.ToString();
							}

							// The page number advances only when this page's processing did not
							// throw.
							count_Request++;
						}
						catch (Exception ex)
						{
							try
							{
								// A failed page rolls back the whole transaction, including
								// earlier pages, and records 10000. If the rollback itself fails,
								// 10001 is recorded instead.
								objDBAccess.RollBackTransaction();
								SetAuditInfo(obj, "10000", "RollBack: " + ex.ToString(), "1","0");
							}
							catch (Exception ex1)
							{
								SetAuditInfo(obj, "10001", "Error RollBack: " + ex1.ToString(), "1","0");
							}
							obj.CallEndDate = DateTime.Now.ToString();
						}

					}
					else
					{
						// On the first request a null document or error code keeps any audit
						// already on obj. Only when there is none is "No Record Found" set. After
						// earlier pages, success is reported with RecordLogCount.
						if (count_Request <= 1)
						{
							if (obj.Audit == null)
								SetAuditInfo(obj, "20002", "No Record Found","0","0");
						}
						else
						{
							SetAuditInfo(obj, "0", "", "0", RecordLogCount.ToString());	
						}
						is_record = true;
						UpdateLastAccessDate(obj, objDBAccess);

						if (ConfigurationManager.AppSettings["InsertSMTables"] == "1")
						{
							if (objListPhotos.Count > 0)
							{
								System.Web.HttpContext.Current.Trace.Warn("before PushSM,objListPhotos.Count",objListPhotos.Count.ToString());
								PushSM(PhotosDataID, objListPhotos, "1", obj.Function_ID, QueueID, "1", ref Queries, ref objListSolrRequest);
							}
							if (objListVideos.Count > 0)
							{
								System.Web.HttpContext.Current.Trace.Warn("before PushSM,objListVideos.Count",objListVideos.Count.ToString());
								PushSM(VideosDataID, objListVideos, "1", obj.Function_ID, QueueID, "2", ref Queries, ref objListSolrRequest);
							}
							if (Queries.Count > 0)
							{
								try
								{
									foreach (string strQuery in Queries)
									{
										objDBAccess.ExecCommand(strQuery);	
									}
								}
								catch (Exception ex)
								{
									System.Web.HttpContext.Current.Trace.Warn("Insert SM Photo Video Exception", ex.ToString());
								}
								finally
								{

								}
							}
						}
						// This mirrors the empty-list branch: update the last access date, flush
						// media queries, then commit.
						objDBAccess.CommitTranaction();
						obj.CallEndDate = DateTime.Now.ToString();				
					}
					}
					while (is_record == false);

					// Solr requests from every page, plus any added by PushSM, are pushed together
					// after paging ends, when INSERT_DATA_SQL_SOLR is "1" or "2".
					if (ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "1" || ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "2")
					{
						System.Web.HttpContext.Current.Trace.Warn("Before Push Data Solr");
						objClass.fnPushData(objListSolrRequest, 1);
					}
				#endregion Get Facebook Posts
				}
				catch (Exception ex)
				{
					// Any exception outside the page-level catch is audited as 20004. The
					// transaction is then committed after updating the last access date, so writes
					// made so far are kept.
					SetAuditInfo(obj, "20004", "Service Exception: "+ex.ToString(),"0","0");
					if (objDBAccess != null)
					{
						UpdateLastAccessDate(obj, objDBAccess);
						objDBAccess.CommitTranaction();
					}
					obj.CallEndDate = DateTime.Now.ToString();
				}
			}
			finally
			{				
				// The DBAccess object is cleaned up and disposed whatever path was taken.
				if (objDBAccess != null)
				{
					objDBAccess.CleanUp();
					objDBAccess.Dispose();			
				}
			}
		}

        // Profile details of a Facebook page (Function 20), saved by FBDTLPost into FB_DTL.
        public void GetFacebookDetails(midaLor.SocialMedia.Service objService, Media obj)
        {
            // The flow follows GetFacebookPosts but with one request. There is no paging and no
            // Solr push.
            obj.CallStartDate = DateTime.Now.ToString();
            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            DBAccess db = null;
            try
            {
                db = new DBAccess(nDBEngine, gszConnectionString);
                db.BeignTransaction();
                // iTimeout is applied to the service before the call. GetFacebookPosts does not
                // set it.
                objService.Timeout = iTimeout;
                obj.SrvStartDate = DateTime.Now.ToString();
                midaLor.SocialMedia.ResponseResult objResponseResult = objService.RW_GetFacebookProfileDetails(midaLor.SocialMedia.ProfileType.Public, midaLor.SocialMedia.ResponseType.Xml, obj.Screen_Name);
                obj.SrvEndDate = DateTime.Now.ToString();

                XmlDocument xmlDocObject = getXMLDoc(objResponseResult, obj, db);
                // This success test matches the one in GetFacebookPosts: no audit, or an ErrorCode
                // of "0", null or empty.
                if (xmlDocObject != null && (obj.Audit == null || obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == ""))
                {
                    XmlSerializer mySerializer = new XmlSerializer(typeof(global::XmlObjects.Facebook.FacebookDetails));
                    // The raw ResponseXML is deserialized again. The parsed document is only used
                    // above to decide whether to go on.
                    global::XmlObjects.Facebook.FacebookDetails myDetails = (global::XmlObjects.Facebook.FacebookDetails)mySerializer.Deserialize(new System.IO.StringReader(objResponseResult.ResponseXML));
                    // Save returns an empty string on success. Any other text is appended to the
                    // 70007 "Username mismatch" audit message.
                    string result = new global::XmlObjects.Facebook.FBDTLPost(myDetails.PageDetails, db, obj).Save();
                    if (result == "")
                        SetAuditInfo(obj, "0", "", "NULL", "1");
                    else
                        SetAuditInfo(obj, "70007", "Username mismatch " + obj.Screen_Name + " *** " + result, "0", "0");
                }
                else if (obj.Audit == null)
                    SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                // The last access date is updated and the transaction committed on both the
                // success path and the no-record path.
                UpdateLastAccessDate(obj, db);
                db.CommitTranaction();
            }
            catch (Exception e)
            {
                // Errors are audited as 30005, and whatever was written is still committed when
                // the connection exists.
                SetAuditInfo(obj, "30005", e.ToString(), "0", "0");
                if (db != null)
                {
                    UpdateLastAccessDate(obj, db);
                    db.CommitTranaction();
                }
            }
            finally
            {
                if (db != null)
                    db.Dispose();
                // Unlike GetFacebookPosts, CallEndDate is set in finally, so it is recorded on
                // every path.
                obj.CallEndDate = DateTime.Now.ToString();
            }
        }
    }
}
