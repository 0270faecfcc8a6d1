/*
 * Sends an email notification through the MailService client, whose URL every constructor sets
 * from CONF.APP_MAIL_PATH. The constructors fill the event, ID, name, subject and optional error
 * fields. SendNotification then wraps the given content in the XMLParam template, picks the
 * recipient list by ErrorType and passes everything to SendMsgParam.
 */
using midaLor.Mailer;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace evmeNia.Classes
{
    public class Notifier
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Event { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// Template for the message parameters; SendNotification replaces its %MAILBODY%
        /// placeholder, so the body is only inserted while the placeholder stays in the template.
        /// </summary>
        public string XMLParam { get; set; }
        /// <summary>
        /// SendNotification compares this with "1" to choose CONF.APP_MAIL_RECEIVER; any other
        /// value, null included, sends to CONF.APP_MAIL_RECEIVER_EX.
        /// </summary>
        public string ErrorType { get; set; }
        public string ErrorCode { get; set; }
        public MailService wsMailService { get; set; }

        public Notifier()
        {
            this.wsMailService = new MailService();
            this.wsMailService.Url = CONF.APP_MAIL_PATH;
            XMLParam = "<PARAMS>%MAILBODY%</PARAMS>";
        }
        public Notifier(string appID, string appName, string subject, string Event)
        {
            this.wsMailService = new MailService();
            this.wsMailService.Url = CONF.APP_MAIL_PATH;
            XMLParam = "<PARAMS>%MAILBODY%</PARAMS>";
            this.ID = appID;
            this.Name = appName;
            this.Subject = subject;
            this.Event = Event;
        }
        public Notifier(string appID, string appName, string subject, string Event, string ErrorType)
        {
            this.wsMailService = new MailService();
            this.wsMailService.Url = CONF.APP_MAIL_PATH;
            XMLParam = "<PARAMS>%MAILBODY%</PARAMS>";
            this.ID = appID;
            this.Name = appName;
            this.Subject = subject;
            this.Event = Event;
            this.ErrorType = ErrorType;
        }
        public Notifier(string appID, string appName, string subject, string Event, string ErrorCode, string ErrorType)
        {
            this.wsMailService = new MailService();
            this.wsMailService.Url = CONF.APP_MAIL_PATH;
            XMLParam = "<PARAMS>%MAILBODY%</PARAMS>";
            this.ID = appID;
            this.Name = appName;
            this.Subject = subject;
            this.Event = Event;
            this.ErrorType = ErrorType;
            this.ErrorCode = ErrorCode;
        }

        public void SendNotification(string content)
        {
            string strParam = XMLParam;
            // Content is inserted as given, so for "Disk full" the parameter becomes
            // "<PARAMS><PARAM>Disk full</PARAM></PARAMS>".
            strParam = strParam.Replace("%MAILBODY%", "<PARAM>" + content + "</PARAM>");
            string recipients = ErrorType == "1" ? CONF.APP_MAIL_RECEIVER : CONF.APP_MAIL_RECEIVER_EX;
            try
            {
                // Any exception from the send is caught and dropped below, so the caller gets no
                // sign that a mail failed.
                wsMailService.SendMsgParam(Event, ID, Name, Subject, CONF.APP_MAIL_SENDER
                    , recipients, CONF.APP_MAIL_CC, CONF.APP_MAIL_BCC, strParam, "1");
            }
            catch (Exception)
            {
            }
        }
    }
}
