// Stand-in for the remote social-media gateway (the SOAP service behind midaLor.SocialMedia.Service,
// namespace http://tempuri.org/). It has no fixed answers: every operation reads records from
// STUBS.SM_RECORD (App_Data/stubs.sql), put there by a test or by a person trying the program:
//
//   INSERT INTO STUBS.SM_RECORD (KIND, SCREEN_NAME, CREATED_AT, BODY) VALUES ('TW_FOLLOWER', 'alice', NOW(),
//     '<TwitterFriends><TWITTER_FRIENDS_ID>7</TWITTER_FRIENDS_ID><NAME>Bob</NAME><SCREEN_NAME>bob</SCREEN_NAME>...</TwitterFriends>');
//
// BODY is ONE record element as the project's parser for that operation reads it. The operation picks the
// records of KIND whose SCREEN_NAME is the requested screen name / id (case-insensitive), keeps those with
// from <= CREATED_AT <= to when it takes dates (a null / MinValue date is no bound), orders them by
// CREATED_AT, REC_ID, cuts the requested page (PageSize records, pages counted from 1) and wraps them in
// the envelope that parser reads. The record element is renamed to the one the operation needs, so only
// its children matter. An answer without records is "<DocumentElement />" (what XMLProcessor.getXMLDoc
// classes as 20002 "No Record Found"), except where a caller expects another empty shape (noted below).
//
// KIND (SCREEN_NAME)            operation(s)                     envelope / record element
// FB_POST (page name)           RW_GetFacebookPosts              ResponseResult.ResponseXML = <DocumentElement><FACEBOOK_INFO>
//                                                                <KEYWORD/><POST_TYPE/></FACEBOOK_INFO> + <FACEBOOK_INFO_DETAIL>*
// FB_DETAILS (page name)        RW_GetFacebookProfileDetails     ResponseResult.ResponseXML = <DocumentElement> + <PageDetails> (latest)
// FB_PHOTO (page name)          RW_GetFacebookAlbumPhotos        ResponseResult.ResponseXML = <DocumentElement> + <FACEBOOK_PHOTO>*
// FB_COMMENT (post id)          GetFacebookPostComments          <DocumentElement> + <FACEBOOK_COMMENT>*
// TW_USER (screen name / id)    GetTwiterUserDetails             <TwitterUserDetails> + <UserInfo> (latest)
//                               GetTwiterUserDetailsEx           <RECORDS> + <RECORD>* (the latest of each; keywords = "id,id,..." = SCREEN_NAMEs)
// TW_FOLLOWER / TW_FOLLOWING    GetTwitterFollowers / -Following <DocumentElement> + each record as <TwitterFriends> (XMLProcessor.Twitter)
//                                                                and again as <Friends> (SM.asmx fnGetTweetsFollowers)
// TW_TWEET (screen name)        GetOnlineTweets                  <DocumentElement> + <HashTag>*
//                               GetOnlineTweetsEx                <DocumentElement> + <TwitterSearch>*; empty = "No Record Found"
// TW_RETWEET (tweet id)         GetReTweets                      <ReTweets> + <TweetActions>*; empty = "<ReTweets />"
// FRIENDS_COUNT (screen name)   GetFriendsCount                  <DocumentElement> + <Friends>*
// INST_MEDIA (screen name)      ObtainInstagramPopularMedia      <DocumentElement> + <InstagramPopularMedia>*
// INST_USER (screen name)       ObtainInstagramUserDetails       <DocumentElement> + <InstagramUserDetails>*
// INST_USER_MATCH (screen name) ObtainInstagramUserSearch        <DocumentElement> + <InstagramUsersMatch>*
// YT_VIDEO (screen / keyword)   GetYoutubeFeeds                  <ArrayOfSolrYoutubeVideos> + <SolrYoutubeVideos>*
// NEWS_FEED (group / keyword)   GetGroupNewsFeed                 <ArrayOfNews> + <News>*
// RSS_LINK (group)              GetGroupRssLinks                 <DocumentElement> + <GroupRSSLinks>*
// MAIL (screen name)            GetEmails                        <WikiHackTeamEmails> + <SolrWikiHackTeamEmailsUsersRead>*;
//                                                                empty = "<WikiHackTeamEmails />"
// CONTENT_DB (screen name)      GetContentDBDetails              <DocumentElements> + <RECORD> (latest)
// WEBSITE (site id)             GetWebsiteMonitorDetailsContent  <DocumentElement> + <WebsiteContent>*
// DEEP_WEB (id)                 GetDeepWebDetails                <DocumentElement> + <DeepWebDetails>*
// WIKI (name)                   GetWikiDetails                   <DocumentElement> + <WikiDetails>*
// LI_PROFILE (id)               GetLinkedInProfile               <DocumentElement> + <LinkedInProfile> (latest)
//   (the SM / SMSocial parsers of these six store each child element of the record under its own name)
// FS_USER / FS_PHOTO /          GetFourSquareUserDetails / -VenuesPhotos / -VenuesFeedback / -VenuesDetails
//   FS_FEEDBACK / FS_VENUE      <DocumentElement> + <FourSquareUserDetails>* / <FourSquareVenuesPhotos>* /
//                               <FourSquareVenuesFeedback>* / <FourSquareVenuesDetails>*; a record's children are named as the
//                               properties of midaLor's Foursquare models (FoursquareBlo reads them), e.g. <FirstName>, <PhotoUrl>
// VK_<postType> (screen name)   GetVKDetails                     ResponseResult.ResponseXML, XmlSerializer defaults of the VK model:
//                               (midaLor.Classes.XmlObjects.VK; a record's children are the model's members, e.g. <VK_WALL_ID>)
//                               1 <ProfileDetails> + <ProfileDetailsObject>; 2 <ProfileWallPosts><ProfileWallPostsList> + <ProfileWall>*;
//                               3,4,5 <ProfileFriends><ProfileFriendsList> + <VKFriend>*; 6 <CommunityWallPosts><CommunityWallPostsList>
//                               + <CommunityWall>*; 7 <ProfileAlbums><ProfileAlbumsList> + <ProfileAlbum>*; 8 <ProfileAlbumPhotos>
//                               <ProfileAlbumPhotosList> + <ProfileAlbumPhoto>* (dataId != 0: only bodies with <ALBUM_ID>dataId</ALBUM_ID>)
// SERVICE_URL ("service/source") GetDistibutedServiceURL         BODY is the URL itself; without a record, this service's own URL
//
// A single-valued answer (marked "latest") holds only the latest record; the Foursquare details readers keep the last one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Stubs
{
    [XmlType(Namespace = "http://tempuri.org/")]
    [XmlRoot(Namespace = "http://tempuri.org/", IsNullable = false)]
    public class AuthHeader : SoapHeader
    {
        public string userName;
        public string passWord;
        public string ipAddress;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class ResponseResult
    {
        public string ResponseXML;
        public long RequestId;
        public string message;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public enum ProfileType { Public, Private }

    [XmlType(Namespace = "http://tempuri.org/")]
    public enum ResponseType { Xml, Json }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class Search
    {
        public string ID;
        public string Keyword;
    }

    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class Service : WebService
    {
        public AuthHeader AuthHeaderValue;

        const int PageSize = 10;
        const string NoRecord = "<DocumentElement />";

        // ---------------- Facebook ----------------

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public ResponseResult RW_GetFacebookPosts(ProfileType profileType, ResponseType responseType, string screenName, DateTime from, DateTime to, int page, out long offset, out long count)
        {
            var p = Page(Records("FB_POST", new[] { screenName }, from, to), page);
            offset = p.Offset; count = p.Total;
            string info = "<FACEBOOK_INFO><KEYWORD>" + SecurityElement.Escape(screenName) + "</KEYWORD><POST_TYPE>" + profileType + "</POST_TYPE></FACEBOOK_INFO>";
            return Result(Wrap("DocumentElement", p.Bodies, "FACEBOOK_INFO_DETAIL", NoRecord, info));
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public ResponseResult RW_GetFacebookProfileDetails(ProfileType profileType, ResponseType responseType, string screenName)
        {
            return Result(Wrap("DocumentElement", Latest(Bodies(Records("FB_DETAILS", new[] { screenName }))), "PageDetails"));
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public ResponseResult RW_GetFacebookAlbumPhotos(ProfileType profileType, ResponseType responseType, string screenName, DateTime from, DateTime to)
        {
            return Result(Wrap("DocumentElement", Bodies(Records("FB_PHOTO", new[] { screenName }, from, to)), "FACEBOOK_PHOTO"));
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetFacebookPostComments(string postId, DateTime from, DateTime to)
        {
            return Wrap("DocumentElement", Bodies(Records("FB_COMMENT", new[] { postId }, from, to)), "FACEBOOK_COMMENT");
        }

        // ---------------- Twitter ----------------

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetTwiterUserDetails(string screenName)
        {
            return Wrap("TwitterUserDetails", Latest(Bodies(Records("TW_USER", new[] { screenName }))), "UserInfo");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetTwiterUserDetailsEx(string screenName, string keywords)
        {
            var screens = new List<string> { screenName };
            screens.AddRange((keywords ?? "").Split(','));
            var latest = Records("TW_USER", screens).GroupBy(r => r["SCREEN_NAME"], StringComparer.OrdinalIgnoreCase).Select(g => g.Last()).ToList();
            return Wrap("RECORDS", Bodies(latest), "RECORD");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetTwitterFollowers(string screenName, int cursor, out long nextCursor, out long previousCursor)
        {
            return Friends("TW_FOLLOWER", screenName, cursor, out nextCursor, out previousCursor);
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetTwitterFollowing(string screenName, int cursor, out long nextCursor, out long previousCursor)
        {
            return Friends("TW_FOLLOWING", screenName, cursor, out nextCursor, out previousCursor);
        }

        // cursor = page; nextCursor = next page or 0 at the end; previousCursor = pages + 1, the bound
        // SM.asmx's loop (while cursor < previousCursor) runs to.
        string Friends(string kind, string screenName, int cursor, out long nextCursor, out long previousCursor)
        {
            var p = Page(Records(kind, new[] { screenName }), cursor);
            nextCursor = p.More ? p.Number + 1 : 0;
            previousCursor = p.Pages + 1;
            var both = p.Bodies.Select(b => Rename(b, "TwitterFriends")).Concat(p.Bodies.Select(b => Rename(b, "Friends"))).ToList();
            return Wrap("DocumentElement", both, null);
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetOnlineTweets(ProfileType type, string keyword, string screenName, DateTime from, DateTime to, ref string[] hashTags)
        {
            var bodies = Bodies(Records("TW_TWEET", new[] { string.IsNullOrEmpty(screenName) ? keyword : screenName }, from, to));
            hashTags = bodies.SelectMany(b => Regex.Matches(Text(b), @"#\w+").Cast<Match>().Select(m => m.Value)).Distinct().ToArray();
            return Wrap("DocumentElement", bodies, "HashTag");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetOnlineTweetsEx(DateTime from, DateTime to, ref string[] dates, string keyword, string screenName)
        {
            var rows = Records("TW_TWEET", new[] { string.IsNullOrEmpty(screenName) ? keyword : screenName }, from, to);
            dates = rows.Where(r => r["CREATED_AT"] != "")
                .Select(r => DateTime.Parse(r["CREATED_AT"], CultureInfo.InvariantCulture).ToString("yyyy-MM-dd")).Distinct().ToArray();
            return Wrap("DocumentElement", Bodies(rows), "TwitterSearch", "No Record Found");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetReTweets(string tweetId, int count)
        {
            var bodies = Bodies(Records("TW_RETWEET", new[] { tweetId }));
            return Wrap("ReTweets", count > 0 ? bodies.Take(count) : bodies, "TweetActions", "<ReTweets />");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetFriendsCount(string screenName)
        {
            return Wrap("DocumentElement", Bodies(Records("FRIENDS_COUNT", new[] { screenName })), "Friends");
        }

        // ---------------- Instagram ----------------

        // size = records in all, remainder = records after this page
        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string ObtainInstagramPopularMedia(int page, string screenName, DateTime from, DateTime to, out long size, out long remainder)
        {
            var p = Page(Records("INST_MEDIA", new[] { screenName }, from, to), page);
            size = p.Total; remainder = Math.Max(0, p.Total - p.Offset - p.Bodies.Count);
            return Wrap("DocumentElement", p.Bodies, "InstagramPopularMedia");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string ObtainInstagramUserDetails(string screenName)
        {
            return Wrap("DocumentElement", Bodies(Records("INST_USER", new[] { screenName })), "InstagramUserDetails");
        }

        // maxId = page; apiCallsUsed = records on this page, limit = records in all
        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string ObtainInstagramUserSearch(string screenName, int maxId, string criteria, out long apiCallsUsed, out long limit)
        {
            var p = Page(Records("INST_USER_MATCH", new[] { string.IsNullOrEmpty(screenName) ? criteria : screenName }), maxId);
            apiCallsUsed = p.Bodies.Count; limit = p.Total;
            return Wrap("DocumentElement", p.Bodies, "InstagramUsersMatch");
        }

        // ---------------- YouTube, news, mails, content ----------------

        // postType is not used; rate = records in all, reviews = records on this page
        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetYoutubeFeeds(int page, int postType, string screenName, DateTime from, DateTime to, out long rate, out long reviews)
        {
            var p = Page(Records("YT_VIDEO", new[] { screenName }, from, to), page);
            rate = p.Total; reviews = p.Bodies.Count;
            return Wrap("ArrayOfSolrYoutubeVideos", p.Bodies, "SolrYoutubeVideos");
        }

        // records of the group or of any keyword's Keyword
        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetGroupNewsFeed(string group, Search[] keywords, int page, DateTime from, DateTime to, out long totalResults, out long itemsPerPage)
        {
            var screens = new List<string> { group };
            if (keywords != null) screens.AddRange(keywords.Where(k => k != null).Select(k => k.Keyword));
            var p = Page(Records("NEWS_FEED", screens, from, to), page);
            totalResults = p.Total; itemsPerPage = PageSize;
            return Wrap("ArrayOfNews", p.Bodies, "News");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetGroupRssLinks(string group)
        {
            return Wrap("DocumentElement", Bodies(Records("RSS_LINK", new[] { group })), "GroupRSSLinks");
        }

        // type is not used
        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetEmails(int type, string screenName)
        {
            return Wrap("WikiHackTeamEmails", Bodies(Records("MAIL", new[] { screenName })), "SolrWikiHackTeamEmailsUsersRead", "<WikiHackTeamEmails />");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetContentDBDetails(string screenName)
        {
            return Wrap("DocumentElements", Latest(Bodies(Records("CONTENT_DB", new[] { screenName }))), "RECORD");
        }

        // ---------------- public sources ----------------

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetWebsiteMonitorDetailsContent(string siteId, DateTime from, DateTime to)
        {
            return Wrap("DocumentElement", Bodies(Records("WEBSITE", new[] { siteId }, from, to)), "WebsiteContent");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetDeepWebDetails(string id, DateTime from, DateTime to)
        {
            return Wrap("DocumentElement", Bodies(Records("DEEP_WEB", new[] { id }, from, to)), "DeepWebDetails");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetWikiDetails(string keyword)
        {
            return Wrap("DocumentElement", Bodies(Records("WIKI", new[] { keyword })), "WikiDetails");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetLinkedInProfile(string screenName)
        {
            return Wrap("DocumentElement", Latest(Bodies(Records("LI_PROFILE", new[] { screenName }))), "LinkedInProfile");
        }

        // ---------------- VK, Foursquare ----------------

        // pages = pages in all, records = records in all
        [WebMethod, SoapHeader("AuthHeaderValue")]
        public ResponseResult GetVKDetails(int postType, string screenName, int dataId, [XmlElement(IsNullable = true)] DateTime? from, [XmlElement(IsNullable = true)] DateTime? to, int page, out long pages, out long records)
        {
            var rows = Records("VK_" + postType, new[] { screenName }, from, to);
            if (postType == 8 && dataId != 0)
                rows = rows.Where(r => r["BODY"].Replace(" ", "").Contains("<ALBUM_ID>" + dataId + "</ALBUM_ID>")).ToList();
            var p = Page(postType == 1 ? Latest(rows) : rows, page);   // 1: the latest only
            pages = p.Pages; records = p.Total;
            string[] shape;
            switch (postType)
            {
                case 1: shape = new[] { "ProfileDetails", "ProfileDetailsObject" }; break;
                case 2: shape = new[] { "ProfileWallPosts/ProfileWallPostsList", "ProfileWall" }; break;
                case 3: case 4: case 5: shape = new[] { "ProfileFriends/ProfileFriendsList", "VKFriend" }; break;
                case 6: shape = new[] { "CommunityWallPosts/CommunityWallPostsList", "CommunityWall" }; break;
                case 7: shape = new[] { "ProfileAlbums/ProfileAlbumsList", "ProfileAlbum" }; break;
                default: shape = new[] { "ProfileAlbumPhotos/ProfileAlbumPhotosList", "ProfileAlbumPhoto" }; break;
            }
            return Result(Wrap(shape[0], p.Bodies, shape[1]));
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetFourSquareUserDetails(string screenName)
        {
            return Wrap("DocumentElement", Bodies(Records("FS_USER", new[] { screenName })), "FourSquareUserDetails");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetFourSquareVenuesDetails(string screenName, [XmlElement(IsNullable = true)] DateTime? from, [XmlElement(IsNullable = true)] DateTime? to)
        {
            return Wrap("DocumentElement", Bodies(Records("FS_VENUE", new[] { screenName }, from, to)), "FourSquareVenuesDetails");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetFourSquareVenuesFeedback(string screenName, [XmlElement(IsNullable = true)] DateTime? from, [XmlElement(IsNullable = true)] DateTime? to)
        {
            return Wrap("DocumentElement", Bodies(Records("FS_FEEDBACK", new[] { screenName }, from, to)), "FourSquareVenuesFeedback");
        }

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetFourSquareVenuesPhotos(string screenName, [XmlElement(IsNullable = true)] DateTime? from, [XmlElement(IsNullable = true)] DateTime? to)
        {
            return Wrap("DocumentElement", Bodies(Records("FS_PHOTO", new[] { screenName }, from, to)), "FourSquareVenuesPhotos");
        }

        // ---------------- distribution ----------------

        [WebMethod, SoapHeader("AuthHeaderValue")]
        public string GetDistibutedServiceURL(int service, int source)
        {
            var rows = Records("SERVICE_URL", new[] { service + "/" + source });
            if (rows.Count > 0) return rows[rows.Count - 1]["BODY"].Trim();
            return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Path);
        }

        // ---------------- record store ----------------

        // Records of kind for the given screen names (empty ones ignored), within [from, to], oldest first.
        static List<Dictionary<string, string>> Records(string kind, IEnumerable<string> screens, DateTime? from = null, DateTime? to = null)
        {
            var keys = screens.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (keys.Count == 0) return new List<Dictionary<string, string>>();
            var args = new Dictionary<string, object> { { "@k", kind }, { "@f", Bound(from) }, { "@t", Bound(to) } };
            for (int i = 0; i < keys.Count; i++) args["@s" + i] = keys[i];
            return Store.Rows("SELECT REC_ID, SCREEN_NAME, CREATED_AT, BODY FROM SM_RECORD WHERE KIND = @k AND SCREEN_NAME IN ("
                + string.Join(", ", keys.Select((k, i) => "@s" + i)) + ") AND (@f IS NULL OR CREATED_AT >= @f) AND (@t IS NULL OR CREATED_AT <= @t)"
                + " ORDER BY CREATED_AT, REC_ID", args);
        }

        static object Bound(DateTime? d)
        {
            return d == null || d.Value == DateTime.MinValue || d.Value == DateTime.MaxValue ? (object)DBNull.Value : d.Value;
        }

        static List<string> Bodies(List<Dictionary<string, string>> rows)
        {
            return rows.Select(r => r["BODY"]).ToList();
        }

        // the last record (rows are ordered by CREATED_AT), i.e. the latest
        static List<T> Latest<T>(List<T> rows)
        {
            return rows.Skip(Math.Max(0, rows.Count - 1)).ToList();
        }

        class Cut { public List<string> Bodies; public int Number, Offset, Total, Pages; public bool More; }

        // page n (from 1) of PageSize records
        static Cut Page(List<Dictionary<string, string>> rows, int page)
        {
            int n = Math.Max(page, 1), offset = (n - 1) * PageSize;
            return new Cut
            {
                Bodies = Bodies(rows).Skip(offset).Take(PageSize).ToList(), Number = n, Offset = offset, Total = rows.Count,
                Pages = (rows.Count + PageSize - 1) / PageSize, More = offset + PageSize < rows.Count
            };
        }

        // <a><b>head + records (renamed to item)</b></a> for path "a/b"; empty when there are no records
        static string Wrap(string path, IEnumerable<string> bodies, string item, string empty = NoRecord, string head = "")
        {
            var list = bodies.Select(b => Rename(b, item)).ToList();
            if (list.Count == 0) return empty;
            var names = path.Split('/');
            return string.Concat(names.Select(n => "<" + n + ">")) + head + string.Concat(list)
                + string.Concat(Enumerable.Reverse(names).Select(n => "</" + n + ">"));
        }

        // the record with its root element named name (the body as stored when it already is, or is no XML)
        static string Rename(string body, string name)
        {
            try
            {
                var e = XElement.Parse(body);
                if (name == null || e.Name.LocalName == name) return body.Trim();
                e.Name = name;
                return e.ToString(SaveOptions.DisableFormatting);
            }
            catch (Exception) { return body; }
        }

        static string Text(string body)
        {
            try { return XElement.Parse(body).Value; } catch (Exception) { return body; }
        }

        static ResponseResult Result(string xml)
        {
            return new ResponseResult { ResponseXML = xml, RequestId = 0, message = "" };
        }
    }
}
