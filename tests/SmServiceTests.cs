/*
 * Runs the social-media batch jobs of SM.asmx and SMSocial.asmx, and the live triggers of
 * Main.asmx, against prepared gateway answers. Each test creates its account with Member, loads
 * the gateway bodies with Records and clears the target tables for that AUTO_ID. It then runs the
 * job and checks the stored rows and the account's last-update column through Rows and
 * UpdatedToday. Jobs are called by form post, through Host.Post or the local Call, and the
 * triggers through a hand-built SOAP envelope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xunit;

namespace midaLor.Tests
{
    // SM.asmx, SMSocial.asmx and Main's live social-media triggers against the gateway stand-in
    // (STUBS.SM_RECORD) and the mailer stand-in (STUBS.MAIL_LOG). Accounts are FM_LK rows 9801-9899.
    public class SmServiceTests
    {
        /// <summary>
        /// FT holds the accounts and news keywords, SM the fetched social-media rows, and STUBS the
        /// gateway records and mail log.
        /// </summary>
        const string FT = "FAMILYTREE", SM = "FT_SM", STUBS = "STUBS";
        /// <summary>
        /// One client is shared by all calls. The five-minute timeout replaces the 100-second
        /// default so that a long job is not cut off.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };

        // An account (AUTO_ID id, M_ID "m<id>", EMAIL "u<id>@sm.test") with the given FM_LK columns.
        static void Member(int id, string columns, params object[] values)
        {
            // Removing the old row first keeps one FM_LK row per id across runs, which the == 1
            // check in UpdatedToday needs.
            Host.Exec(FT, "DELETE FROM FM_LK WHERE AUTO_ID = @p0", id);
            var args = new object[] { id, "m" + id, "u" + id + "@sm.test" }.Concat(values).ToArray();
            // One @pN placeholder is built per argument, and an empty columns string inserts only
            // the three fixed columns.
            Host.Exec(FT, "INSERT INTO FM_LK (AUTO_ID, M_ID, EMAIL" + (columns == "" ? "" : ", " + columns) + ") VALUES ("
                + string.Join(", ", args.Select((a, i) => "@p" + i)) + ")", args);
        }

        // The gateway's records of kind for screen (replacing the earlier ones).
        static void Records(string kind, string screen, params string[] bodies)
        {
            // KIND and SCREEN_NAME together key a gateway answer. Several bodies give several
            // records, and none leaves the key without records.
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE KIND = @p0 AND SCREEN_NAME = @p1", kind, screen);
            foreach (string body in bodies)
                Host.Exec(STUBS, "INSERT INTO SM_RECORD (KIND, SCREEN_NAME, CREATED_AT, BODY) VALUES (@p0, @p1, '2024-05-01 10:00:00', @p2)", kind, screen, body);
        }

        // One tweet as both tweet parsers read it (GetOnlineTweets: HashTag, GetOnlineTweetsEx: TwitterSearch).
        static string Tweet(string id, string text)
        {
            // The text is inserted raw, and every tweet carries the fixed creation time and one
            // hashtag, smt, at positions 0 to 4.
            return "<T><Tweet_ID>" + id + "</Tweet_ID><UserName>fan</UserName><User>Fan</User><Screen_Name>fan</Screen_Name><TWEET_TEXT>" + text
                + "</TWEET_TEXT><CREATED_AT>2024-05-01 10:00:00</CREATED_AT><Tweet_Type>1</Tweet_Type>"
                + "<Entities><HashTagMentions><Hash_0><HashTag>smt</HashTag><Start>0</Start><End>4</End></Hash_0></HashTagMentions></Entities></T>";
        }

        /// <summary>
        /// A retweet by "fan". Replace("fan", "fan2") makes a second retweeter because only the
        /// lowercase screen name matches, so NAME stays Fan.
        /// </summary>
        const string Retweet = "<TweetActions><SCREEN_NAME>fan</SCREEN_NAME><TWITTER_USER_ID>7</TWITTER_USER_ID><NAME>Fan</NAME>"
            + "<TWEET_STATUS_ID>70</TWEET_STATUS_ID><TWEET_TEXT>RT</TWEET_TEXT><CREATED_AT>2024-05-01 10:00:00</CREATED_AT></TweetActions>";

        // HTTP POST call of any method (void ones answer an empty body); returns the answer text.
        static string Call(string service, string method, params string[] nameValues)
        {
            // nameValues alternates names and values, and an odd trailing item is dropped by the
            // integer halving.
            var form = Enumerable.Range(0, nameValues.Length / 2).Select(i => new KeyValuePair<string, string>(nameValues[2 * i], nameValues[2 * i + 1]));
            // The form goes to Host.Url/service/method, and blocking on Result keeps the test
            // synchronous.
            var resp = client.PostAsync(Host.Url + "/" + service + "/" + method, new FormUrlEncodedContent(form)).Result;
            string text = resp.Content.ReadAsStringAsync().Result;
            // A failing status fails the test with the body as its message. The body is returned
            // raw, so tests look for ">1<" in it.
            Assert.True(resp.IsSuccessStatusCode, text);
            return text;
        }

        static long Rows(string db, string table, string where, params object[] args)
        {
            // where is concatenated into the SQL, and args bind to the @p0, @p1 placeholders
            // written in it.
            return Host.Count(db, "SELECT COUNT(*) FROM " + table + " WHERE " + where, args);
        }

        static bool UpdatedToday(int id, string column)
        {
            // True only when exactly one row for the id has today's date in that column.
            return Rows(FT, "FM_LK", "AUTO_ID = @p0 AND DATE(" + column + ") = CURDATE()", id) == 1;
        }

        // ---------------- SM ----------------

        [Fact]
        public void FnGetPublicTweetLiveFetchesTheQueuedAccountsOrResetsTheQueue()
        {
            // Clearing every account's flag first leaves 9801, with "2", as the only non-zero
            // entry, and no account has "1".
            Host.Exec(FT, "UPDATE FM_LK SET B_TW_TWEET = '0'");
            Member(9801, "TW_SCREEN_NAME, B_TW_TWEET", "smt_live", "2");
            Host.Exec(SM, "DELETE FROM SM_TW_ERR");
            // An error row is planted so that its removal shows the job cleared SM_TW_ERR.
            Host.Exec(SM, "INSERT INTO SM_TW_ERR (autoId, TRANDATE) VALUES ('no-account', NOW())");
            // With no account flagged "1", the job answers 1, sets 9801's flag back to "0" and
            // empties the error table.
            Assert.Equal("1", Host.Post("SM.asmx", "fnGetPublicTweetLive").Value);
            Assert.Equal("0", Host.Scalar(FT, "SELECT B_TW_TWEET FROM FM_LK WHERE AUTO_ID = 9801"));
            Assert.Equal(0, Rows(SM, "SM_TW_ERR", "1 = 1"));

            Host.Exec(FT, "UPDATE FM_LK SET B_TW_TWEET = '1' WHERE AUTO_ID = 9801");
            // Second pass: 9801 is flagged "1" and has two tweets at the gateway.
            Records("TW_TWEET", "smt_live", Tweet("980101", "first"), Tweet("980102", "second"));
            Host.Exec(SM, "DELETE FROM SM_TWITTER_ST WHERE AUTO_ID = '9801'");
            Host.Exec(SM, "DELETE FROM SM_TW_HMT WHERE AUTO_ID = '9801'");
            // a queued account row without AUTO_ID besides it
            Host.Exec(FT, "DELETE FROM FM_LK WHERE M_ID = 'm9802'");
            // This row is flagged "1" too but has no AUTO_ID, and the job must still answer 1.
            Host.Exec(FT, "INSERT INTO FM_LK (M_ID, TW_SCREEN_NAME, B_TW_TWEET) VALUES ('m9802', 'smt_live_none', '1')");
            Assert.Equal("1", Host.Post("SM.asmx", "fnGetPublicTweetLive").Value);
            // The row is removed right after the call, before any assertion can fail, so it cannot
            // leak into other tests.
            Host.Exec(FT, "DELETE FROM FM_LK WHERE M_ID = 'm9802'");
            Assert.Equal("first,second", Host.Scalar(SM, "SELECT GROUP_CONCAT(TWEET ORDER BY TWEET_ID) FROM SM_TWITTER_ST WHERE AUTO_ID = '9801'"));
            // Each stored tweet also gets its hashtag row, two in all, and TW_HASH_LAST_UP is set
            // to today.
            Assert.Equal(2, Rows(SM, "SM_TW_HMT", "AUTO_ID = '9801' AND HashTag = 'smt'"));
            Assert.True(UpdatedToday(9801, "TW_HASH_LAST_UP"));
        }

        /// <summary>
        /// A tweet is marked only when its gateway answer holds retweets.
        /// </summary>
        [Fact]
        public void GetRetweetResultStoresTheRetweetsAndMarksTheTweet()
        {
            Host.Exec(SM, "DELETE FROM SM_TWITTER WHERE AUTO_ID = '9803'");
            Host.Exec(SM, "DELETE FROM SM_TW_RT WHERE AUTO_ID = '9803'");
            // Two tracked tweets, neither of them marked (RT_ST_ID 0).
            Host.Exec(SM, "INSERT INTO SM_TWITTER (AUTO_ID, TWEET_ID, RT_ST_ID) VALUES ('9803', 'smt_rt1', 0), ('9803', 'smt_rt2', 0)");
            Records("TW_RETWEET", "smt_rt1", Retweet, Retweet.Replace("fan", "fan2"));
            // The gateway answer for smt_rt2 is the text Not Found.
            Records("TW_RETWEET", "smt_rt2", "Not Found");

            foreach (string tweet in new[] { "smt_rt1", "smt_rt2" })
                Call("SM.asmx", "GetRetweetResult", "strAutoId", "9803", "strTweetId", tweet, "strScreenName", "smt", "nTweetCnt", "5", "strLastUpdDate", "2000-01-01");
            // smt_rt1 stores both retweeters and becomes RT_ST_ID 1, while smt_rt2 stores none and
            // stays unmarked.
            Assert.Equal("fan,fan2", Host.Scalar(SM, "SELECT GROUP_CONCAT(RT_SCREEN_NAME ORDER BY RT_SCREEN_NAME) FROM SM_TW_RT WHERE TWEET_ID = 'smt_rt1'"));
            Assert.Equal(0, Rows(SM, "SM_TW_RT", "TWEET_ID = 'smt_rt2'"));
            Assert.Equal("smt_rt1", Host.Scalar(SM, "SELECT GROUP_CONCAT(TWEET_ID) FROM SM_TWITTER WHERE AUTO_ID = '9803' AND RT_ST_ID = 1"));
        }

        [Fact]
        public void FnGetHashTweetsStoresTheTweetsOrTheGatewayError()
        {
            Member(9804, "");
            // 980401 names its original author, and 980402 lacks CREATED_AT.
            Records("TW_TWEET", "smt_hash", Tweet("980401", "tagged").Replace("</T>", "<OriginalTweetBy>smt_org</OriginalTweetBy></T>"),
                Tweet("980402", "undated").Replace("<CREATED_AT>2024-05-01 10:00:00</CREATED_AT>", ""));
            // The second account's gateway answer is an error text instead of tweets.
            Records("TW_TWEET", "smt_hash_err", "Logged errorId = 9");
            Host.Exec(SM, "DELETE FROM SM_TWITTER_ST WHERE AUTO_ID IN ('9804', '9814')");
            Host.Exec(SM, "DELETE FROM SM_TW_ERR WHERE autoId IN ('9804', '9814')");

            // Both calls pass 9804's email and M_ID and differ only in screen name and AUTO_ID.
            foreach (var account in new[] { new[] { "smt_hash", "9804" }, new[] { "smt_hash_err", "9814" } })
                Call("SM.asmx", "fnGetHashTweets", "strScreenName", account[0], "strLastUpdDate", "2000-01-01", "strAutoId", account[1],
                    "strEmail", "u9804@sm.test", "strMID", "m9804", "accountNbr", "");
            Assert.Equal("tagged", Host.Scalar(SM, "SELECT TWEET FROM SM_TWITTER_ST WHERE AUTO_ID = '9804' AND TWEET_ID = '980401'"));
            // A tweet without an original author stores an empty ORG_TWEET_ID, and the undated
            // tweet is still stored.
            Assert.Equal("", Host.Scalar(SM, "SELECT ORG_TWEET_ID FROM SM_TWITTER_ST WHERE AUTO_ID = '9804' AND TWEET_ID = '980402'"));
            Assert.True(UpdatedToday(9804, "TW_HASH_LAST_UP"));
            // The error answer is logged once in SM_TW_ERR for 9814 and stores no tweet.
            Assert.Equal(1, Rows(SM, "SM_TW_ERR", "autoId = '9814'"));
            Assert.Equal(0, Rows(SM, "SM_TWITTER_ST", "AUTO_ID = '9814'"));
        }

        /// <summary>
        /// Each row names the job, its account id, the FM_LK column holding the screen name, the
        /// record kind and element, the target table and the last-update column.
        /// </summary>
        [Theory]
        [InlineData("fnGetPublicWebsite", 9805, "WEB_ID", "WEBSITE", "WebsiteContent", "SM_WEBSITE", "WEB_LAST_UP")]
        [InlineData("fnGetPublicWikipedia", 9806, "WIKI_NAME", "WIKI", "WikiDetails", "SM_WIKI", "WIKI_LAST_UP")]
        [InlineData("fnGetPublicDeepWeb", 9807, "DW_ID", "DEEP_WEB", "DeepWebDetails", "SM_DEEP_WEB", "DW_LAST_UP")]
        [InlineData("fnGetPublicLinkedIn", 9808, "LI_ID", "LI_PROFILE", "LinkedInProfile", "SM_LI_PROFILE", "LI_LAST_UP")]
        public void PublicSourceJobsStoreTheRecordsOfTheirAccounts(string method, int id, string column, string kind, string element, string table, string lastUp)
        {
            // The account's source column holds the gateway screen name; for fnGetPublicWebsite,
            // WEB_ID is "smt_WEBSITE".
            Member(id, column, "smt_" + kind);
            // One record wrapped in the element the job parses, with TITLE and FULL_NAME both
            // filled.
            Records(kind, "smt_" + kind, "<" + element + "><TITLE>Found</TITLE><FULL_NAME>Found</FULL_NAME></" + element + ">");
            Host.Exec(SM, "DELETE FROM " + table + " WHERE AUTO_ID = @p0", id);
            // an account row without AUTO_ID besides it
            Host.Exec(FT, "DELETE FROM FM_LK WHERE M_ID = 'm9802'");
            // A second account with the same column filled but no AUTO_ID, beside which the job
            // must still answer 1.
            Host.Exec(FT, "INSERT INTO FM_LK (M_ID, " + column + ") VALUES ('m9802', 'smt_none')");

            Assert.Equal("1", Host.Post("SM.asmx", method).Value);
            Host.Exec(FT, "DELETE FROM FM_LK WHERE M_ID = 'm9802'");
            // Exactly one row is stored for the account, and its last-update column is set to
            // today.
            Assert.Equal(1, Rows(SM, table, "AUTO_ID = @p0", id));
            Assert.True(UpdatedToday(id, lastUp));
        }

        [Fact]
        public void GetGroupNewsFeedStoresTheNewsOfEachFeedsKeywords()
        {
            // With every feed stamped as run now, the first call is checked only for its answer
            // and for 9809's FB_ST_ID going from 3 to 0.
            Host.Exec(FT, "UPDATE FT_NEWS_LK SET LAST_RUN_DT = NOW()");
            Member(9809, "FB_ST_ID", "3");
            Assert.Equal("1", Host.Post("SM.asmx", "GetGroupNewsFeed").Value);
            Assert.Equal("0", Host.Scalar(FT, "SELECT FB_ST_ID FROM FM_LK WHERE AUTO_ID = 9809"));

            Host.Exec(FT, "DELETE FROM FT_NEWS_LK WHERE AUTO_ID IN (9821, 9822)");
            // Two feeds without LAST_RUN_DT, each with its own keyword.
            Host.Exec(FT, "INSERT INTO FT_NEWS_LK (AUTO_ID, KEYWORD) VALUES (9821, 'smt_kw_a'), (9822, 'smt_kw_b')");
            Records("NEWS_FEED", "smt_kw_a", "<News><NEWS_ID>smt_n1</NEWS_ID><TITLE>A</TITLE><PUBLISHED_DATE>2024-05-01 10:00:00</PUBLISHED_DATE></News>");
            // Feed b's news has no PUBLISHED_DATE and is still stored.
            Records("NEWS_FEED", "smt_kw_b", "<News><NEWS_ID>smt_n2</NEWS_ID><TITLE>B</TITLE></News>");
            Host.Exec(SM, "DELETE FROM SM_NEWS WHERE AUTO_ID IN ('9821', '9822')");

            Assert.Equal("1", Host.Post("SM.asmx", "GetGroupNewsFeed").Value);
            Assert.Equal("smt_n1", Host.Scalar(SM, "SELECT GROUP_CONCAT(NEWS_ID) FROM SM_NEWS WHERE AUTO_ID = '9821' AND NEWS_ID LIKE 'smt%'"));
            Assert.Equal("smt_n2", Host.Scalar(SM, "SELECT GROUP_CONCAT(NEWS_ID) FROM SM_NEWS WHERE AUTO_ID = '9822' AND NEWS_ID LIKE 'smt%'"));
            // Both feeds get today's LAST_RUN_DT after the run.
            Assert.Equal(2, Rows(FT, "FT_NEWS_LK", "AUTO_ID IN (9821, 9822) AND DATE(LAST_RUN_DT) = CURDATE()"));
        }

        [Fact]
        public void SendMailSMSHandsTheMailAndTheSMSToTheMailer()
        {
            Host.Exec(STUBS, "DELETE FROM MAIL_LOG WHERE MAIL_TO = 'smt@sm.test'");
            // The logged row must hold the recipient, the subject, the body in XML_PARAM, the
            // mobiles and SEND_SMS 1.
            Assert.Equal("1", Host.Post("SM.asmx", "SendMailSMS", new KeyValuePair<string, string>("strBody", "Hello"), new KeyValuePair<string, string>("strSubject", "News"),
                new KeyValuePair<string, string>("strToMail", "smt@sm.test"), new KeyValuePair<string, string>("strMobiles", "96170000001")).Value);
            Assert.Equal(1, Rows(STUBS, "MAIL_LOG", "MAIL_TO = 'smt@sm.test' AND SUBJECT = 'News' AND XML_PARAM = 'Hello' AND MOBILES = '96170000001' AND SEND_SMS = 1"));
        }

        // ---------------- SMSocial ----------------

        [Fact]
        public void FnGetFB_PST_IDStoresThePostsOfTheAccount()
        {
            Member(9831, "FB_NAME", "smt_fb_pst");
            // One post keyed by the account's FB_NAME.
            Records("FB_POST", "smt_fb_pst", "<FACEBOOK_INFO_DETAIL><DATA_ID>smt_post1</DATA_ID><MESSAGE>Hello</MESSAGE><FROM_ID>7</FROM_ID>"
                + "<FROM_NAME>Fan</FROM_NAME><CREATED_TIME>2024-05-01 10:00:00</CREATED_TIME></FACEBOOK_INFO_DETAIL>");
            Host.Exec(SM, "DELETE FROM SM_FB WHERE AUTO_ID = '9831'");

            // SMSocial jobs take only the account id, as strId.
            Call("SMSocial.asmx", "fnGetFB_PST_ID", "strId", "9831");
            Assert.Equal(1, Rows(SM, "SM_FB", "AUTO_ID = '9831' AND DATA_ID = 'smt_post1'"));
        }

        [Fact]
        public void FnGetFB_PH_IDStoresTheAlbumPhotos()
        {
            Member(9832, "FB_NAME", "smt_fb_ph");
            Records("FB_PHOTO", "smt_fb_ph", "<FACEBOOK_PHOTO><DATA_ID>smt_ph1</DATA_ID><PICTURE>http://127.0.0.1/p1.jpg</PICTURE><CREATED_TIME>2024-05-01 10:00:00</CREATED_TIME></FACEBOOK_PHOTO>");
            Host.Exec(SM, "DELETE FROM SM_FB WHERE AUTO_ID = '9832'");

            // The answer body holds the value 1, the picture URL is stored, and FB_PH_LAST_UP is
            // set to today.
            Assert.Contains(">1<", Call("SMSocial.asmx", "fnGetFB_PH_ID", "strId", "9832"));
            Assert.Equal("http://127.0.0.1/p1.jpg", Host.Scalar(SM, "SELECT PICTURE FROM SM_FB WHERE AUTO_ID = '9832' AND DATA_ID = 'smt_ph1'"));
            Assert.True(UpdatedToday(9832, "FB_PH_LAST_UP"));
        }

        [Theory]
        [InlineData("fnGetFB_DTL_ID", 9833)]
        [InlineData("fnGetFB_CNT_ID", 9834)]
        public void FacebookDetailJobsStoreTheLikesOfThePage(string method, int id)
        {
            Member(id, "FB_NAME", "smt_fb_" + id);
            // Page details with 12 likes and 3 talking about, which both methods are expected to
            // store.
            Records("FB_DETAILS", "smt_fb_" + id, "<PageDetails><DATA_ID>smt_pg" + id + "</DATA_ID><NAME>Page</NAME><USERNAME>smt_fb_" + id
                + "</USERNAME><LIKES>12</LIKES><TALKING_ABOUT_COUNT>3</TALKING_ABOUT_COUNT></PageDetails>");
            Host.Exec(SM, "DELETE FROM FB_DTL WHERE AUTO_ID = @p0", id.ToString());

            Assert.Contains(">1<", Call("SMSocial.asmx", method, "strId", id.ToString()));
            // Scalar returns an object, which is turned into text to compare with "12".
            Assert.Equal("12", Host.Scalar(SM, "SELECT MAX(LIKES) FROM FB_DTL WHERE AUTO_ID = @p0", id.ToString()).ToString());
        }

        [Fact]
        public void FnGetFB_CMT_IDStoresTheCommentsOfTheStoredPosts()
        {
            Member(9835, "FB_NAME", "smt_fb_cmt");
            Host.Exec(SM, "DELETE FROM SM_FB WHERE AUTO_ID = '9835'");
            Host.Exec(SM, "DELETE FROM SM_FB_COMMENT WHERE AUTO_ID = '9835'");
            // The comment job reads the account's stored posts, so one post is planted first.
            Host.Exec(SM, "INSERT INTO SM_FB (DATA_ID, AUTO_ID) VALUES ('smt_post35', '9835')");
            // Comments are keyed by the post id, not by the screen name.
            Records("FB_COMMENT", "smt_post35", "<FACEBOOK_COMMENT><CMT_ID>smt_c1</CMT_ID><FROM_ID>7</FROM_ID><FROM_NAME>Fan</FROM_NAME><MESSAGE>Nice</MESSAGE></FACEBOOK_COMMENT>");

            Assert.Contains(">1<", Call("SMSocial.asmx", "fnGetFB_CMT_ID", "strId", "9835"));
            Assert.Equal("Nice", Host.Scalar(SM, "SELECT MESSAGE FROM SM_FB_COMMENT WHERE AUTO_ID = '9835' AND POST_ID = 'smt_post35' AND CMT_ID = 'smt_c1'"));
        }

        [Fact]
        public void FnGetTW_PST_IDStoresEachTweetWithOnlyItsOwnMentions()
        {
            Member(9836, "TW_SCREEN_NAME", "smt_tw_pst");
            string hashTags = "<HashTagMentions><Hash_0><HashTag>smt</HashTag><Start>0</Start><End>4</End></Hash_0></HashTagMentions>";
            // 983601 keeps the hashtag and adds a user mention and a URL mention; 983602 has no
            // mentions at all.
            Records("TW_TWEET", "smt_tw_pst", Tweet("983601", "first").Replace(hashTags, hashTags
                + "<UserMentions><User_0><Screen_Name>bob</Screen_Name></User_0></UserMentions><UrlMentions><URL_0><url>http://127.0.0.1/a</url></URL_0></UrlMentions>"),
                Tweet("983602", "second").Replace(hashTags, ""));
            foreach (string table in new[] { "SM_TWITTER_ST", "SM_TW_HMT", "SM_TW_USRMT", "SM_TW_UMT" })
                Host.Exec(SM, "DELETE FROM " + table + " WHERE AUTO_ID = '9836'");

            Assert.Contains(">1<", Call("SMSocial.asmx", "fnGetTW_PST_ID", "strId", "9836"));
            Assert.Equal(2, Rows(SM, "SM_TWITTER_ST", "AUTO_ID = '9836'"));
            foreach (string table in new[] { "SM_TW_HMT", "SM_TW_USRMT", "SM_TW_UMT" })
                Assert.Equal(table + " 983601", table + " " + string.Join(",", Host.Rows(SM, "SELECT TWEET_ID FROM " + table + " WHERE AUTO_ID = '9836'").Select(r => r["TWEET_ID"])));
        }

        [Theory]
        [InlineData("fnGetINST_User_DTL", 9841)]
        [InlineData("fnGetINST_User_DTL_ID", 9842)]
        public void InstagramUserDetailJobsStoreTheDetails(string method, int id)
        {
            // The screen name and INSTAGRAM_ID are derived from the id, so the two theory cases do
            // not share rows.
            Member(id, "INST_SCREEN_NAME", "smt_inst_" + id);
            Records("INST_USER", "smt_inst_" + id, "<InstagramUserDetails><INSTAGRAM_ID>smt_i" + id + "</INSTAGRAM_ID><User_Name>smt_inst_" + id
                + "</User_Name><Followers_Count>5</Followers_Count><Following_Count>3</Following_Count><Media_Count>2</Media_Count></InstagramUserDetails>");
            Host.Exec(SM, "DELETE FROM INST_DETAILS WHERE AUTO_ID = @p0", id.ToString());

            // The _ID variant is given the account id, and the other variant is called without
            // arguments.
            Assert.Contains(">1<", method.EndsWith("_ID") ? Call("SMSocial.asmx", method, "strId", id.ToString()) : Call("SMSocial.asmx", method));
            // Followers 5 is stored under both the AUTO_ID and the gateway's INSTAGRAM_ID, and
            // INST_DETAIL_LAST_UP is set to today.
            Assert.Equal("5", Host.Scalar(SM, "SELECT FOLLOWERS_COUNT FROM INST_DETAILS WHERE AUTO_ID = @p0 AND INSTAGRAM_ID = @p1", id.ToString(), "smt_i" + id).ToString());
            Assert.True(UpdatedToday(id, "INST_DETAIL_LAST_UP"));
        }

        static string Friend(string id, string screen)
        {
            // A follower or followed-account record whose fields are inserted as raw text.
            return "<Friends><TWITTER_FRIENDS_ID>" + id + "</TWITTER_FRIENDS_ID><NAME>" + screen + "</NAME><SCREEN_NAME>" + screen + "</SCREEN_NAME>"
                + "<PICTURE_URL>http://127.0.0.1/b.jpg</PICTURE_URL><DESCRIPTION>Fan</DESCRIPTION><ADDRESS>Beirut</ADDRESS></Friends>";
        }

        [Fact]
        public void FnGetTW_FOLLOWERSStoresTheFollowersOfTheAccounts()
        {
            Member(9851, "TW_SCREEN_NAME", "smt_flw");
            // the second follower's description and address are left out
            Records("TW_FOLLOWER", "smt_flw", Friend("7", "bob"), Friend("9", "cal").Replace("<DESCRIPTION>Fan</DESCRIPTION><ADDRESS>Beirut</ADDRESS>", ""));

            // The followers job takes no argument.
            Assert.Contains(">1<", Call("SMSocial.asmx", "fnGetTW_FOLLOWERS"));
            // USER_ID of a follower row is the account's EMAIL, and cal is stored despite its
            // missing fields.
            Assert.Equal("u9851@sm.test", Host.Scalar(SM, "SELECT USER_ID FROM SM_TWITTER_FOLLOW WHERE AUTO_ID = '9851' AND FOLLOWER_SCREEN_NAME = 'bob'"));
            Assert.Equal(1, Host.Count(SM, "SELECT COUNT(*) FROM SM_TWITTER_FOLLOW WHERE AUTO_ID = '9851' AND FOLLOWER_SCREEN_NAME = 'cal'"));
            Assert.True(UpdatedToday(9851, "TW_FLER_UP"));
        }

        // ---------------- Main's live triggers ----------------

        // An account with Twitter, Facebook, Instagram, YouTube and news sources, each with one record at the gateway.
        static void LiveAccount(int id)
        {
            // Every source of the account uses the same screen name, smt_<id>.
            string s = "smt_" + id;
            Member(id, "TW_SCREEN_NAME, FB_NAME, INST_SCREEN_NAME, YT_NAME", s, s, s, s);
            Records("TW_TWEET", s, Tweet(id + "01", "live"));
            Records("FRIENDS_COUNT", s, "<Friends><Followers>11</Followers><Following>4</Following><Tweets_Count>20</Tweets_Count></Friends>");
            Records("TW_FOLLOWER", s, Friend("7", "bob"));
            Records("TW_FOLLOWING", s, Friend("8", "idol"));
            // The retweet record is keyed by the tweet id s_t, which matches the SM_TWITTER row
            // added at the end.
            Records("TW_RETWEET", s + "_t", Retweet);
            Records("FB_PHOTO", s, "<FACEBOOK_PHOTO><DATA_ID>" + s + "_ph</DATA_ID><PICTURE>http://127.0.0.1/p.jpg</PICTURE></FACEBOOK_PHOTO>");
            Records("INST_USER", s, "<InstagramUserDetails><INSTAGRAM_ID>" + s + "_i</INSTAGRAM_ID><Followers_Count>5</Followers_Count></InstagramUserDetails>");
            Records("YT_VIDEO", s, "<SolrYoutubeVideos><YOUTUBE_ID>" + s + "_v</YOUTUBE_ID><VIDEO_ID>" + s + "_v</VIDEO_ID><TITLE>Clip</TITLE><DATE_UPLOADED>2024-05-01 10:00:00</DATE_UPLOADED></SolrYoutubeVideos>");
            // The news is keyed by the keyword registered for the account in FT_NEWS_LK.
            Records("NEWS_FEED", s + "_kw", "<News><NEWS_ID>" + s + "_n</NEWS_ID><TITLE>N</TITLE></News>");
            Host.Exec(FT, "DELETE FROM FT_NEWS_LK WHERE AUTO_ID = @p0", id);
            Host.Exec(FT, "INSERT INTO FT_NEWS_LK (AUTO_ID, KEYWORD) VALUES (@p0, @p1)", id, s + "_kw");
            // All target tables are cleared for the account, so the later row checks count only
            // this run.
            foreach (string table in new[] { "SM_TWITTER_ST", "SM_TW_COUNT", "SM_TW_RT", "SM_TWITTER", "SM_FB", "INST_DETAILS", "YOUTUBE_VIDEOS", "SM_NEWS", "SM_TWITTER_FOLLOW", "SM_TWITTER_FOLLOWING" })
                Host.Exec(SM, "DELETE FROM " + table + " WHERE AUTO_ID = @p0", id.ToString());
            // A tracked tweet with RT_ST_ID 0, whose retweets the Twitter type can fetch.
            Host.Exec(SM, "INSERT INTO SM_TWITTER (AUTO_ID, TWEET_ID, RT_ST_ID) VALUES (@p0, @p1, 0)", id.ToString(), s + "_t");
        }

        // Main's live triggers by Type (1 Facebook, 2 Twitter, 3 Instagram, 4 YouTube, 5 news, 0 all) and the tables they fill.
        [Theory]
        [InlineData("fnGetLiveSocialMedia", "1", 9861, "SM_FB")]
        [InlineData("fnGetLiveSocialMedia", "2", 9862, "SM_TWITTER_ST SM_TW_COUNT SM_TW_RT")]
        [InlineData("fnGetLiveSocialMedia", "3", 9863, "INST_DETAILS")]
        [InlineData("fnGetLiveSocialMedia", "4", 9864, "YOUTUBE_VIDEOS")]
        [InlineData("fnGetLiveSocialMedia", "5", 9865, "SM_NEWS")]
        [InlineData("fnGetLiveSocialMedia", "0", 9860, "SM_FB SM_TWITTER_ST SM_TW_COUNT SM_TW_RT INST_DETAILS YOUTUBE_VIDEOS SM_NEWS")]
        [InlineData("fnGetLiveSocialMedia1", "2", 9866, "SM_TWITTER_ST SM_TW_COUNT SM_TWITTER_FOLLOW SM_TWITTER_FOLLOWING")]
        [InlineData("fnGetLiveSocialMedia2", "0", 9867, "SM_FB SM_TWITTER_ST SM_TW_COUNT INST_DETAILS YOUTUBE_VIDEOS SM_TWITTER_FOLLOW SM_TWITTER_FOLLOWING")]
        public void LiveTriggersFetchTheSourcesOfTheirType(string method, string type, int id, string tables)
        {
            LiveAccount(id);
            // another account with followers due: the trigger leaves its rows and status alone
            int other = id + 30;
            Member(other, "TW_SCREEN_NAME, TW_FLWR_ID", "smt_" + other, "7");
            Records("TW_FOLLOWER", "smt_" + other, Friend("9", "zed"));
            Host.Exec(SM, "DELETE FROM SM_TWITTER_FOLLOW WHERE AUTO_ID = @p0", other.ToString());
            // A SOAP 1.1 envelope built by hand, in the tempuri.org namespace: a SoapCredentials
            // header with UserID smt and Host.Field3, and a body whose objparam holds Type and
            // AutoId.
            string env = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Header>"
                + "<SoapCredentials xmlns=\"http://tempuri.org/\"><UserID>smt</UserID><Field3>" + Host.Field3 + "</Field3></SoapCredentials></soap:Header><soap:Body>"
                + "<" + method + " xmlns=\"http://tempuri.org/\"><objparam><Type>" + type + "</Type><AutoId>" + id + "</AutoId></objparam></" + method + "></soap:Body></soap:Envelope>";
            var req = new HttpRequestMessage(HttpMethod.Post, Host.Url + "/Main.asmx") { Content = new StringContent(env, Encoding.UTF8, "text/xml") };
            // SOAPAction names the method, in quotes.
            req.Headers.Add("SOAPAction", "\"http://tempuri.org/" + method + "\"");
            var resp = client.SendAsync(req).Result;
            Assert.True(resp.IsSuccessStatusCode, resp.Content.ReadAsStringAsync().Result);
            // tables is space-separated, and each table must hold at least one row for the
            // account.
            foreach (string table in tables.Split(' '))
                Assert.True(Rows(SM, table, "AUTO_ID = @p0", id.ToString()) > 0, table);
            // The follower fetch stays limited to the requested AutoId, so the other account gets
            // no SM_TWITTER_FOLLOW rows and keeps TW_FLWR_ID "7".
            Assert.Equal(0, Rows(SM, "SM_TWITTER_FOLLOW", "AUTO_ID = @p0", other.ToString()));
            Assert.Equal("7", Host.Scalar(FT, "SELECT TW_FLWR_ID FROM FM_LK WHERE AUTO_ID = @p0", other));
        }
    }
}
