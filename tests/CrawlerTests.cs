/*
 * Drives the crawler console page end to end. Each test seeds canned XML records in STUBS with
 * Record, then calls Run, which queues one account in the live process table and posts the form
 * with Button1. The test then checks what landed in the FT_SM content tables and the latest audit
 * code through Audit. Records must be seeded before Run, because the job reads them during that
 * request. Most tests first delete rows under their own account id so that reruns start from a
 * known state.
 */
using System.Collections.Generic;
using Xunit;

namespace midaLor.Tests
{
    // The crawler console (WebForm1): one account's job through Medias.Process, answered by the gateway stand-in.
    public class CrawlerTests
    {
        /// <summary>
        /// The three database names the helpers address. SM receives the stored content, LIVE holds
        /// the job queue (SM_DATA_PROCESS) and SM_AUDIT, and STUBS holds the canned records the
        /// crawler reads.
        /// </summary>
        const string SM = "FT_SM", LIVE = "FT_LIVE_1", STUBS = "STUBS";

        /// <summary>
        /// Seeds one canned record. Kind selects the feed it answers, screen and created let a job
        /// match it by account and date window, and body is the XML the crawler parses. For
        /// example, the Facebook test's February post falls outside Run's default January window,
        /// so only two of its three posts are stored.
        /// </summary>
        static void Record(string kind, string screen, string created, string body)
        {
            Host.Exec(STUBS, "INSERT INTO SM_RECORD (KIND, SCREEN_NAME, CREATED_AT, BODY) VALUES (@p0, @p1, @p2, @p3)", kind, screen, created, body);
        }

        // Button1 (run one account) with a function and module; returns the page.
        static string Run(string function, string module, string autoId, string screen, string from = "2026-01-01", string to = "2026-01-31", string postType = "1")
        {
            // Old audit rows for the account are removed so that a missing audit from this run
            // cannot be masked by an earlier "0". The process row is deleted before the insert so
            // a leftover row with the same SM_D_ID is replaced, not duplicated.
            Host.Exec(LIVE, "DELETE FROM SM_AUDIT WHERE AUTO_ID = @p0", autoId);
            Host.Exec(LIVE, "DELETE FROM SM_DATA_PROCESS WHERE SM_D_ID = @p0", "d-" + autoId);
            // The process row id is "d-" plus the account id, and TextBox1 posts the same id. For
            // example, account 5000 gets d-5000, which the no-record test reads back for its
            // STATUS_ID.
            Host.Exec(LIVE, "INSERT INTO SM_DATA_PROCESS (SM_D_ID, AUTO_ID, FUNCTION_ID, SCREEN_NAME) VALUES (@p0, @p1, @p2, @p3)", "d-" + autoId, autoId, function, screen);
            // The text boxes carry the row id, account, screen name and date window. The three
            // drop-downs choose function, module and post type, and posting with Button1 runs that
            // single job and returns the rendered page.
            return Host.Form("WebForm1.aspx", new Dictionary<string, string> {
                { "TextBox1", "d-" + autoId }, { "TextBox2", autoId }, { "TextBox3", screen }, { "TextBox4", from }, { "TextBox5", to },
                { "DropDownList1", function }, { "DropDownList2", module }, { "DropDownList3", postType } }, "Button1");
        }

        /// <summary>
        /// Returns the newest ERROR_CODE for the account, meaning the one with the highest
        /// AUDIT_ID, or null when there is none. "0" means success, and the tests also expect 20002
        /// when no records exist and 70007 when the page does not match.
        /// </summary>
        static object Audit(string autoId)
        {
            return Host.Scalar(LIVE, "SELECT ERROR_CODE FROM SM_AUDIT WHERE AUTO_ID = @p0 ORDER BY AUDIT_ID DESC LIMIT 1", autoId);
        }

        [Fact]
        public void FacebookPostsAreStoredWithLikesCommentsAndPlaces()
        {
            // Clears this account's canned posts and its rows in the post table and the three
            // child tables for likes, comments and places.
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'fbpage'");
            foreach (var t in new[] { "SM_FB", "SM_FB_LIKE", "SM_FB_COMMENT", "SM_FB_PLACE" })
                Host.Exec(SM, "DELETE FROM " + t + " WHERE AUTO_ID = '5028'");
            // the account streams to one group table
            Host.Exec(SM, "CREATE TABLE IF NOT EXISTS SM_STREAM_FB (AUTO_ID VARCHAR(50), ID VARCHAR(100), SOURCE_ID VARCHAR(10))");
            Host.Exec(SM, "DELETE FROM SM_STREAM_FB WHERE AUTO_ID = '5028'");
            Host.Exec(SM, "DELETE FROM SM_GROUP_STREAM WHERE AUTO_ID = '5028'");
            Host.Exec(SM, "INSERT INTO SM_GROUP_STREAM VALUES ('5028', 'SM_STREAM_FB')");
            // A fully populated post with one like, one comment, a place with location, and an
            // addressee. Each of these goes to its own table keyed by AUTO_ID and POST_ID.
            Record("FB_POST", "fbpage", "2026-01-05", "<FACEBOOK_INFO_DETAIL><DETAIL_ID>1</DETAIL_ID><DATA_ID>p-1</DATA_ID><FROM_ID>f-9</FROM_ID><FROM_NAME>Page</FROM_NAME>"
                + "<MESSAGE>It's new</MESSAGE><TYPE>status</TYPE><CREATED_TIME>2026-01-05T10:00:00+0000</CREATED_TIME><UPDATED_TIME>2026-01-05T11:00:00+0000</UPDATED_TIME><SHARES_COUNT>3</SHARES_COUNT>"
                + "<LIKES><LIKES_COUNT>1</LIKES_COUNT><DATA><FROM_ID>u-1</FROM_ID><FROM_NAME>Uma</FROM_NAME></DATA></LIKES>"
                + "<COMMENTS><COMMENT_COUNT>1</COMMENT_COUNT><DATA><COMMENT_ID>c-1</COMMENT_ID><FROM_ID>u-2</FROM_ID><FROM_NAME>Vic</FROM_NAME><MESSAGE>Nice</MESSAGE><CREATED_TIME>2026-01-05T12:00:00+0000</CREATED_TIME></DATA></COMMENTS>"
                + "<PLACES><PLACE_ID>pl-1</PLACE_ID><PLACE_NAME>Cafe</PLACE_NAME><LOCATION><STREET>Main</STREET><ZIP>100</ZIP><LATITUDE>33.9</LATITUDE><LONGITUDE>35.5</LONGITUDE></LOCATION></PLACES>"
                + "<TO><TO_ID>t-1</TO_ID><TO_NAME>Tia</TO_NAME></TO></FACEBOOK_INFO_DETAIL>");
            // This post has an apostrophe in its id and entity-encoded quotes in its message. The
            // message is expected back decoded, and the quote in the id must survive the SQL the
            // job builds.
            Record("FB_POST", "fbpage", "2026-01-06", "<FACEBOOK_INFO_DETAIL><DATA_ID>p'3</DATA_ID><MESSAGE>Say &quot;hi&quot;</MESSAGE><CREATED_TIME>2026-01-06T10:00:00+0000</CREATED_TIME><SHARES_COUNT>0</SHARES_COUNT></FACEBOOK_INFO_DETAIL>");
            Record("FB_POST", "fbpage", "2026-02-05", "<FACEBOOK_INFO_DETAIL><DATA_ID>p-2</DATA_ID><CREATED_TIME>2026-02-05T10:00:00+0000</CREATED_TIME><SHARES_COUNT>0</SHARES_COUNT></FACEBOOK_INFO_DETAIL>");

            // Function 28 with module 1 is the Facebook post job.
            string page = Run("28", "1", "5028", "fbpage");
            Assert.Equal("It's new", Host.Scalar(SM, "SELECT MESSAGE FROM SM_FB WHERE AUTO_ID = '5028' AND DATA_ID = 'p-1'"));
            // Two rows: p-1 and p'3. The February post p-2 is outside the window.
            Assert.Equal(2, Host.Count(SM, "SELECT COUNT(*) FROM SM_FB WHERE AUTO_ID = '5028'"));
            Assert.Equal("t-1", Host.Scalar(SM, "SELECT TO_ID FROM SM_FB WHERE AUTO_ID = '5028' AND DATA_ID = 'p-1'"));
            // the next post keeps its own (no) likes, place and addressee
            Assert.Equal("//", string.Join("/", Host.Rows(SM, "SELECT LIKE_CNT, PLACE_ID, TO_ID FROM SM_FB WHERE AUTO_ID = '5028' AND DATA_ID = 'p''3'")[0].Values));
            Assert.Equal("Say \"hi\"", Host.Scalar(SM, "SELECT MESSAGE FROM SM_FB WHERE AUTO_ID = '5028' AND DATA_ID = 'p''3'"));
            // Ordered by ID, "p'3" comes before "p-1" because the apostrophe (0x27) sorts below
            // the hyphen (0x2D).
            Assert.Equal("p'3/p-1", string.Join("/", Host.Rows(SM, "SELECT ID FROM SM_STREAM_FB WHERE AUTO_ID = '5028' ORDER BY ID").ConvertAll(r => r["ID"])));
            Assert.Equal("Uma", Host.Scalar(SM, "SELECT FROM_NAME FROM SM_FB_LIKE WHERE AUTO_ID = '5028' AND POST_ID = 'p-1'"));
            Assert.Equal("Nice", Host.Scalar(SM, "SELECT MESSAGE FROM SM_FB_COMMENT WHERE AUTO_ID = '5028' AND POST_ID = 'p-1'"));
            Assert.Equal("Cafe", Host.Scalar(SM, "SELECT PLACE_NAME FROM SM_FB_PLACE WHERE AUTO_ID = '5028' AND POST_ID = 'p-1'"));
            Assert.Equal("0", Audit("5028"));
            // The returned page lists the account that was just run.
            Assert.Contains("5028", page);
        }

        [Fact]
        public void TwitterFollowersAndFollowingAreStored()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'twacct'");
            Host.Exec(SM, "DELETE FROM SM_TWITTER_FOLLOW WHERE AUTO_ID = '5010'");
            Host.Exec(SM, "DELETE FROM SM_TWITTER_FOLLOWING WHERE AUTO_ID = '5010'");
            // Template for a friend record. {0} is the numeric id and {1} the name, and the screen
            // name becomes {1} plus "_x", so fan12 gives fan12_x.
            string friend = "<TwitterFriends><TWITTER_FRIENDS_ID>{0}</TWITTER_FRIENDS_ID><NAME>{1}</NAME><SCREEN_NAME>{1}_x</SCREEN_NAME><PICTURE_URL>http://p/{0}.jpg</PICTURE_URL>"
                + "<DESCRIPTION>d</DESCRIPTION><ADDRESS>Beirut</ADDRESS></TwitterFriends>";
            // Twelve distinct followers for the same account, all stamped inside the default
            // window.
            for (int i = 1; i <= 12; i++)
                Record("TW_FOLLOWER", "twacct", "2026-01-02", string.Format(friend, i, "fan" + i));
            Record("TW_FOLLOWING", "twacct", "2026-01-02", string.Format(friend, 99, "idol"));

            Run("10", "2", "5010", "twacct");
            // DISTINCT counts follower ids, so the check requires each of the twelve to be stored
            // at least once.
            Assert.Equal(12, Host.Count(SM, "SELECT COUNT(DISTINCT FOLLOWER_ID) FROM SM_TWITTER_FOLLOW WHERE AUTO_ID = '5010' AND SCREEN_NAME = 'twacct'"));
            Assert.Equal("fan12_x", Host.Scalar(SM, "SELECT FOLLOWER_SCREEN_NAME FROM SM_TWITTER_FOLLOW WHERE AUTO_ID = '5010' AND FOLLOWER_ID = '12'"));
            Assert.Equal("0", Audit("5010"));
            // Function 11 reads the TW_FOLLOWING record and writes SM_TWITTER_FOLLOWING, a
            // different table from function 10's.
            Run("11", "2", "5010", "twacct");
            Assert.Equal("idol_x", Host.Scalar(SM, "SELECT FOLLOWER_SCREEN_NAME FROM SM_TWITTER_FOLLOWING WHERE AUTO_ID = '5010'"));
        }

        [Fact]
        public void InstagramMediaIsStored()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'instacct'");
            Host.Exec(SM, "DELETE FROM INST_MEDIA WHERE AUTO_ID = '5024'");
            // A complete media item whose caption time carries a +0300 zone.
            Record("INST_MEDIA", "instacct", "2026-01-03", "<InstagramPopularMedia><ROW>1</ROW><POPULAR_MEDIA_RECORD_ID>77</POPULAR_MEDIA_RECORD_ID><Media_ID>m-77</Media_ID>"
                + "<Media_Link>http://i/m77</Media_Link><Created_time>2026-01-03 08:00:00</Created_time><Type>image</Type><Low_Res_URL>http://i/l.jpg</Low_Res_URL>"
                + "<Thumbnail_URL>http://i/t.jpg</Thumbnail_URL><Standard_Res_URL>http://i/s.jpg</Standard_Res_URL><Media_By>ann</Media_By><Likes_Count>5</Likes_Count>"
                + "<Caption_Text>Sunset</Caption_Text><Caption_CreatedTime>2026-01-03T08:00:00+0300</Caption_CreatedTime></InstagramPopularMedia>");
            // the next item has neither a record id nor a caption time
            Record("INST_MEDIA", "instacct", "2026-01-03", "<InstagramPopularMedia><ROW>2</ROW><Media_ID>m-78</Media_ID><Created_time>2026-01-03 09:00:00</Created_time><Likes_Count>1</Likes_Count></InstagramPopularMedia>");
            Run("24", "3", "5024", "instacct");
            Assert.Equal("5", Host.Scalar(SM, "SELECT LIKES_COUNT FROM INST_MEDIA WHERE AUTO_ID = '5024' AND MEDIA_ID = 'm-77'"));
            // The caption time is stored split into date, time and zone columns, so the +0300
            // suffix lands in SPLIT_DATE_G.
            Assert.Equal("Sunset/2026-01-03/08:00:00/+0300", string.Join("/", Host.Rows(SM, "SELECT CAPTION_TEXT, SPLIT_DATE_D, SPLIT_DATE_T, SPLIT_DATE_G FROM INST_MEDIA WHERE AUTO_ID = '5024' AND MEDIA_ID = 'm-77'")[0].Values));
            // With no caption time, all four columns come back empty or null and join to "///".
            Assert.Equal("///", string.Join("/", Host.Rows(SM, "SELECT CAPTION_TEXT, SPLIT_DATE_D, SPLIT_DATE_T, SPLIT_DATE_G FROM INST_MEDIA WHERE AUTO_ID = '5024' AND MEDIA_ID = 'm-78'")[0].Values));
            // a second run stores neither item again
            Run("24", "3", "5024", "instacct");
            // Still two rows after the second run, so items already stored for the account are not
            // inserted again.
            Assert.Equal(2, Host.Count(SM, "SELECT COUNT(*) FROM INST_MEDIA WHERE AUTO_ID = '5024'"));
            Assert.Equal("0", Audit("5024"));
        }

        [Fact]
        public void AnAccountWithoutRecordsEndsInTheNoRecordAudit()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'nobody'");
            // Function 10 for a screen name with no canned records.
            Run("10", "2", "5000", "nobody");
            // The no-record code is written both to the audit and to the process row's STATUS_ID.
            Assert.Equal("20002", Audit("5000"));
            Assert.Equal(20002, System.Convert.ToInt32(Host.Scalar(LIVE, "SELECT STATUS_ID FROM SM_DATA_PROCESS WHERE SM_D_ID = 'd-5000'")));
        }

        [Fact]
        public void TheAuditViewListsEveryRowAndButton2ClearsIt()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'nobody'");
            // Three runs for three accounts, each leaving a process row and an audit row.
            Run("10", "2", "5001", "nobody");
            Run("28", "1", "5002", "nobody");
            string page = Run("11", "2", "5003", "nobody");
            // After the third run, the page shows that run's account in a table cell.
            Assert.Contains("<td>5003</td>", page);
            // An extra audit row for 5003, so the table is not empty just before Button2.
            Host.Exec(LIVE, "INSERT INTO SM_AUDIT (AUTO_ID, ERROR_CODE) VALUES ('5003', '0')");
            page = Host.Form("WebForm1.aspx", new Dictionary<string, string> { { "TextBox2", "5003" } }, "Button2");
            // The sum of both counts is zero, so SM_AUDIT and SM_DATA_PROCESS are both emptied.
            Assert.Equal(0, Host.Count(LIVE, "SELECT COUNT(*) FROM SM_AUDIT") + Host.Count(LIVE, "SELECT COUNT(*) FROM SM_DATA_PROCESS"));
            Assert.DoesNotContain("<td>5003</td>", page);
        }

        [Fact]
        public void FacebookDetailsAreStoredForTheMatchingPage()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'fbdtl'");
            Host.Exec(SM, "DELETE FROM FB_DTL WHERE AUTO_ID = '5020'");
            // USERNAME differs from the screen name only in letter case and is still accepted as
            // the matching page.
            Record("FB_DETAILS", "fbdtl", "2026-01-01", "<PageDetails><FACEBOOK_ID>9</FACEBOOK_ID><DATA_ID>pg-9</DATA_ID><USERNAME>FBDTL</USERNAME><LIKES>120</LIKES><TALKING_ABOUT_COUNT>7</TALKING_ABOUT_COUNT><ABOUT>Us</ABOUT></PageDetails>");
            Run("20", "1", "5020", "fbdtl");
            Assert.Equal("120", Host.Scalar(SM, "SELECT LIKES FROM FB_DTL WHERE AUTO_ID = '5020' AND DATA_ID = 'pg-9' AND ABOUT = 'Us'").ToString());
            Assert.Equal("0", Audit("5020"));
            // A record under screen "other" whose USERNAME is unrelated. Running it yields 70007
            // rather than storing a row.
            Record("FB_DETAILS", "other", "2026-01-01", "<PageDetails><DATA_ID>pg-8</DATA_ID><USERNAME>somebody</USERNAME></PageDetails>");
            Run("20", "1", "5021", "other");
            Assert.Equal("70007", Audit("5021"));
        }

        /// <summary>
        /// Builds a Twitter user record with id used for both ID and UserID. CreatedAt is
        /// day-first, and followers defaults to "40" so a second record can differ.
        /// </summary>
        static string TwUser(string screen, string id, string followers = "40")
        {
            string body = "<RECORD><ID>" + id + "</ID><UserID>" + id + "</UserID><Name>Tw " + screen + "</Name><ScreenName>" + screen + "</ScreenName><Location>Here</Location>"
                + "<Description>Bio</Description><FollowersCount>" + followers + "</FollowersCount><FriendsCount>4</FriendsCount><ListedCount>1</ListedCount><FavoritesCount>2</FavoritesCount>"
                + "<StatusesCount>9</StatusesCount><CreatedAt>25/12/2020 10:00:00</CreatedAt><StatusCreatedAt>01/01/2026 09:00:00</StatusCreatedAt><StatusID>77</StatusID><StatusText>hi</StatusText>"
                + "<StatusSource><a href=\"http://s\">web</a></StatusSource><StatusCoordinates><Latitude>1</Latitude><Longitude>2</Longitude><Type>Point</Type></StatusCoordinates>"
                + "<StatusPlace><Country>LB</Country><Name>B</Name></StatusPlace>";
            // Appends fifteen boolean fields, all "false", after the status place.
            foreach (var f in new[] { "Protected", "GeoEnabled", "Verified", "StatusTruncated", "StatusFavorited", "StatusRetweeted", "ContributorsEnabled", "IsTranslator",
                "IsTranslationEnabled", "ProfileUseBackgroundImage", "DefaultProfile", "DefaultProfileImage", "Following", "FollowRequestSent", "Notifications" })
                body += "<" + f + ">false</" + f + ">";
            return body + "</RECORD>";
        }

        [Fact]
        public void TwitterDetailsAreStoredThroughTheDetailsSavers()
        {
            // Clears every TW_USER record regardless of screen name, because the friend record
            // later uses a different screen name.
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE KIND = 'TW_USER'");
            Host.Exec(SM, "DELETE FROM TW_DTL WHERE TW_ID IN ('twdtl', 'f-1')");
            Host.Exec(SM, "DELETE FROM TW_DTL_IMPALA WHERE TW_ID = 'f-1'");
            Host.Exec(SM, "DELETE FROM TW_FRIENDS WHERE AUTO_ID = '5019'");
            // Two records for the same user on consecutive days, with 40 and then 41 followers.
            Record("TW_USER", "twdtl", "2026-01-01", TwUser("twdtl", "501"));
            Record("TW_USER", "twdtl", "2026-01-02", TwUser("twdtl", "501", "41"));

            Run("19", "2", "5019", "twdtl");
            // After function 19, the stored follower count is 41, the value from the later record.
            Assert.Equal("41", Host.Scalar(SM, "SELECT FOLLOWERS_COUNT FROM TW_DTL WHERE TW_ID = 'twdtl' AND AUTO_ID = '5019'").ToString());
            // The day-first CreatedAt is read as day 25, month 12, and stored as a date with the
            // time zeroed.
            Assert.Equal("2020-12-25 00:00:00", Host.Scalar(SM, "SELECT DATE_FORMAT(CREATED_AT, '%Y-%m-%d %H:%i:%s') FROM TW_DTL WHERE TW_ID = 'twdtl'"));
            Run("91", "2", "5019", "twdtl");
            // Function 91 adds a second TW_DTL row for the same user and account instead of
            // replacing the first.
            Assert.Equal(2, Host.Count(SM, "SELECT COUNT(*) FROM TW_DTL WHERE TW_ID = 'twdtl' AND AUTO_ID = '5019'"));

            // EX2: the unscreened friends of the account, read over ODBC, are fetched and stored, also in the Impala table
            Host.Exec(SM, "INSERT INTO TW_FRIENDS VALUES ('5019', 'f-1', 0)");
            // a reply, with no status date: the account's own date is kept; a place name with an apostrophe
            Record("TW_USER", "f-1", "2026-01-01", TwUser("f-1", "601").Replace("<StatusCreatedAt>01/01/2026 09:00:00</StatusCreatedAt>",
                "<InReplyToStatusIDStr>s-5</InReplyToStatusIDStr><InReplyToUserIDStr>u-5</InReplyToUserIDStr>").Replace("<Name>B</Name>", "<Name>Martha's</Name>"));
            // Function 912 processes the friends seeded in TW_FRIENDS.
            Run("912", "2", "5019", "twdtl");
            // The friend's row is keyed by the AUTO_ID that SM_DATA holds for screen name f-1, not
            // by 5019.
            Assert.Equal(1, Host.Count(SM, "SELECT COUNT(*) FROM TW_DTL WHERE TW_ID = 'f-1' AND AUTO_ID = (SELECT AUTO_ID FROM SM_DATA WHERE SCREEN_NAME = 'f-1')"));
            // The Impala table stores CreatedAt as month/day/year text, so the same day-first
            // input reads "12/25/2020".
            Assert.Equal("12/25/2020", Host.Scalar(SM, "SELECT CREATED_AT FROM TW_DTL_IMPALA WHERE TW_ID = 'f-1'"));
            // The reply user id reaches both tables, and the apostrophe in the place name is
            // stored as is.
            Assert.Equal("u-5/u-5/Martha's", Host.Scalar(SM, "SELECT CONCAT(d.IN_REPLY_USER_STRID, '/', i.IN_REPLY_USER_STRID, '/', i.STATUS_NAME) FROM TW_DTL d JOIN TW_DTL_IMPALA i ON i.TW_ID = d.TW_ID WHERE d.TW_ID = 'f-1'"));
        }

        [Fact]
        public void YouTubeNewsChannelsAndMailsAreStored()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE KIND IN ('YT_VIDEO', 'NEWS_FEED', 'RSS_LINK', 'MAIL')");
            foreach (var t in new[] { "YOUTUBE_VIDEOS", "SM_NEWS", "MAIL_DTL" })
                Host.Exec(SM, "DELETE FROM " + t + " WHERE AUTO_ID IN ('5902', '5040', '5201')");
            // SM_CHANNEL is cleared entirely, because its rows are looked up by channel id, not by
            // account.
            Host.Exec(SM, "DELETE FROM SM_CHANNEL");
            Host.Exec("FAMILYTREE", "DELETE FROM FT_NEWS_LK WHERE GROUP_ID = 'grp'");
            // Links group "grp" to the keyword "elections" with a seeded last-run date.
            Host.Exec("FAMILYTREE", "INSERT INTO FT_NEWS_LK (GROUP_ID, KEYWORD, LAST_RUN_DT) VALUES ('grp', 'elections', '2026-01-01')");

            Record("YT_VIDEO", "ytchan", "2026-01-04", "<SolrYoutubeVideos><YOUTUBE_ID>y1</YOUTUBE_ID><VIDEO_ID>v1</VIDEO_ID><TITLE>Clip</TITLE><DATE_UPLOADED>2026-01-04</DATE_UPLOADED>"
                + "<WATCH_PAGE>http://yt/v1</WATCH_PAGE><VIEW_COUNT>10</VIEW_COUNT></SolrYoutubeVideos>");
            Record("YT_VIDEO", "ytchan", "2026-01-05", "<SolrYoutubeVideos><YOUTUBE_ID>y2</YOUTUBE_ID><VIDEO_ID>v2</VIDEO_ID><TITLE>Undated</TITLE><WATCH_PAGE>http://yt/v2</WATCH_PAGE><VIEW_COUNT>1</VIEW_COUNT></SolrYoutubeVideos>");
            // Function 902 with module 4 is the video job.
            Run("902", "4", "5902", "ytchan");
            Assert.Equal("Clip", Host.Scalar(SM, "SELECT TITLE FROM YOUTUBE_VIDEOS WHERE AUTO_ID = '5902' AND VIDEO_ID = 'v1'"));
            Assert.Equal(1, Host.Count(SM, "SELECT COUNT(*) FROM YOUTUBE_VIDEOS WHERE AUTO_ID = '5902' AND VIDEO_ID = 'v2' AND DATE_UPLOADED IS NULL"));

            Record("NEWS_FEED", "elections", "2026-01-06", "<News><NEWS_ID>n1</NEWS_ID><CHANNEL_ID>c1</CHANNEL_ID><TITLE>Vote</TITLE><PUBLISHED_DATE>2026-01-06</PUBLISHED_DATE>"
                + "<IS_DELETED>false</IS_DELETED><GROUP_ID>grp</GROUP_ID></News>");
            Run("40", "5", "5040", "grp", "2026-01-01", "2026-01-31");
            Assert.Equal("Vote", Host.Scalar(SM, "SELECT TITLE FROM SM_NEWS WHERE AUTO_ID = '5040' AND NEWS_ID = 'n1'"));
            // After the run, the keyword's last-run date has moved past its seeded value.
            Assert.Equal(1, Host.Count("FAMILYTREE", "SELECT COUNT(*) FROM FT_NEWS_LK WHERE GROUP_ID = 'grp' AND LAST_RUN_DT > '2026-06-01'"));

            Record("RSS_LINK", "main", "2026-01-01", "<GroupRSSLinks><CHANNEL_ID>c9</CHANNEL_ID><NAME>Daily</NAME><URL>http://rss</URL><IS_DEL>0</IS_DEL></GroupRSSLinks>");
            // Function 58 with module 5 stores RSS channels by CHANNEL_ID.
            Run("58", "5", "5058", "main");
            Assert.Equal("Daily", Host.Scalar(SM, "SELECT NAME FROM SM_CHANNEL WHERE CHANNEL_ID = 'c9'"));

            Record("MAIL", "mailacct", "2026-01-01", "<SolrWikiHackTeamEmailsUsersRead><EMAIL_USER_ID>e1</EMAIL_USER_ID><USER_NAME>Ann</USER_NAME>"
                + "<EMAIL_ADDRESS>ann@x.test</EMAIL_ADDRESS><IS_DELETED>false</IS_DELETED></SolrWikiHackTeamEmailsUsersRead>");
            // Function 201 with module 6 stores mail users.
            Run("201", "6", "5201", "mailacct");
            // The XML value false is stored as 0.
            Assert.Equal("0", Host.Scalar(SM, "SELECT IS_DELETED FROM MAIL_DTL WHERE AUTO_ID = '5201' AND EMAIL_ADDRESS = 'ann@x.test'").ToString());
            // An SM_DATA row is created for the mail account.
            Assert.Equal(1, Host.Count(SM, "SELECT COUNT(*) FROM SM_DATA WHERE AUTO_ID = 5201"));
        }

        [Fact]
        public void TweetsAreStoredWithTheirMentions()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'tweeter'");
            Host.Exec(SM, "DELETE FROM SM_TWITTER_ST WHERE AUTO_ID = '5043'");
            Host.Exec(SM, "DELETE FROM SM_TW_HMT WHERE AUTO_ID = '5043'");
            // The hashtag range is start 5, end 11. In "Vote #today" the # sits at index 5, and
            // "today" fills indices 6 to 10.
            Record("TW_TWEET", "tweeter", "2026-01-07", "<TwitterSearch><Tweet_ID>t-1</Tweet_ID><UserName>Tweeter</UserName><Screen_Name>tweeter</Screen_Name>"
                + "<TWEET_TEXT>Vote #today</TWEET_TEXT><CREATED_AT>2026-01-07 10:00:00</CREATED_AT><Retweet_Count>2</Retweet_Count><Favourite_Count>1</Favourite_Count>"
                + "<Entities><HashTagMentions><Hash_0><HashTag>today</HashTag><Start>5</Start><End>11</End></Hash_0></HashTagMentions></Entities></TwitterSearch>");
            // The window is widened to the whole year; the record is already within the default
            // window.
            Run("43", "2", "5043", "tweeter", "2026-01-01", "2026-12-31");
            Assert.Equal("Vote #today", Host.Scalar(SM, "SELECT TWEET FROM SM_TWITTER_ST WHERE AUTO_ID = '5043' AND TWEET_ID = 't-1'"));
            // Each hashtag is stored in SM_TW_HMT under the tweet's id.
            Assert.Equal("today", Host.Scalar(SM, "SELECT HashTag FROM SM_TW_HMT WHERE AUTO_ID = '5043' AND TWEET_ID = 't-1'"));
            Assert.Equal("0", Audit("5043"));
        }
    }
}
