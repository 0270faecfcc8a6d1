// Stand-in for the Solr server (the program's search index: SolrNet's core URL from SOLR_INDEXES
// INDEX_URL, and the HADOOP_UNIQUEID look-up URL). Solr's JSON API on cores kept in STUBS:
// SOLR_CORE names each core and its unique-key field, SOLR_DOC holds the documents (JSON text).
//   <base>/Solr.ashx/<core>/update   POST  [ {doc}, ... ] | {"delete":{"query":"..."}}   (?commit=true is accepted)
//   <base>/Solr.ashx/<core>/select   GET q= (see SolrQueryParser.cs) fl= start= rows= (default 10) wt=json
//        answer: {"responseHeader":{"status":0},"response":{"numFound":N,"start":S,"docs":[..]}}
// A document with the key of a stored one replaces it. Answers come only from what was stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class Solr : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            var answer = new JObject();
            answer["responseHeader"] = new JObject(new JProperty("status", 0));
            try
            {
                // <core>/<op> after Solr.ashx
                string[] parts = VdRest.Operation(context, "Solr.ashx").Split('/');
                string core = parts[0], op = parts.Length > 1 ? parts[1] : "";
                if (op == "select")
                    answer["response"] = Select(context.Request, core);
                else if (op == "update")
                    Update(context.Request, core);
                else
                    throw new FormatException("expected .../Solr.ashx/<core>/select or .../Solr.ashx/<core>/update");
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 400;
                answer["responseHeader"]["status"] = 400;
                answer["error"] = new JObject(new JProperty("msg", e.Message));
            }
            context.Response.ContentType = "application/json";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(answer.ToString(Formatting.None));
        }

        // the stored documents of core, by DOC_ID
        static Dictionary<string, JObject> Load(string core)
        {
            return Store.Rows("SELECT DOC_ID, BODY FROM SOLR_DOC WHERE CORE = @c ORDER BY DOC_ID", new Dictionary<string, object> { { "@c", core } })
                .ToDictionary(row => row["DOC_ID"], row => (JObject)Json(row["BODY"]));
        }

        static JObject Select(HttpRequest request, string core)
        {
            Func<JObject, bool> query = SolrQueryParser.Parse(request.Params["q"]);
            int start = int.Parse(request.Params["start"] ?? "0", CultureInfo.InvariantCulture);
            int rows = int.Parse(request.Params["rows"] ?? "10", CultureInfo.InvariantCulture);
            string[] fl = (request.Params["fl"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<JObject> hits = Load(core).Values.Where(query).ToList();
            var docs = new JArray(hits.Skip(start).Take(rows)
                .Select(d => fl.Length == 0 ? d : new JObject(d.Properties().Where(m => fl.Contains(m.Name)))));
            return new JObject(new JProperty("numFound", hits.Count), new JProperty("start", start), new JProperty("docs", docs));
        }

        static void Update(HttpRequest request, string core)
        {
            string keyField = Store.Rows("SELECT UNIQUE_KEY_FIELD FROM SOLR_CORE WHERE CORE = @c", new Dictionary<string, object> { { "@c", core } })
                .Select(row => row["UNIQUE_KEY_FIELD"]).DefaultIfEmpty(null).First();
            if (keyField == null)
                throw new FormatException("no core '" + core + "' (add it to STUBS.SOLR_CORE with its unique-key field)");
            string body;
            request.InputStream.Position = 0;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            JToken root = Json(body);
            if (root is JArray)
            {
                foreach (JObject d in root)
                {
                    string key = Text(d[keyField]);
                    if (string.IsNullOrEmpty(key))
                        throw new FormatException("Document is missing mandatory uniqueKey field: " + keyField);
                    Store.Exec("INSERT INTO SOLR_DOC (CORE, UNIQUE_KEY, BODY) VALUES (@c, @k, @b) "
                        + "ON DUPLICATE KEY UPDATE BODY = VALUES(BODY), UPDATED_AT = CURRENT_TIMESTAMP",
                        new Dictionary<string, object> { { "@c", core }, { "@k", key }, { "@b", d.ToString(Formatting.None) } });
                }
            }
            else
            {
                Func<JObject, bool> query = SolrQueryParser.Parse(Text(root["delete"]["query"]));
                foreach (var d in Load(core).Where(x => query(x.Value)))
                    Store.Exec("DELETE FROM SOLR_DOC WHERE DOC_ID = @id", new Dictionary<string, object> { { "@id", d.Key } });
            }
        }

        // JSON text as sent: dates stay text, decimals keep their digits
        internal static JToken Json(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
                return JToken.ReadFrom(reader);
        }

        // The text form of a scalar (string, number, bool); null for others.
        internal static string Text(JToken v)
        {
            var j = v as JValue;
            if (j == null || j.Value == null)
                return null;
            if (j.Type == JTokenType.Boolean)
                return (bool)j ? "true" : "false";
            return Convert.ToString(j.Value, CultureInfo.InvariantCulture);
        }
    }
}
