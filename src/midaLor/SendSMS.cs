/*
 * Wraps the encoded message and user in a two-parameter XML block and passes it, with the mobile
 * number, to Common.SendMail_New.
 */
using evmeNia;

namespace midaLor
{
    /// <summary>
    /// Sends an SMS through the mailer's SMS path (Common.SendMail_New).
    /// </summary>
    public class SendSMS
    {
        public void fnSendSMSMobile(string szMobile, string szMessage, string szUser, string szAppID)
        {
            Common objCommon = new Common();
            // A null message or user becomes an empty parameter; the message always comes first,
            // then the user.
            string szParams = "<PARAMS><PARAM>" + objCommon.EncodeFormFieldData(szMessage ?? "") + "</PARAM><PARAM>" + objCommon.EncodeFormFieldData(szUser ?? "") + "</PARAM></PARAMS>";
            objCommon.SendMail_New(szParams, "SMS " + szAppID, "", szMobile);
        }
    }
}
