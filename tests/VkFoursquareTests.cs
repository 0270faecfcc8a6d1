/*
 * Seeds VK and Foursquare records into the STUBS table, runs one crawler job per account through
 * WebForm1 and checks the rows stored in FT_SM and the newest audit row in FT_LIVE_1. Record seeds
 * one source row, Run clears the account's audit rows and posts the console form, and Audit reads
 * the result afterwards, so each Run must come before its Audit. Each test first deletes its own
 * screen names and AUTO_IDs. The VK test also replays the album job through a queue row and
 * Distributions1.
 */
using System.Collections.Generic;
using Xunit;

namespace midaLor.Tests
{
    // VK (Functions 551-558) and Foursquare (87-90) crawler jobs, run from the crawler console (WebForm1) and
    // answered by the gateway stand-in; PhysicalSave is "0", so photos keep their own URL as INT_URL.
    public class VkFoursquareTests
    {
        /// <summary>
        /// STUBS holds the seeded source data, SM the stored results, and LIVE the audit and queue
        /// tables.
        /// </summary>
        const string SM = "FT_SM", LIVE = "FT_LIVE_1", STUBS = "STUBS";

        static void Record(string kind, string screen, string body)
        {
            // The body is bound as a parameter, so quotes inside the XML, such as the apostrophe
            // in the VK last name, need no escaping.
            Host.Exec(STUBS, "INSERT INTO SM_RECORD (KIND, SCREEN_NAME, CREATED_AT, BODY) VALUES (@p0, @p1, '2026-01-05', @p2)", kind, screen, body);
        }

        // Button1 for one account; VK's post type is the function's last digit.
        static void Run(string function, string module, string autoId, string screen, string from = "2026-01-01")
        {
            // If the run writes no audit row, Audit then returns null instead of an older result.
            Host.Exec(LIVE, "DELETE FROM SM_AUDIT WHERE AUTO_ID = @p0", autoId);
            // "558" gives "8" and "552" gives "2"; the Foursquare functions, such as "87", do not
            // start with "55" and get "1".
            string postType = function.StartsWith("55") ? function.Substring(2) : "1";
            // TextBox1 follows the same `d-` plus AUTO_ID form as the SM_D_ID of the queue row
            // seeded later.
            Host.Form("WebForm1.aspx", new Dictionary<string, string> {
                { "TextBox1", "d-" + autoId }, { "TextBox2", autoId }, { "TextBox3", screen }, { "TextBox4", from }, { "TextBox5", "2026-01-31" },
                { "DropDownList1", function }, { "DropDownList2", module }, { "DropDownList3", postType } }, "Button1");
        }

        static Dictionary<string, string> Audit(string autoId)
        {
            // Only the newest row, by AUDIT_ID, counts.
            var rows = Host.Rows(LIVE, "SELECT ERROR_CODE, NO_OF_REC FROM SM_AUDIT WHERE AUTO_ID = @p0 ORDER BY AUDIT_ID DESC LIMIT 1", autoId);
            return rows.Count == 0 ? null : rows[0];
        }

        [Fact]
        public void VkProfileWallAndAlbumPhotosAreStored()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'vkacct'");
            foreach (var t in new[] { "VK_USER", "VK_WALL", "VK_ALBUM_PHOTOS" })
                Host.Exec(SM, "DELETE FROM " + t + " WHERE AUTO_ID IN ('5551', '5552', '5558')");
            // The birth date, given as day.month.year, is expected back as a midnight datetime
            // with day and month in that order.
            Record("VK_1", "vkacct", "<SingleProfileDetails><VK_USER_ID>77</VK_USER_ID><VK_ID>77</VK_ID><FIRST_NAME>Ivan</FIRST_NAME><LAST_NAME>O'Neil</LAST_NAME>"
                + "<BIRTH_DATE>5.1.1990</BIRTH_DATE><LAST_SEEN_TIME>1767600000</LAST_SEEN_TIME><FOLLOWERS_COUNT>12</FOLLOWERS_COUNT></SingleProfileDetails>");
            for (int i = 1; i <= 2; i++)
                Record("VK_2", "vkacct", "<ProfileWall><VK_WALL_ID>w" + i + "</VK_WALL_ID><VK_ID>77</VK_ID><CREATED_DATE>2026-01-05T10:00:00</CREATED_DATE>"
                    + "<WALL_TEXT>post " + i + "</WALL_TEXT><TOTAL_LIKES>" + i + "</TOTAL_LIKES></ProfileWall>");
            // Twelve photos, all in one album.
            for (int i = 1; i <= 12; i++)   // two pages of album 5558
                Record("VK_8", "vkacct", "<ProfileAlbumPhoto><VK_ID>77</VK_ID><ALBUM_ID>5558</ALBUM_ID><PHOTO_ID>" + i + "</PHOTO_ID>"
                    + "<PHOTO_URL>http://vk.test/p" + i + ".jpg</PHOTO_URL><CREATED_TIME>2026-01-05T10:00:00</CREATED_TIME><LIKES_COUNT>3</LIKES_COUNT></ProfileAlbumPhoto>");

            Run("551", "16", "5551", "vkacct");
            var user = Host.Rows(SM, "SELECT FIRST_NAME, LAST_NAME, FOLLOWERS_COUNT, BIRTH_DATE FROM VK_USER WHERE AUTO_ID = '5551'");
            // The four columns are joined with slashes so that one assertion checks them all.
            Assert.Equal("Ivan/O'Neil/12/1990-01-05 00:00:00", user[0]["FIRST_NAME"] + "/" + user[0]["LAST_NAME"] + "/" + user[0]["FOLLOWERS_COUNT"] + "/" + user[0]["BIRTH_DATE"]);
            Assert.Equal("0", Audit("5551")["ERROR_CODE"]);

            Run("552", "16", "5552", "vkacct");
            Assert.Equal("post 2", Host.Scalar(SM, "SELECT WALL_TEXT FROM VK_WALL WHERE AUTO_ID = '5552' AND VK_WALL_ID = 'w2'"));
            // Two seeded wall posts must give exactly two rows.
            Assert.Equal(2, Host.Count(SM, "SELECT COUNT(*) FROM VK_WALL WHERE AUTO_ID = '5552'"));

            Run("558", "16", "5558", "vkacct");
            Assert.Equal(12, Host.Count(SM, "SELECT COUNT(*) FROM VK_ALBUM_PHOTOS WHERE AUTO_ID = '5558' AND ALBUM_ID = '5558'"));
            // With IS_PROC 0, the stored INT_URL must equal the source photo URL.
            Assert.Equal("http://vk.test/p12.jpg", Host.Scalar(SM, "SELECT INT_URL FROM VK_ALBUM_PHOTOS WHERE AUTO_ID = '5558' AND PHOTO_ID = '12' AND IS_PROC = 0"));
            // Dictionary equality compares each key and value, so both the error code and the
            // record count of 12 must match.
            Assert.Equal(new Dictionary<string, string> { { "ERROR_CODE", "0" }, { "NO_OF_REC", "12" } }, Audit("5558"));

            // the same job queued for Distributions1: the queue hands the AUTO_ID on as the album's Data_ID
            Host.Exec(SM, "DELETE FROM VK_ALBUM_PHOTOS WHERE AUTO_ID = '5558'");
            Host.Exec(LIVE, "DELETE FROM SM_DATA_PROCESS WHERE AUTO_ID = '5558'");
            // One queue row whose instance, function, module and AUTO_ID match the form posted
            // next.
            Host.Exec(LIVE, "INSERT INTO SM_DATA_PROCESS (SM_D_ID, AUTO_ID, FUNCTION_ID, MODULE_ID, INSTANCE_ID, SCREEN_NAME, LAST_UP) VALUES ('d-5558', '5558', '558', '16', '7', 'vkacct', '2026-01-01')");
            Host.Form("Distributions1.aspx", new Dictionary<string, string> { { "instanceID", "7" }, { "functionID", "558" }, { "moduleID", "16" }, { "autoID", "5558" } }, "Button1");
            Assert.Equal(12, Host.Count(SM, "SELECT COUNT(*) FROM VK_ALBUM_PHOTOS WHERE AUTO_ID = '5558' AND ALBUM_ID = '5558'"));
        }

        [Fact]
        public void FoursquareUserVenuePhotosFeedbackAndDetailsAreStored()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME IN ('fsuser', 'fsvenue')");
            foreach (var t in new[] { "FS_USER", "FS_VENUE_PHOTOS", "FS_VENUE_FEEDBACK", "FS_VENUE" })
                Host.Exec(SM, "DELETE FROM " + t + " WHERE AUTO_ID IN ('5087', '5088', '5089', '5090')");
            Record("FS_USER", "fsuser", "<User><FourSquareId>31</FourSquareId><FirstName>Rana</FirstName><FriendsCount>8</FriendsCount><Pings>true</Pings></User>");
            Record("FS_PHOTO", "fsvenue", "<Photo><VenuePhotoId>ph-1</VenuePhotoId><PhotoUrl>http://fs.test/ph-1.jpg</PhotoUrl><FirstName>Sam</FirstName></Photo>");
            Record("FS_FEEDBACK", "fsvenue", "<Tip><FeedbackId>fb-1</FeedbackId><Description>Great coffee</Description><LikesCount>4</LikesCount></Tip>");
            Record("FS_VENUE", "fsvenue", "<Venue><FoursquareId>90</FoursquareId><City>Beirut</City><Latitude>33.89</Latitude><Rating>8.5</Rating><Verified>1</Verified></Venue>");

            Run("87", "17", "5087", "fsuser");
            // The values are joined in the order the SELECT names the columns; Pings "true" must
            // be stored as 1.
            Assert.Equal("Rana/8/1", string.Join("/", Host.Rows(SM, "SELECT FIRST_NAME, FRIENDS_COUNT, PINGS FROM FS_USER WHERE AUTO_ID = '5087'")[0].Values));
            Run("88", "17", "5088", "fsvenue");
            Assert.Equal("http://fs.test/ph-1.jpg", Host.Scalar(SM, "SELECT INT_URL FROM FS_VENUE_PHOTOS WHERE AUTO_ID = '5088' AND VENUE_PHOTO_ID = 'ph-1' AND FIRST_NAME = 'Sam'"));
            Run("89", "17", "5089", "fsvenue");
            // The SQL itself checks that LIKES_COUNT was parsed as 4.
            Assert.Equal("Great coffee", Host.Scalar(SM, "SELECT DESCRIPTION FROM FS_VENUE_FEEDBACK WHERE AUTO_ID = '5089' AND FEEDBACK_ID = 'fb-1' AND LIKES_COUNT = 4"));
            Run("90", "17", "5090", "fsvenue");
            Assert.Equal("Beirut/33.89/1", string.Join("/", Host.Rows(SM, "SELECT CITY, LATITUDE, VERIFIED FROM FS_VENUE WHERE AUTO_ID = '5090'")[0].Values));
            // Every one of the four jobs must end with error code 0.
            foreach (var id in new[] { "5087", "5088", "5089", "5090" })
                Assert.Equal("0", Audit(id)["ERROR_CODE"]);

            // an empty From date leaves the lower bound unset
            Host.Exec(SM, "DELETE FROM FS_VENUE_PHOTOS WHERE AUTO_ID = '5088'");
            Host.Exec(SM, "DELETE FROM FS_VENUE_FEEDBACK WHERE AUTO_ID = '5089'");
            Run("88", "17", "5088", "fsvenue", "");
            Run("89", "17", "5089", "fsvenue", "");
            // The seed has one photo and one tip, so the two counts must add up to 2.
            Assert.Equal(2, Host.Count(SM, "SELECT COUNT(*) FROM FS_VENUE_PHOTOS WHERE AUTO_ID = '5088'") + Host.Count(SM, "SELECT COUNT(*) FROM FS_VENUE_FEEDBACK WHERE AUTO_ID = '5089'"));
            Assert.Equal("0/0", Audit("5088")["ERROR_CODE"] + "/" + Audit("5089")["ERROR_CODE"]);
        }
    }
}
