// Stand-in for the member REST service (AS[vd-rest] + "/MemberSrv.svc", called by midaLor.NewsReport):
// records every call in STUBS.MEMBER_CALL (operation, body, time) and answers {"Result":"1"}; it sends
// no report. Served through the httpHandlers entry for "MemberSrv.svc" in Web.config:
//   POST <vd-rest>/MemberSrv.svc/fnSendNewsReport
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace Stubs
{
    public class MemberSrv : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            string szBody = new StreamReader(context.Request.InputStream).ReadToEnd();
            Store.Exec("INSERT INTO MEMBER_CALL (OPERATION, BODY) VALUES (@op, @body)",
                new Dictionary<string, object> { { "@op", context.Request.PathInfo.Trim('/') }, { "@body", szBody } });
            context.Response.ContentType = "application/json";
            context.Response.Write("{\"Result\":\"1\"}");
        }
    }
}
