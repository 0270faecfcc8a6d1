// Stand-in for the Solr server (the program's search index: SolrNet's core URL from SOLR_INDEXES
// INDEX_URL, and the HADOOP_UNIQUEID look-up URL). Solr's JSON API on cores kept in STUBS:
// SOLR_CORE names each core and its unique-key field, SOLR_DOC holds the documents (JSON text).
//   <base>/Solr.ashx/<core>/update   POST  [ {doc}, ... ] | {"add":{"doc":{..}}} | {doc}
//                                          | {"delete":{"query":"..."}} | {"delete":{"id":"..."}} | {"delete":["id",..]}
//                                          | {"commit":{}}   (?commit=true is accepted; every change is visible at once)
//   <base>/Solr.ashx/<core>/select   GET/POST q= (see SolrQueryParser.cs; empty finds nothing) fq= fl= start= rows= (default 10) wt= (json only)
//        answer: {"responseHeader":{"status":0,"QTime":0,"params":{..}},"response":{"numFound":N,"start":S,"docs":[..]}}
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

        class SolrError : Exception
        {
            public SolrError(int code, string msg) : base(msg) { Code = code; }
            public int Code { get; private set; }
        }

        public void ProcessRequest(HttpContext context)
        {
            try
            {
                string core, op;
                SplitPath(context.Request, out core, out op);
                string keyField = KeyFieldOf(core);
                switch (op)
                {
                    case "select":
                        Answer(context, 200, Select(context.Request, core));
                        break;
                    case "update":
                        Update(ReadBody(context.Request), core, keyField);
                        Answer(context, 200, Header(0, null));
                        break;
                    default:
                        throw new SolrError(404, "unknown handler /" + op + " (the stand-in has /select and /update)");
                }
            }
            catch (SolrError e)
            {
                Answer(context, e.Code, Error(e.Code, e.Message));
            }
            catch (Exception e) when (e is FormatException || e is NotSupportedException || e is JsonReaderException)
            {
                Answer(context, 400, Error(400, e.Message));
            }
        }

        // <core>/<op> after Solr.ashx, from PathInfo or, failing that, from the path itself.
        static void SplitPath(HttpRequest request, out string core, out string op)
        {
            string rest = request.PathInfo;
            if (string.IsNullOrEmpty(rest))
            {
                string path = request.Path;
                int i = path.IndexOf("Solr.ashx", StringComparison.OrdinalIgnoreCase);
                rest = i >= 0 ? path.Substring(i + "Solr.ashx".Length) : "";
            }
            string[] parts = rest.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                throw new SolrError(404, "expected .../Solr.ashx/<core>/select or .../Solr.ashx/<core>/update, got " + request.Path);
            op = parts[parts.Length - 1].ToLowerInvariant();
            // update/json and update/json/docs are Solr's other names for the JSON update handler
            int end = parts.Length - 1;
            if ((op == "json" || op == "docs") && parts.Length >= 3)
            {
                int u = Array.FindLastIndex(parts, x => x.Equals("update", StringComparison.OrdinalIgnoreCase));
                if (u > 0) { op = "update"; end = u; }
            }
            core = string.Join("/", parts, 0, end);
        }

        static string KeyFieldOf(string core)
        {
            if (core.IndexOf('\\') >= 0)
                throw new SolrError(400, "bad core name: " + core);
            var rows = Store.Rows("SELECT UNIQUE_KEY_FIELD FROM SOLR_CORE WHERE CORE = @c", new Dictionary<string, object> { { "@c", core } });
            if (rows.Count == 0)
                throw new SolrError(404, "no core '" + core + "' (add it to STUBS.SOLR_CORE with its unique-key field)");
            return rows[0]["UNIQUE_KEY_FIELD"];
        }

        static string ReadBody(HttpRequest request)
        {
            request.InputStream.Position = 0;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        class StoredDoc
        {
            public long Id;
            public string Key;
            public JObject Doc;
        }

        static List<StoredDoc> Load(string core)
        {
            var docs = new List<StoredDoc>();
            foreach (var row in Store.Rows("SELECT DOC_ID, UNIQUE_KEY, BODY FROM SOLR_DOC WHERE CORE = @c ORDER BY DOC_ID",
                new Dictionary<string, object> { { "@c", core } }))
            {
                var doc = Json(row["BODY"]) as JObject;
                if (doc != null)
                    docs.Add(new StoredDoc { Id = long.Parse(row["DOC_ID"], CultureInfo.InvariantCulture), Key = row["UNIQUE_KEY"], Doc = doc });
            }
            return docs;
        }

        // ---- select ----

        static JObject Select(HttpRequest request, string core)
        {
            string q = request.Params["q"];
            string[] fqs = request.QueryString.GetValues("fq") ?? request.Form.GetValues("fq") ?? new string[0];
            string fl = request.Params["fl"];
            string wt = request.Params["wt"];
            if (!string.IsNullOrEmpty(wt) && wt != "json")
                throw new SolrError(400, "the Solr stand-in answers wt=json only");
            long start = Number(request.Params["start"], 0, "start");
            long rows = Number(request.Params["rows"], 10, "rows");

            SolrQueryNode query = SolrQueryParser.Parse(q);
            List<SolrQueryNode> filters = fqs.Where(f => !string.IsNullOrWhiteSpace(f)).Select(SolrQueryParser.Parse).ToList();
            List<JObject> hits = Load(core).Select(d => d.Doc)
                .Where(d => query.Matches(d) && filters.All(f => f.Matches(d))).ToList();

            var docs = new JArray();
            foreach (JObject d in hits.Skip((int)Math.Min(start, int.MaxValue)).Take((int)Math.Min(rows, int.MaxValue)))
                docs.Add(Project(d, fl));

            var response = new JObject();
            response["numFound"] = hits.Count;
            response["start"] = start;
            response["docs"] = docs;

            var prms = new JObject();
            if (q != null) prms["q"] = q;
            if (fl != null) prms["fl"] = fl;
            if (wt != null) prms["wt"] = wt;
            if (request.Params["start"] != null) prms["start"] = request.Params["start"];
            if (request.Params["rows"] != null) prms["rows"] = request.Params["rows"];
            JObject answer = Header(0, prms);
            answer["response"] = response;
            return answer;
        }

        static long Number(string s, long dflt, string name)
        {
            if (string.IsNullOrEmpty(s)) return dflt;
            long n;
            if (!long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < 0)
                throw new SolrError(400, "bad " + name + ": " + s);
            return n;
        }

        // fl: field names separated by ',' or ' '; "*" (or none) keeps every field; score is ignored.
        static JObject Project(JObject doc, string fl)
        {
            if (string.IsNullOrWhiteSpace(fl))
                return doc;
            var names = fl.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            if (names.Contains("*"))
                return doc;
            var o = new JObject();
            foreach (var m in doc.Properties())
                if (names.Contains(m.Name))
                    o[m.Name] = m.Value;
            return o;
        }

        // ---- update ----

        static void Update(string body, string core, string keyField)
        {
            if (string.IsNullOrWhiteSpace(body))
                return; // e.g. a bare ?commit=true
            JToken root = Json(body);
            var adds = new List<JObject>();
            var deleteQueries = new List<string>();
            var deleteIds = new List<string>();

            if (root is JArray)
            {
                foreach (JToken d in (JArray)root)
                    adds.Add(AsDoc(d));
            }
            else if (root is JObject)
            {
                var o = (JObject)root;
                string[] commands = { "add", "delete", "commit", "optimize", "rollback" };
                if (!o.Properties().Any(m => commands.Contains(m.Name)))
                {
                    adds.Add(o); // a single document
                }
                else
                {
                    foreach (var m in o.Properties())
                    {
                        if (m.Name == "add")
                        {
                            foreach (JToken a in m.Value is JArray ? (IEnumerable<JToken>)m.Value : new[] { m.Value })
                            {
                                var ao = a as JObject;
                                adds.Add(AsDoc(ao != null && ao.Property("doc") != null ? ao["doc"] : a));
                            }
                        }
                        else if (m.Name == "delete")
                        {
                            foreach (JToken d in m.Value is JArray ? (IEnumerable<JToken>)m.Value : new[] { m.Value })
                            {
                                var dobj = d as JObject;
                                if (dobj != null && dobj.Property("query") != null) deleteQueries.Add(Text(dobj["query"]) ?? "");
                                else if (dobj != null && dobj.Property("id") != null) deleteIds.Add(Text(dobj["id"]) ?? "");
                                else if (Text(d) != null) deleteIds.Add(Text(d));
                                else throw new SolrError(400, "delete: expected {\"query\":..}, {\"id\":..} or ids");
                            }
                        }
                        else if (m.Name == "rollback")
                        {
                            throw new SolrError(400, "rollback is not supported by the Solr stand-in (changes are visible at once)");
                        }
                        // commit / optimize: nothing to do
                    }
                }
            }
            else
            {
                throw new SolrError(400, "update body must be a JSON array of documents or a JSON object");
            }

            // check every document before writing any
            var keyed = new List<KeyValuePair<string, JObject>>();
            foreach (JObject d in adds)
            {
                string key = Text(d[keyField]);
                if (string.IsNullOrEmpty(key))
                    throw new SolrError(400, "Document is missing mandatory uniqueKey field: " + keyField);
                keyed.Add(new KeyValuePair<string, JObject>(key, d));
            }

            foreach (var kd in keyed)
                Store.Exec("INSERT INTO SOLR_DOC (CORE, UNIQUE_KEY, BODY) VALUES (@c, @k, @b) "
                    + "ON DUPLICATE KEY UPDATE BODY = VALUES(BODY), UPDATED_AT = CURRENT_TIMESTAMP",
                    new Dictionary<string, object> { { "@c", core }, { "@k", kd.Key }, { "@b", kd.Value.ToString(Formatting.None) } });

            foreach (string id in deleteIds)
                Store.Exec("DELETE FROM SOLR_DOC WHERE CORE = @c AND UNIQUE_KEY = @k COLLATE utf8mb4_bin",
                    new Dictionary<string, object> { { "@c", core }, { "@k", id } });

            foreach (string dq in deleteQueries)
            {
                SolrQueryNode query = SolrQueryParser.Parse(dq);
                foreach (StoredDoc d in Load(core).Where(x => query.Matches(x.Doc)))
                    Store.Exec("DELETE FROM SOLR_DOC WHERE DOC_ID = @id", new Dictionary<string, object> { { "@id", d.Id } });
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

        static JObject AsDoc(JToken d)
        {
            var o = d as JObject;
            if (o == null)
                throw new SolrError(400, "a document must be a JSON object");
            return o;
        }

        // ---- answers ----

        static JObject Header(int status, JObject prms)
        {
            var head = new JObject();
            head["status"] = status;
            head["QTime"] = 0;
            if (prms != null) head["params"] = prms;
            var o = new JObject();
            o["responseHeader"] = head;
            return o;
        }

        static JObject Error(int code, string msg)
        {
            JObject o = Header(code, null);
            var err = new JObject();
            err["msg"] = msg;
            err["code"] = code;
            o["error"] = err;
            return o;
        }

        static void Answer(HttpContext context, int status, JObject body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(body.ToString(Formatting.None));
        }
    }
}
