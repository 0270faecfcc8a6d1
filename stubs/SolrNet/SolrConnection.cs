// Stand-in for SolrNet (the package is not served here): the small HTTP client the project's own
// SolrHelper (src/midaLor/Classes/Solr/SolrHelper.cs) uses to reach a Solr-compatible server with
// Solr's JSON API. Documents are Newtonsoft JObjects keyed by index field name.
//   POST <core>/update[?commit=true]   body: [ {doc}, ... ]
//   POST <core>/update[?commit=true]   body: {"delete":{"query":"..."}}
//   GET  <core>/select?q=...&wt=json&start=S&rows=N
//        answer: {"response":{"numFound":..,"start":..,"docs":[...]}}
// Written for this tree, not from SolrNet's source.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SolrNet
{
    /// <summary>An error answer (or no answer) from the Solr server.</summary>
    public class SolrConnectionException : Exception
    {
        public SolrConnectionException(string message, string url, Exception inner)
            : base(message, inner)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }

    /// <summary>One page of a select answer.</summary>
    public class SolrQueryResults
    {
        public long NumFound { get; set; }
        public long Start { get; set; }
        public List<JObject> Docs { get; set; }
    }

    /// <summary>Client of one Solr core, addressed by its URL (e.g. http://host:8983/solr/news).</summary>
    public class SolrConnection
    {
        public SolrConnection(string coreUrl)
        {
            if (string.IsNullOrWhiteSpace(coreUrl))
                throw new ArgumentException("the core URL is required", "coreUrl");
            CoreUrl = coreUrl.Trim().TrimEnd('/');
            Timeout = 100000;
        }

        public string CoreUrl { get; private set; }

        /// <summary>Milliseconds per request.</summary>
        public int Timeout { get; set; }

        /// <summary>Adds (or, for an existing unique key, replaces) the documents.</summary>
        public void Add(JArray docs, bool commit)
        {
            if (docs == null || docs.Count == 0)
                return;
            Update(docs.ToString(Formatting.None), commit);
        }

        /// <summary>Deletes the documents matching the query (Solr syntax).</summary>
        public void DeleteByQuery(string query, bool commit)
        {
            if (string.IsNullOrWhiteSpace(query))
                throw new ArgumentException("a delete query is required", "query");
            var body = new JObject(new JProperty("delete", new JObject(new JProperty("query", query))));
            Update(body.ToString(Formatting.None), commit);
        }

        /// <summary>One page of the documents matching q (blank means all: *:*).</summary>
        public SolrQueryResults Select(string q, long start, int rows)
        {
            if (string.IsNullOrWhiteSpace(q))
                q = "*:*";
            string url = CoreUrl + "/select?q=" + Uri.EscapeDataString(q) + "&wt=json"
                + "&start=" + start.ToString(CultureInfo.InvariantCulture)
                + "&rows=" + rows.ToString(CultureInfo.InvariantCulture);
            string answer = Send("GET", url, null);
            JObject root = Parse(answer, url);
            var response = root["response"] as JObject;
            if (response == null)
                throw new SolrConnectionException("Solr answer without \"response\": " + Shorten(answer), url, null);
            var result = new SolrQueryResults
            {
                NumFound = response.Value<long?>("numFound") ?? 0,
                Start = response.Value<long?>("start") ?? 0,
                Docs = new List<JObject>()
            };
            var docs = response["docs"] as JArray;
            if (docs != null)
                foreach (var d in docs)
                    if (d is JObject)
                        result.Docs.Add((JObject)d);
            return result;
        }

        /// <summary>All documents matching q, read page by page.</summary>
        public List<JObject> SelectAll(string q, int pageSize)
        {
            if (pageSize <= 0)
                pageSize = 1000;
            var all = new List<JObject>();
            long start = 0;
            while (true)
            {
                SolrQueryResults page = Select(q, start, pageSize);
                all.AddRange(page.Docs);
                start += page.Docs.Count;
                if (page.Docs.Count == 0 || start >= page.NumFound)
                    break;
            }
            return all;
        }

        void Update(string json, bool commit)
        {
            string url = CoreUrl + "/update" + (commit ? "?commit=true" : "");
            string answer = Send("POST", url, json);
            // Solr answers {"responseHeader":{"status":0,...}}; a non-zero status is an error.
            if (!string.IsNullOrWhiteSpace(answer))
            {
                JObject root = Parse(answer, url);
                var status = root.SelectToken("responseHeader.status");
                if (status != null && status.Type == JTokenType.Integer && (long)status != 0)
                    throw new SolrConnectionException("Solr update failed: " + Shorten(answer), url, null);
            }
        }

        string Send(string method, string url, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = Timeout;
            request.Accept = "application/json";
            try
            {
                if (body != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    request.ContentType = "application/json; charset=utf-8";
                    request.ContentLength = bytes.Length;
                    using (Stream s = request.GetRequestStream())
                        s.Write(bytes, 0, bytes.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (WebException ex)
            {
                string detail = "";
                var er = ex.Response as HttpWebResponse;
                if (er != null)
                {
                    try
                    {
                        using (var reader = new StreamReader(er.GetResponseStream(), Encoding.UTF8))
                            detail = " (HTTP " + (int)er.StatusCode + ": " + Shorten(reader.ReadToEnd()) + ")";
                    }
                    catch (Exception) { }
                }
                throw new SolrConnectionException("Solr request " + method + " " + url + " failed: " + ex.Message + detail, url, ex);
            }
        }

        // Dates stay strings: the caller maps them to its own types.
        static JObject Parse(string json, string url)
        {
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
                    return JObject.Load(reader);
            }
            catch (JsonException ex)
            {
                throw new SolrConnectionException("Solr answer is not a JSON object: " + Shorten(json), url, ex);
            }
        }

        static string Shorten(string s)
        {
            if (s == null) return "";
            return s.Length <= 500 ? s : s.Substring(0, 500) + "...";
        }
    }
}
