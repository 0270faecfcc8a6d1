/*
 * Holds compile-time constants shared by evmeNia: fixed SOAP user and password text, ACL
 * application and table names, a NOLOCK table hint, a passphrase, user-facing messages and a
 * remarks length limit, plus string codes in METHODS. Common's validators and DecryptString use
 * their own literals with the same text rather than these constants, so changing a value here does
 * not reach them.
 */
namespace evmeNia
{
    /// <summary>
    /// Constants is used to declare the constant fields
    /// </summary>
    public class Constants
    {
        public Constants()
        {
        }

        public const string SOAPUserID = "iPadUser";
        public const string SOAPPassword = "SOAP_PASSWORD_PLACEHOLDER";
        public const string ACL_AppName = "FAMILYTREE";
        public const string ACL_TableName = "ACCOUNT";

        public const string SPECIAL_CHARACTERS = "";
        /// <summary>
        /// The leading space lets it be appended straight after a table name, so "ACCOUNT" +
        /// WITHNOLOCK_KEYWORD gives "ACCOUNT with(nolock)".
        /// </summary>
        public const string WITHNOLOCK_KEYWORD = " with(nolock)";
        public const string PassPhrase = "DECRYPTION_PASSPHRASE_PLACEHOLDER"; 

        public const string UNAPPROVEDPROFILE = "Profile is not yet approved";
        public const string PROFILENOTEXISTS = "Profile does not exists";
        public const string NOSOAPHEADERFOUND = "No soap header found in request!";
        public const string INVALIDSOAPUSER = "Soap user id is invalid in request!";
        public const string INVALIDSOAPPASSWRD = "Soap passowrd id is invalid in request!";

        public const int ACTIONHST_REMARKS_MAXLENGTH = 500;
    }
    /// <summary>
    /// The codes are strings and must be compared whole. A prefix or IndexOf test would treat
    /// TW_TWEETS "43" as matching TW_HASHTAGS "431".
    /// </summary>
    public class METHODS
    {
        public const string YT_FEEDS = "9";
        public const string TW_COUNT = "18";
        public const string FB_PROFILEINFO = "20";
        public const string FB_POSTCOMMENTS = "21";
        public const string INST_PHOTOS = "24";
        public const string INST_PROFILEINFO = "25";
        public const string FB_POSTS = "28";
        public const string TW_RETWEETS = "29";
        public const string FB_PHOTOS = "35";
        public const string NW_FEEDS = "40";
        public const string TW_TWEETS = "43";
        public const string TW_HASHTAGS = "431";
        public const string SK_LONLAT = "62";
        public const string INST_MEDIA = "63";
        public const string INST_USR_MEDIA = "64";
        public const string INST_USR_SRCH = "65";
        public const string INST_USR_DTL = "66";

        public const string TW_FLWR = "100";
        public const string TW_FLWG = "101";
        public const string MAILS_DTL = "102";
    }
}
