// Stand-in for the mailer (SOAP service behind midaLor.Mailer.MailService): records every mail
// and SMS it is asked to send in STUBS.MAIL_LOG; nothing is sent.
using System.Collections.Generic;
using System.Web.Services;

namespace Stubs
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class MailService : WebService
    {
        [WebMethod]
        public string SendMsgParam(string EventID, string AppID, string AppName, string Subject, string From, string To, string CC, string BCC, string XMLParam, string Priority)
        {
            return SendMsgParamAndSMS(EventID, AppID, AppName, Subject, From, To, CC, BCC, XMLParam, Priority, "", 0);
        }

        [WebMethod]
        public string SendMsgParamAndSMS(string EventID, string AppID, string AppName, string Subject, string From, string To, string CC, string BCC, string XMLParam, string Priority, string Mobiles, int SendSMS)
        {
            Store.Exec("INSERT INTO MAIL_LOG (EVENT_ID, APP_ID, APP_NAME, SUBJECT, MAIL_FROM, MAIL_TO, MAIL_CC, MAIL_BCC, XML_PARAM, PRIORITY, MOBILES, SEND_SMS) "
                + "VALUES (@e, @a, @n, @s, @f, @t, @c, @b, @x, @p, @m, @sms)", new Dictionary<string, object> {
                    { "@e", EventID }, { "@a", AppID }, { "@n", AppName }, { "@s", Subject }, { "@f", From }, { "@t", To },
                    { "@c", CC }, { "@b", BCC }, { "@x", XMLParam }, { "@p", Priority }, { "@m", Mobiles }, { "@sms", SendSMS } });
            return "1";
        }
    }
}
