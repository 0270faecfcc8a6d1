/*
 * Tests the distributions page. Each test configures one distribution row for instance 7 and posts
 * Button1 with instance, function, module and account. Distribution replaces the IP list in STUBS
 * with this host alone for function 600, so downloads are served from /stubs/files. The photo and
 * video tests compare the saved files byte for byte with the source, and check the updated rows,
 * the IP's success count and the audit. The last test queues a Facebook job and then clears the
 * queue and audit with Button2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace midaLor.Tests
{
    // The Distributions1 page: the crawler jobs queued for an instance/function/module, and the photo and video
    // downloads (function 600) through the vd-rest stand-ins (distributed IPs, relay, proxy) on the files of /stubs/files.
    public class DistributionsTests
    {
        /// <summary>
        /// INSTANCE is the instance id used by every distribution row and every posted form in this
        /// class.
        /// </summary>
        const string SM = "FT_SM", LIVE = "FT_LIVE_1", STUBS = "STUBS", INSTANCE = "7";
        static readonly string Files = Host.Url + "/stubs/files/";
        /// <summary>
        /// The folder where downloads are saved. It comes from MIDALOR_WEBROOT, or else a relative
        /// path from the test output folder to the web project.
        /// </summary>
        static readonly string WebRoot = Environment.GetEnvironmentVariable("MIDALOR_WEBROOT") ?? "../../../../src/midaLor";

        // this host as the one distributed IP of function 600, and the distribution of a module
        static void Distribution(string module, string type, string select, string update)
        {
            // Deleting all DIST_IP rows first leaves exactly one IP, this host's authority (host
            // and port), so NO_SUCCESS on that row counts only this test's downloads.
            Host.Exec(STUBS, "DELETE FROM DIST_IP");
            Host.Exec(STUBS, "INSERT INTO DIST_IP (IP, MODULE_ID) VALUES (@p0, '600')", new Uri(Host.Url).Authority);
            Host.Exec(LIVE, "DELETE FROM SM_DISTRIBUTION WHERE INSTANCE_ID = @p0 AND MODULE_ID = @p1", INSTANCE, module);
            // Names the select and update statements that the type uses, with TOP_COUNT 10 as a
            // per-run limit.
            Host.Exec(LIVE, "INSERT INTO SM_DISTRIBUTION (INSTANCE_ID, FUNCTION_ID, MODULE_ID, TYPE_ID, TAG_PH_SELECT, TAG_PH_UPDATE, TOP_COUNT) "
                + "VALUES (@p0, '600', @p1, @p2, @p3, @p4, 10)", INSTANCE, module, type, select, update);
        }

        static string Run(string function, string module, string autoId)
        {
            return Host.Form("Distributions1.aspx", new Dictionary<string, string> {
                { "instanceID", INSTANCE }, { "functionID", function }, { "moduleID", module }, { "autoID", autoId } }, "Button1");
        }

        /// <summary>
        /// Fetches the original bytes, which are compared with the saved file.
        /// </summary>
        static byte[] Download(string url)
        {
            using (var client = new System.Net.WebClient())
                return client.DownloadData(url);
        }

        [Fact]
        public void PhotoIsSavedWithItsExifAndTheRowUpdated()
        {
            string url = Files + "photo1.jpg?id=p-7001";
            // Module 1 photos are expected under images/Facebook/<screen name>/<id>.jpg.
            string saved = Path.Combine(WebRoot, "images", "Facebook", "photoacct", "p-7001.jpg");
            if (File.Exists(saved)) File.Delete(saved);
            Host.Exec(SM, "DELETE FROM SM_PHOTOS WHERE AUTO_ID = '7001'");
            Host.Exec(SM, "INSERT INTO SM_PHOTOS (ID, AUTO_ID, SCREEN_NAME, MODULE_ID, URL_EXTERNAL) VALUES ('p-7001', '7001', 'photoacct', '1', @p0)", url);
            Host.Exec(STUBS, "REPLACE INTO DIST_PHOTO_META (URL, ARTIST, MAKE) VALUES (@p0, 'Ann O''Hara', 'Cam')", url);
            Distribution("1", "2", "SELECT_SM_PHOTOS_DIST", "UPDATE_SM_PHOTOS_DIST_META");

            Run("600", "1", "7001");
            var row = Host.Rows(SM, "SELECT IS_PROC, URL_INTERNAL, ARTIST, MAKE FROM SM_PHOTOS WHERE AUTO_ID = '7001'")[0];
            Assert.Equal("1", row["IS_PROC"]);
            // URL_INTERNAL is the saved path relative to the images folder.
            Assert.Equal("Facebook/photoacct/p-7001.jpg", row["URL_INTERNAL"]);
            Assert.Equal("Ann O'Hara", row["ARTIST"]);
            Assert.Equal("Cam", row["MAKE"]);
            Assert.Equal(Download(Files + "photo1.jpg"), File.ReadAllBytes(saved));
            // Count returns the scalar NO_SUCCESS value here, and 1 means one successful download
            // on the only IP.
            Assert.Equal(1, Host.Count(STUBS, "SELECT NO_SUCCESS FROM DIST_IP"));
            Assert.Equal("0", Host.Scalar(LIVE, "SELECT ERROR_CODE FROM SM_AUDIT WHERE AUTO_ID = '7001' AND FUNCTION_ID = '600' ORDER BY AUDIT_ID DESC LIMIT 1"));
        }

        [Fact]
        public void VideoArchiveIsUnpackedAndDeletedAtTheProxy()
        {
            string url = Files + "clip.mp4";
            // Rows for the same URL under other accounts are removed as well, leaving only this
            // test's row to pick up.
            Host.Exec(SM, "DELETE FROM SM_VIDEOS WHERE AUTO_ID = '7002' OR URL_EXTERNAL = @p0", url);
            Host.Exec(SM, "INSERT INTO SM_VIDEOS (ID, AUTO_ID, SCREEN_NAME, MODULE_ID, URL_EXTERNAL) VALUES ('v-7002', '7002', 'videoacct', '3', @p0)", url);
            Distribution("3", "5", "SELECT_SM_VIDEOS_DIST", "UPDATE_SM_VIDEOS_DIST");

            Run("600", "3", "7002");
            var row = Host.Rows(SM, "SELECT IS_PROC, URL_INTERNAL FROM SM_VIDEOS WHERE AUTO_ID = '7002'")[0];
            Assert.Equal("1", row["IS_PROC"]);
            // The middle of the path varies between runs, so only its prefix and the clip/clip.mp4
            // ending are checked.
            Assert.StartsWith("images/video/3/", row["URL_INTERNAL"]);
            Assert.EndsWith("/clip/clip.mp4", row["URL_INTERNAL"]);
            Assert.Equal(Download(url), File.ReadAllBytes(Path.Combine(WebRoot, row["URL_INTERNAL"])));
            // The temporary unpack folder for the clip has been removed.
            Assert.False(Directory.Exists(Path.Combine(WebRoot, "images", "video-download", "clip")));
            // The downloaded file is marked deleted at the proxy, so no undeleted row remains for
            // its source URL.
            Assert.Equal(0, Host.Count(STUBS, "SELECT COUNT(*) FROM DIST_VIDEO_FILE WHERE SOURCE_URL = @p0 AND DELETED_AT IS NULL", url));
            Assert.Equal(1, Host.Count(STUBS, "SELECT NO_SUCCESS FROM DIST_IP"));
        }

        [Fact]
        public void QueuedAccountRunsThenTablesShowAndClear()
        {
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'distpage'");
            Host.Exec(SM, "DELETE FROM SM_FB WHERE AUTO_ID = '7028'");
            // The record is stamped one day before now so that the queued job's window, which the
            // test does not set, still covers it.
            Host.Exec(STUBS, "INSERT INTO SM_RECORD (KIND, SCREEN_NAME, CREATED_AT, BODY) VALUES ('FB_POST', 'distpage', NOW() - INTERVAL 1 DAY, "
                + "'<FACEBOOK_INFO_DETAIL><DATA_ID>dp-1</DATA_ID><MESSAGE>queued</MESSAGE><SHARES_COUNT>0</SHARES_COUNT></FACEBOOK_INFO_DETAIL>')");
            Host.Exec(LIVE, "DELETE FROM SM_DATA_PROCESS WHERE AUTO_ID = '7028'");
            // The process row belongs to instance 7 and was last touched ten days ago.
            Host.Exec(LIVE, "INSERT INTO SM_DATA_PROCESS (SM_D_ID, AUTO_ID, FUNCTION_ID, MODULE_ID, INSTANCE_ID, SCREEN_NAME, LAST_UP) "
                + "VALUES ('d-7028', '7028', '28', '1', @p0, 'distpage', NOW() - INTERVAL 10 DAY)", INSTANCE);

            string page = Run("28", "1", "7028");
            Assert.Equal("queued", Host.Scalar(SM, "SELECT MESSAGE FROM SM_FB WHERE AUTO_ID = '7028' AND DATA_ID = 'dp-1'"));
            Assert.Contains("<td>d-7028</td>", page);
            Assert.Contains("<td>28</td>", page);

            // Button2 with an empty form clears both tables completely.
            Host.Form("Distributions1.aspx", new Dictionary<string, string>(), "Button2");
            Assert.Equal(0, Host.Count(LIVE, "SELECT COUNT(*) FROM SM_AUDIT"));
            Assert.Equal(0, Host.Count(LIVE, "SELECT COUNT(*) FROM SM_DATA_PROCESS"));
        }
    }
}
