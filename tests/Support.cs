/*
 * Drives the running web program over HTTP and reads or writes its MariaDB databases for the
 * tests. Soap wraps a call in a SOAP 1.1 envelope, Post uses the plain form protocol, and Form
 * loads a page and posts it back with its hidden fields. Exec, Scalar, Rows and Count each open a
 * new connection to the named database and bind positional @p parameters. All calls block on
 * `.Result`, and test parallelization is off for the assembly, so tests run one at a time against
 * the shared data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace midaLor.Tests
{
    // Calls the running program (bash run.sh test) over HTTP and looks at its MariaDB.
    public static class Host
    {
        /// <summary>
        /// The environment variable overrides the local default address.
        /// </summary>
        public static readonly string Url = Environment.GetEnvironmentVariable("MIDALOR_URL") ?? "http://127.0.0.1:8088";
        /// <summary>
        /// Holds no database name; Open appends the database for each call.
        /// </summary>
        static readonly string Db = Environment.GetEnvironmentVariable("MIDALOR_DB") ?? "Server=127.0.0.1;Port=3307;User ID=midalor;Password=midalor";
        /// <summary>
        /// Default Field3 credential that Header uses when the caller passes none.
        /// </summary>
        public const string Field3 = "SOAP_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Shared by every helper; any request slower than five minutes fails.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
        public static readonly XNamespace Tns = "http://tempuri.org/";

        // SOAP 1.1 call; header = SoapCredentials fields (null: no header). Returns the <method>Result element.
        public static XElement Soap(string service, string method, string body, IDictionary<string, string> header = null)
        {
            // Keys and values are inserted without escaping, so they must already be valid XML
            // text; `Header("u1")` yields `<UserID>u1</UserID><Field3>…</Field3>` inside
            // SoapCredentials.
            string hdr = header == null ? "" : "<soap:Header><SoapCredentials xmlns=\"http://tempuri.org/\">"
                + string.Concat(header.Select(h => "<" + h.Key + ">" + h.Value + "</" + h.Key + ">")) + "</SoapCredentials></soap:Header>";
            string env = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">"
                + hdr + "<soap:Body><" + method + " xmlns=\"http://tempuri.org/\">" + body + "</" + method + "></soap:Body></soap:Envelope>";
            var req = new HttpRequestMessage(HttpMethod.Post, Url + "/" + service);
            // The SOAPAction value is the namespace plus the method name, in quotes.
            req.Headers.Add("SOAPAction", "\"http://tempuri.org/" + method + "\"");
            req.Content = new StringContent(env, Encoding.UTF8, "text/xml");
            var resp = client.SendAsync(req).Result;
            string text = resp.Content.ReadAsStringAsync().Result;
            // A failing status fails the test, with the response text as the message.
            Assert.True(resp.IsSuccessStatusCode, text);
            // Single throws unless exactly one `<method>Result` element exists in the Tns
            // namespace.
            return XDocument.Parse(text).Descendants(Tns + (method + "Result")).Single();
        }

        public static Dictionary<string, string> Header(string user, string field3 = Field3)
        {
            return new Dictionary<string, string> { { "UserID", user }, { "Field3", field3 } };
        }

        // HTTP POST form call (the HttpPost protocol); returns the answer's root element.
        public static XElement Post(string service, string method, params KeyValuePair<string, string>[] form)
        {
            // Targets `service/method`; with no pairs the form body is empty.
            var resp = client.PostAsync(Url + "/" + service + "/" + method, new FormUrlEncodedContent(form)).Result;
            string text = resp.Content.ReadAsStringAsync().Result;
            Assert.True(resp.IsSuccessStatusCode, text);
            // An empty response gives null instead of a parse error.
            return text == "" ? null : XDocument.Parse(text).Root;
        }

        // Loads an ASP.NET page, then posts it back with the given fields and the pressed button; returns the page.
        public static string Form(string page, IDictionary<string, string> fields, string button)
        {
            string html = client.GetStringAsync(Url + "/" + page).Result;
            // Only hidden inputs whose attributes run exactly type, name, id, value are matched.
            // Values are HTML-decoded so that view state goes back as the server wrote it. A
            // repeated name makes ToDictionary throw.
            var form = System.Text.RegularExpressions.Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                .Cast<System.Text.RegularExpressions.Match>().ToDictionary(m => m.Groups[1].Value, m => System.Net.WebUtility.HtmlDecode(m.Groups[2].Value));
            // The given fields replace hidden values of the same name or are added.
            foreach (var f in fields) form[f.Key] = f.Value;
            // The pressed button is sent with its name as both key and value. With null, no button
            // is sent, and an event can then go in fields as `__EVENTTARGET`.
            if (button != null) form[button] = button;
            var resp = client.PostAsync(Url + "/" + page, new FormUrlEncodedContent(form)).Result;
            string text = resp.Content.ReadAsStringAsync().Result;
            Assert.True(resp.IsSuccessStatusCode, text);
            return text;
        }

        /// <summary>
        /// Returns the number of affected rows.
        /// </summary>
        public static int Exec(string db, string sql, params object[] args)
        {
            using (var conn = Open(db))
            using (var cmd = Command(conn, sql, args))
                return cmd.ExecuteNonQuery();
        }

        public static object Scalar(string db, string sql, params object[] args)
        {
            using (var conn = Open(db))
            using (var cmd = Command(conn, sql, args))
                return cmd.ExecuteScalar();
        }

        static MySqlConnection Open(string db)
        {
            var conn = new MySqlConnection(Db + ";Database=" + db);
            conn.Open();
            return conn;
        }

        // args fill @p0, @p1, ...
        static MySqlCommand Command(MySqlConnection conn, string sql, object[] args)
        {
            var cmd = new MySqlCommand(sql, conn);
            // Positional binding: `args[0]` fills @p0, `args[1]` fills @p1, and so on.
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
            return cmd;
        }

        public static List<Dictionary<string, string>> Rows(string db, string sql, params object[] args)
        {
            var rows = new List<Dictionary<string, string>>();
            using (var conn = Open(db))
            using (var cmd = Command(conn, sql, args))
            using (var rdr = cmd.ExecuteReader())
                while (rdr.Read())
                    rows.Add(Enumerable.Range(0, rdr.FieldCount).ToDictionary(rdr.GetName, i => Convert.ToString(rdr.GetValue(i))));
            return rows;
        }

        public static long Count(string db, string sql, params object[] args)
        {
            // A null scalar converts to 0, so a query with no result counts as zero.
            return Convert.ToInt64(Scalar(db, sql, args));
        }
    }
}
