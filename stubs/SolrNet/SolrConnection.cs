// Stand-in for SolrNet (the package is not served here): the small HTTP client the project's own
// SolrHelper (src/midaLor/Classes/Solr/Model/SolrHelper.cs) uses to reach a Solr-compatible server with
// Solr's JSON API. Documents are Newtonsoft JObjects keyed by index field name.
//   POST <core>/update[?commit=true]   body: [ {doc}, ... ]
//   POST <core>/update[?commit=true]   body: {"delete":{"query":"..."}}
//   GET  <core>/select?q=...&wt=json&start=S&rows=N
//        answer: {"response":{"numFound":..,"start":..,"docs":[...]}}
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SolrNet
{
    /// <summary>Client of one Solr core, addressed by its URL (e.g. http://host:8983/solr/news).</summary>
    public class SolrConnection
    {
        const int PageSize = 1000;

        public SolrConnection(string coreUrl)
        {
            CoreUrl = coreUrl.Trim().TrimEnd('/');
        }

        public string CoreUrl { get; private set; }

        /// <summary>Adds (or, for an existing unique key, replaces) the documents.</summary>
        public void Add(JArray docs, bool commit)
        {
            Update(docs.ToString(Formatting.None), commit);
        }

        /// <summary>Deletes the documents matching the query (Solr syntax).</summary>
        public void DeleteByQuery(string query, bool commit)
        {
            Update(new JObject(new JProperty("delete", new JObject(new JProperty("query", query)))).ToString(Formatting.None), commit);
        }

        /// <summary>All documents matching q, read page by page.</summary>
        public List<JObject> SelectAll(string q)
        {
            var all = new List<JObject>();
            while (true)
            {
                string url = CoreUrl + "/select?q=" + Uri.EscapeDataString(q) + "&wt=json&start=" + all.Count + "&rows=" + PageSize;
                // dates stay text: the caller maps them to its own types
                JObject response = (JObject)JsonConvert.DeserializeObject<JObject>(Send("GET", url, null), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })["response"];
                foreach (JObject d in response["docs"])
                    all.Add(d);
                if (((JArray)response["docs"]).Count == 0 || all.Count >= (long)response["numFound"])
                    return all;
            }
        }

        void Update(string json, bool commit)
        {
            Send("POST", CoreUrl + "/update" + (commit ? "?commit=true" : ""), json);
        }

        static string Send(string method, string url, string body)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                if (body == null)
                    return client.DownloadString(url);
                client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                return client.UploadString(url, method, body);
            }
        }
    }
}
