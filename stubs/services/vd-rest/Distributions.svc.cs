// Stand-in for the distributed-IP REST service (AS[vd-rest] + "/Distributions.svc", the client is
// midaLor.Classes.Photos.DistIP), which hands the crawler an outgoing IP for a function and counts
// how each IP did. Served through the httpHandlers entry for "Distributions.svc" in Web.config:
//
//   POST <vd-rest>/Distributions.svc/GetDistributedIP   body: DistributedIP as JSON, MODULE_ID = the function
//     -> <ServiceResponse><RECCOUNT>1</RECCOUNT><RECORDS><RECORD><IP_ID>3</IP_ID><IP>127.0.0.1:8088</IP></RECORD></RECORDS>
//        <RequestResult><Result>1</Result><ErrorID>0</ErrorID><ErrorDesc /></RequestResult></ServiceResponse>
//   POST <vd-rest>/Distributions.svc/UpdateDistIP       body: DistributedIP as JSON with IP_ID, NO_SUCCESS, NO_FAILED
//     -> <ServiceResponse><RECCOUNT>1</RECCOUNT><RequestResult>..</RequestResult></ServiceResponse>
//
// The IPs are the rows of STUBS.DIST_IP (App_Data/dist.sql), put there by a test or a person:
//   INSERT INTO STUBS.DIST_IP (IP, MODULE_ID) VALUES ('127.0.0.1:8088', '600');
// IP is what the client puts after "http://" (host[:port]); MODULE_ID '' serves every function.
// GetDistributedIP answers the active row kept for the requested MODULE_ID, else one for any, the
// least used first, and counts the use (TOT_OF_USED); without such a row it answers RECCOUNT 0 and no
// RECORDS. UpdateDistIP adds the reported NO_SUCCESS / NO_FAILED to the row of IP_ID.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security;
using System.Text;
using System.Web;

namespace Stubs
{
    public class Distributions : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        // the members of the client's DistributedIP this stand-in reads
        [DataContract]
        public class DistributedIP
        {
            [DataMember] public string IP_ID;
            [DataMember] public string MODULE_ID;
            [DataMember] public string NO_SUCCESS;
            [DataMember] public string NO_FAILED;
        }

        public void ProcessRequest(HttpContext context)
        {
            string op = VdRest.Operation(context, "Distributions.svc");
            if (context.Request.HttpMethod != "POST")
            {
                Answer(context, 405, 0, null, "0", "-1", op + " takes a POST");
                return;
            }
            DistributedIP req;
            try
            {
                var js = new DataContractJsonSerializer(typeof(DistributedIP));
                context.Request.InputStream.Position = 0;
                req = (DistributedIP)js.ReadObject(context.Request.InputStream);
            }
            catch (Exception e)
            {
                Answer(context, 400, 0, null, "0", "-1", "the body must be a DistributedIP in JSON: " + e.Message);
                return;
            }

            if (op.Equals("GetDistributedIP", StringComparison.OrdinalIgnoreCase))
            {
                var rows = Store.Rows("SELECT IP_ID, IP FROM DIST_IP WHERE IS_ACTIVE = 1 AND (MODULE_ID = @m OR MODULE_ID = '') "
                    + "ORDER BY MODULE_ID = @m DESC, TOT_OF_USED, IP_ID LIMIT 1", new Dictionary<string, object> { { "@m", req.MODULE_ID ?? "" } });
                if (rows.Count == 0)
                {
                    Answer(context, 200, 0, null, "0", "1", "no distributed IP for module " + req.MODULE_ID);
                    return;
                }
                Store.Exec("UPDATE DIST_IP SET TOT_OF_USED = TOT_OF_USED + 1, LAST_RUN = NOW() WHERE IP_ID = @id",
                    new Dictionary<string, object> { { "@id", rows[0]["IP_ID"] } });
                Answer(context, 200, 1, rows[0], "1", "0", "");
            }
            else if (op.Equals("UpdateDistIP", StringComparison.OrdinalIgnoreCase))
            {
                int n = Store.Exec("UPDATE DIST_IP SET NO_SUCCESS = NO_SUCCESS + @s, NO_FAILED = NO_FAILED + @f, LAST_RUN = NOW() WHERE IP_ID = @id",
                    new Dictionary<string, object> { { "@s", Count(req.NO_SUCCESS) }, { "@f", Count(req.NO_FAILED) }, { "@id", req.IP_ID ?? "" } });
                if (n == 0)
                    Answer(context, 200, 0, null, "0", "1", "no distributed IP " + req.IP_ID);
                else
                    Answer(context, 200, 1, null, "1", "0", "");
            }
            else
                Answer(context, 404, 0, null, "0", "-1", "no operation '" + op + "' (the stand-in has GetDistributedIP, UpdateDistIP)");
        }

        static int Count(string s)
        {
            int n;
            return int.TryParse(s, out n) ? n : 0;
        }

        static void Answer(HttpContext context, int status, int count, Dictionary<string, string> record, string result, string errorId, string errorDesc)
        {
            var sb = new StringBuilder("<ServiceResponse><RECCOUNT>" + count + "</RECCOUNT>");
            if (record != null)
                sb.Append("<RECORDS><RECORD><IP_ID>" + SecurityElement.Escape(record["IP_ID"]) + "</IP_ID><IP>" + SecurityElement.Escape(record["IP"]) + "</IP></RECORD></RECORDS>");
            sb.Append("<RequestResult><Result>" + result + "</Result><ErrorID>" + errorId + "</ErrorID><ErrorDesc>"
                + SecurityElement.Escape(errorDesc) + "</ErrorDesc></RequestResult></ServiceResponse>");
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/xml";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(sb.ToString());
        }
    }
}
