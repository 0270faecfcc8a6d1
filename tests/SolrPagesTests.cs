/*
 * Seeds a Facebook-style post into the STUBS SM_RECORD table, runs the crawler console over it
 * twice and checks that one SOLR_DOC row in the news core holds it, with its leading field
 * unchanged by the second run. The other tests drive WebForm2, WebForm3, WebForm4 and the
 * NewsReport service and check the page text or new rows in STUBS. Tests that count take a
 * baseline first, so rows left from earlier runs do not affect them.
 */
using System.Collections.Generic;
using Xunit;

namespace midaLor.Tests
{
    // Solr (set up by Global.asax at start-up, stand-in stubs/services/Solr.ashx), the small pages and NewsReport.
    public class SolrPagesTests
    {
        const string STUBS = "STUBS";

        [Fact]
        public void CrawledPostsArePushedToSolrAndKeepTheirIndexedId()
        {
            // Removes this test's rows from earlier runs, so the later count of exactly one
            // document only sees this run.
            Host.Exec(STUBS, "DELETE FROM SM_RECORD WHERE SCREEN_NAME = 'solrpage'");
            Host.Exec(STUBS, "DELETE FROM SOLR_DOC WHERE UNIQUE_KEY LIKE 'sp-1%'");
            Host.Exec(STUBS, "INSERT INTO SM_RECORD (KIND, SCREEN_NAME, CREATED_AT, BODY) VALUES ('FB_POST', 'solrpage', '2026-01-05', "
                + "'<FACEBOOK_INFO_DETAIL><DATA_ID>sp-1</DATA_ID><MESSAGE>Indexed</MESSAGE><CREATED_TIME>2026-01-05T10:00:00+0000</CREATED_TIME><SHARES_COUNT>0</SHARES_COUNT></FACEBOOK_INFO_DETAIL>')");
            // The record's creation time lies inside the TextBox4 to TextBox5 range, so the crawl
            // picks it up.
            var fields = new Dictionary<string, string> { { "TextBox1", "d-5600" }, { "TextBox2", "5600" }, { "TextBox3", "solrpage" },
                { "TextBox4", "2026-01-01" }, { "TextBox5", "2026-01-31" }, { "DropDownList1", "28" }, { "DropDownList2", "1" } };
            Host.Form("WebForm1.aspx", fields, "Button1");
            string body = (string)Host.Scalar(STUBS, "SELECT BODY FROM SOLR_DOC WHERE CORE = 'news' AND UNIQUE_KEY LIKE 'sp-1%'");
            Assert.Contains("\"POST\":\"Indexed\"", body);
            // A second identical run must update the document rather than add one.
            Host.Form("WebForm1.aspx", fields, "Button1");
            Assert.Equal(1, Host.Count(STUBS, "SELECT COUNT(*) FROM SOLR_DOC WHERE UNIQUE_KEY LIKE 'sp-1%'"));
            // Both bodies are cut at the old body's first comma and must match, so the leading
            // field, the indexed id, survives re-indexing.
            Assert.Equal(body.Substring(0, body.IndexOf(',')), ((string)Host.Scalar(STUBS, "SELECT BODY FROM SOLR_DOC WHERE UNIQUE_KEY LIKE 'sp-1%'")).Substring(0, body.IndexOf(',')));
        }

        [Fact]
        public void WebForm2CountsTheWords()
        {
            // Leading, trailing and doubled spaces and a newline must not count as words, so the
            // expected count is 4.
            string page = Host.Form("WebForm2.aspx", new Dictionary<string, string> { { "__EVENTTARGET", "btnCount" }, { "txtWords", " one two  three\nfour " } }, null);
            Assert.Contains("value=\"4\"", page);
        }

        [Fact]
        public void WebForm3PostsItsRecordToTheSolrInsertServiceAndWebForm4Opens()
        {
            // Baseline count, because earlier runs leave rows behind.
            long before = Host.Count(STUBS, "SELECT COUNT(*) FROM SOLR_INSERT WHERE AUTO_ID = '13042'");
            // Form makes two requests, a GET and then a postback, and the test expects two new
            // rows from them.
            Host.Form("WebForm3.aspx", new Dictionary<string, string>(), null);
            Assert.Equal(before + 2, Host.Count(STUBS, "SELECT COUNT(*) FROM SOLR_INSERT WHERE AUTO_ID = '13042'"));
            Assert.Contains("Photo ids", Host.Form("WebForm4.aspx", new Dictionary<string, string>(), null));
        }

        [Fact]
        public void FnNewsReportPostsToTheMemberService()
        {
            // Post sends no form fields; the service call must log exactly one fnSendNewsReport
            // row.
            long before = Host.Count(STUBS, "SELECT COUNT(*) FROM MEMBER_CALL WHERE OPERATION = 'fnSendNewsReport'");
            Host.Post("NewsReport.asmx", "fnNewsReport");
            Assert.Equal(before + 1, Host.Count(STUBS, "SELECT COUNT(*) FROM MEMBER_CALL WHERE OPERATION = 'fnSendNewsReport'"));
        }
    }
}
