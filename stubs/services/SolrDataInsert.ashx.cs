// Stand-in for the Solr insert service (SolrDataInsert.svc/InsertData, a REST service the program
// POSTs index records to: WebForm3.CallSolr with a DataRequest, FamilyTree.InsertPhoto via
// AS[solrRest] + "InsertData" with an HdpReqRoot; both JSON from DataContractJsonSerializer).
//   POST <base>/SolrDataInsert.ashx/InsertData   body: {"AutoId":..,"FunctionId":..,"QueueId":..,"SM_Type":..,"objList":[..]}
// Every request is kept in STUBS.SOLR_INSERT (the header fields, the record count and the body as
// received); the answer reports the stored row: {"Status":"OK","RequestId":n,"Records":m}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class SolrDataInsert : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            string op = VdRest.Operation(context, "SolrDataInsert.ashx");
            if (!op.Equals("InsertData", StringComparison.OrdinalIgnoreCase))
            {
                Answer(context, 404, "{\"Status\":\"ERROR\",\"Message\":" + JsonConvert.ToString("no operation '" + op + "' (the stand-in has InsertData)") + "}");
                return;
            }
            if (request.HttpMethod != "POST")
            {
                Answer(context, 405, "{\"Status\":\"ERROR\",\"Message\":\"InsertData takes a POST\"}");
                return;
            }

            string body;
            request.InputStream.Position = 0;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            JObject root;
            try
            {
                root = Solr.Json(body) as JObject;
            }
            catch (JsonReaderException e)
            {
                Answer(context, 400, "{\"Status\":\"ERROR\",\"Message\":" + JsonConvert.ToString(e.Message) + "}");
                return;
            }
            if (root == null)
            {
                Answer(context, 400, "{\"Status\":\"ERROR\",\"Message\":\"the body must be a JSON object\"}");
                return;
            }

            var records = root["objList"] as JArray;
            int count = records == null ? 0 : records.Count;
            var row = Store.Rows("INSERT INTO SOLR_INSERT (AUTO_ID, FUNCTION_ID, QUEUE_ID, SM_TYPE, RECORDS, BODY) VALUES (@a, @f, @q, @s, @n, @b) RETURNING REQUEST_ID",
                new Dictionary<string, object> {
                    { "@a", Solr.Text(root["AutoId"]) }, { "@f", Solr.Text(root["FunctionId"]) },
                    { "@q", Solr.Text(root["QueueId"]) }, { "@s", Solr.Text(root["SM_Type"]) },
                    { "@n", count }, { "@b", body } });
            Answer(context, 200, "{\"Status\":\"OK\",\"RequestId\":" + row[0]["REQUEST_ID"] + ",\"Records\":" + count.ToString(CultureInfo.InvariantCulture) + "}");
        }

        static void Answer(HttpContext context, int status, string json)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(json);
        }
    }
}
