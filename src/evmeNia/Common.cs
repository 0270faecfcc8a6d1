/*
 * Provides shared helpers for the evmeNia services and pages: markup encoding and input filtering,
 * SOAP header validation with AES decryption of Field2, hashed keys for the ASP.NET cache, SQL
 * text loaded by name from a queries XML file, date and age formatting, audit-trail inserts and
 * mail sending through a mail web service. Settings come from two places: appSettings, and an XML
 * file read by GetXML. GetWebConfigValue treats a tag's KEY node as an appSettings name and falls
 * back to its VALUE node. The date helpers all go through GetMonth, which turns month-number
 * strings into English names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OA.DB;
using System.Text.RegularExpressions;
using System.Configuration;
using System.Web.Configuration;
using System.Xml;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using midaLor;
using midaLor.Mailer;
using System.Web.Services.Protocols;
using System.Net;
using System.Data;
using System.IO;
  
namespace evmeNia
{ 
    /// <summary>
    /// Static members need no instance. CacheData, GetCachedData and the tickle validator use
    /// HttpContext.Current, so they only work inside a request. Instance members read
    /// strQueriesFilePath or configuration lookups.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Read from appSettings each time an instance is built. SaveAuditInfo hands it to
        /// GetQueryFromXML, so if the key is missing, every audit insert fails inside
        /// SaveAuditInfo's catch.
        /// </summary>
        string strQueriesFilePath = ConfigurationManager.AppSettings["evmeNiaQueriesFilePath"];

        public Common()
        {
        }

        /// <summary>
        /// Replaces each run from "&lt;" to the next "&gt;" with one space, so
        /// "&lt;b&gt;Hi&lt;/b&gt;" becomes " Hi ". A lone "&lt;" with no later "&gt;" is left as it
        /// is, and a tag may span line breaks because [^&gt;] also matches newlines.
        /// </summary>
        public string removeHTML(string strInput)
        {
            string strRX = System.Text.RegularExpressions.Regex.Replace(strInput, "<[^>]*>", " ");
            return strRX;
        }

        /// <summary>
        /// Returns 1 for any non-empty user id and 0 for null or "".
        /// </summary>
        public int fnGetCategorySpecialPpl(string szUserId)
        {
            int iCategoryId = 0;

            if (szUserId!="" && szUserId!=null)
                iCategoryId = 1;

            return iCategoryId;
        }

        /// <summary>
        /// Decodes entities in a fixed order and also writes the result back through the ref
        /// argument. "&amp;amp;amp;" is handled first and "&amp;amp;" before the other entities. As
        /// a result, "&amp;amp;lt;" becomes "&amp;lt;" at the next step and then "&lt;", so
        /// double-encoded entities decode fully. Null input throws NullReferenceException.
        /// </summary>
        public string DecodeFormFieldData(ref string strFieldValString)
        {
            // Method to decode data from the Forms
            strFieldValString = strFieldValString.Replace("&amp;amp;", "&");
            strFieldValString = strFieldValString.Replace("&amp;", "&");
            strFieldValString = strFieldValString.Replace("&lt;", "<");
            strFieldValString = strFieldValString.Replace("&gt;", ">");
            strFieldValString = strFieldValString.Replace("&quot;", "\"");
            strFieldValString = strFieldValString.Replace("&apos;", "'");
            strFieldValString = strFieldValString.Replace("&nbsp;", " ");
            return strFieldValString;
        }

        /// <summary>
        /// Calls GetnUpdateCounter on L_SEQ_NO.SEQ_NO for the row whose SEQ_ID equals
        /// szWhereClause. That argument is a key value, with its single quotes doubled before
        /// embedding, and null is treated as "". The result is the lCounter value left by that call
        /// plus iIncrement, returned as text; for example, 41 with an increment of 1 gives "42".
        /// </summary>
        public string fnGetId(DBAccess objDbAccess, string szWhereClause, Int64 lCounter, int iIncrement)
        {
            bool blnUpdated = false;
            try
            {
                blnUpdated = objDbAccess.GetnUpdateCounter("L_SEQ_NO", "SEQ_NO", " SEQ_ID='" + (szWhereClause ?? "").Replace("'", "''") + "'", iIncrement, ref lCounter);
                lCounter = lCounter + iIncrement;
            }
            catch (Exception e)
            {
                throw e;
            }

            return lCounter.ToString();
        }

        /// <summary>
        /// Rewrites the text through a chain of case-sensitive String.Replace calls and also writes
        /// the result back through the ref argument. Listed statement fragments, xp_ markers and
        /// "--" become "_", and typographic quotes and &amp;apos; become two straight quotes. Then
        /// straight quotes are doubled, the text is trimmed, "*" is dropped and the listed .js
        /// casings are removed. Each step sees the output of the steps before it, so reordering the
        /// calls changes the result.
        /// </summary>
        public string filterTextSqlInjection(ref string txtvalue)
        {
            // Method to filter input field text for possible sql injection attacks

            txtvalue = txtvalue.Replace("_sp ", "_");
            txtvalue = txtvalue.Replace("_SP ", "_");
            txtvalue = txtvalue.Replace("_Sp ", "_");
            txtvalue = txtvalue.Replace("_sP ", "_");

            txtvalue = txtvalue.Replace("‘;exec", "_");
            txtvalue = txtvalue.Replace("';exec", "_");
            txtvalue = txtvalue.Replace(";exec", "_");
            txtvalue = txtvalue.Replace("‘;drop ", "_");
            txtvalue = txtvalue.Replace("';drop ", "_");
            txtvalue = txtvalue.Replace(";drop ", "_");
            txtvalue = txtvalue.Replace("‘;union ", "_");
            txtvalue = txtvalue.Replace("';union ", "_");
            txtvalue = txtvalue.Replace(";union ", "_");

            txtvalue = txtvalue.Replace("‘;select ", "_");
            txtvalue = txtvalue.Replace("';select ", "_");
            txtvalue = txtvalue.Replace(";select ", "_");

            txtvalue = txtvalue.Replace("‘;update ", "_");
            txtvalue = txtvalue.Replace("';update ", "_");
            txtvalue = txtvalue.Replace(";UPDATE ", "_");
            txtvalue = txtvalue.Replace("‘;delete ", "_");
            txtvalue = txtvalue.Replace("';delete", "_");
            txtvalue = txtvalue.Replace("‘delete", "_");

            txtvalue = txtvalue.Replace("XP_", "_");
            txtvalue = txtvalue.Replace("xp_", "_");
            txtvalue = txtvalue.Replace("_xp", "_");
            txtvalue = txtvalue.Replace("_XP", "_");
            // Matches are taken left to right without overlap, so "---" becomes "_-".
            txtvalue = txtvalue.Replace("--", "_");

            txtvalue = txtvalue.Replace("’", "''");
            txtvalue = txtvalue.Replace("‘", "''");
            txtvalue = txtvalue.Replace("`", "''");

            txtvalue = txtvalue.Replace("”", "''");
            txtvalue = txtvalue.Replace("“", "''");

            txtvalue = txtvalue.Replace("&apos;", "''");

            // Adding .JS File Check here
            txtvalue = txtvalue.Replace("'", "''").Trim();
            txtvalue = txtvalue.Replace("*", "");
            // Removes the extension wherever it occurs, not only at the end, so "app.js.map"
            // becomes "app.map".
            txtvalue = txtvalue.Replace(".JS", "");
            txtvalue = txtvalue.Replace(".Js", "");
            txtvalue = txtvalue.Replace(".js", "");

            return txtvalue;
        }


        /// <summary>
        /// The values are set explicitly, so reordering or inserting members doesn't change the
        /// numbers produced when they are cast to int.
        /// </summary>
        public enum WSFormIDTypes
        {
            Authenticate = 900,
            GetCategories = 901,
            GetLogs = 902,
            GetMyDocuments = 903,
            GetOfficalDocuments = 904,
            GetAttachments = 905
        }
        
        /// <summary>
        /// Codes run from 900 to 916 without gaps. Most operations follow a start, success, failure
        /// order, but for categories and attachments the failure code comes before the success
        /// code.
        /// </summary>
        public enum WSActionTypes
        {
            Authenticated = 900,
            NotAuthenticated = 901,
            GetLogs = 902,
            GotLogs = 903,
            FailedToGetLogs = 904,
            GetMyDocs = 905,
            GotMyDocs = 906,
            FailedToGetMyDocs = 907,
            GetOfficialDocs = 908,
            GotOfficialDocs = 909,
            FailedToGetOfficialDocs = 910,
            GetCategories = 911,
            FailedToGetCategories = 912,
            GotCategories = 913,
            GetAttachments = 914,
            FailedToGetAttachments = 915,
            GotAttachments = 916
        }

        /// <summary>
        /// Fills a fixed XML template. ErrorID is "0" when strError is null or empty and "-1"
        /// otherwise, and strSuccess goes into Result either way. Only strError is escaped with
        /// SecurityElement.Escape, so strSuccess must already be valid element content. With ("OK",
        /// null), the escape yields null and Replace drops the placeholder, giving
        /// &lt;RequestResult&gt;&lt;Result&gt;OK&lt;/Result&gt;&lt;ErrorID&gt;0&lt;/ErrorID&gt;&lt;ErrorDesc&gt;&lt;/ErrorDesc&gt;&lt;/RequestResult&gt;.
        /// </summary>
        public static string GetResponseResult(string strSuccess, string strError)
        {
            string ResponseMessageString = @"<RequestResult><Result>%Result%</Result><ErrorID>%ErrorID%</ErrorID><ErrorDesc>%ErrorDesc%</ErrorDesc></RequestResult>";
            if (strError == null || strError == "")
            {
                ResponseMessageString = ResponseMessageString.Replace("%ErrorID%", "0");
                ResponseMessageString = ResponseMessageString.Replace("%Result%", strSuccess);
            }
            else
            {
                ResponseMessageString = ResponseMessageString.Replace("%ErrorID%", "-1");
                ResponseMessageString = ResponseMessageString.Replace("%Result%", strSuccess);
            }
            ResponseMessageString = ResponseMessageString.Replace("%ErrorDesc%", System.Security.SecurityElement.Escape(strError));
            return ResponseMessageString;
        }

        /// <summary>
        /// Every field starts as "". The validators below read Field1 to Field3 and may overwrite
        /// Field1 and Field2 in place.
        /// </summary>
        public class SoapCredentials : SoapHeader
        {
            public string UserID = "";
            public string Password = "";
            public string Field1 = "";
            public string Field2 = "";
            public string Field3 = "";
            public string AppID = "";
        }

        /// <summary>
        /// Only the member name matters. GetCacheKey hashes Type.ToString(), so renaming a member
        /// changes every key built with it.
        /// </summary>
        public enum CacheTypes
        {
            Table,
            ModePDV,
            CabinetID,
            Attachment,
            MID,
            AccountID,
            UserName
        }

        /// <summary>
        /// Joins the SHA1 hex digests of Field3, Field2, Field1 and the cache type name with "_",
        /// in that order. Each digest is 40 hex characters, so every key is 163 characters long and
        /// holds no raw header text.
        /// </summary>
        public static string GetCacheKey(SoapCredentials SoapObj, CacheTypes Type)
        {
            string szKey = SoapObj.Field3;
            string szSearchTerm = SoapObj.Field2;
            string szCategoryID = SoapObj.Field1;
            string szType = Type.ToString();

            string szUserKey = "";
            szKey = FormsAuthentication.HashPasswordForStoringInConfigFile(szKey, "SHA1");
            szSearchTerm = FormsAuthentication.HashPasswordForStoringInConfigFile(szSearchTerm, "SHA1");
            szCategoryID = FormsAuthentication.HashPasswordForStoringInConfigFile(szCategoryID, "SHA1");
            szType = FormsAuthentication.HashPasswordForStoringInConfigFile(szType, "SHA1");

            szUserKey = szKey + "_" + szSearchTerm + "_" + szCategoryID + "_" + szType;

            return szUserKey;
        }

        /// <summary>
        /// Cache.Insert replaces any existing entry under the same key. No expiry or dependency is
        /// given here.
        /// </summary>
        public static void CacheData(string Key, string Data)
        {
            HttpContext.Current.Cache.Insert(Key, Data);
        }

        /// <summary>
        /// Returns "" when nothing is cached, so callers can't tell a missing entry from a cached
        /// empty string.
        /// </summary>
        public static string GetCachedData(string Key)
        {
            string szResult = "";
            if (HttpContext.Current.Cache[Key] != null)
                szResult = (string)HttpContext.Current.Cache[Key];

            return szResult;
        }

        /// <summary>
        /// Throws on the first failed check instead of returning false, so a normal return always
        /// yields true. Field2 is decrypted in place before any check. A missing or non-Base64
        /// Field2 therefore throws from DecryptString first, and validating the same header object
        /// twice would try to decrypt text that is already plain. UserID and Password must equal
        /// fixed literals, and Field1 to Field3 must be non-empty after decryption.
        /// </summary>
        public static bool ValidateSoapHeader(ref SoapCredentials SoapObj)
        {
            bool bResult = true;
            if (SoapObj == null)
                throw new Exception("No soap header found in request!");
            SoapObj.Field2 = DecryptString(SoapObj.Field2);

            if (SoapObj.UserID != "iPadUser")
                throw new Exception("Soap passowrd id is invalid in request!");

            if (SoapObj.Password != "SOAP_PASSWORD_PLACEHOLDER")
                throw new Exception("Soap passowrd id is invalid in request!");

            if (SoapObj.Field1 == "")
                throw new Exception("Field1 is empty in request!");

            if (SoapObj.Field2 == "")
                throw new Exception("Field2 is empty in request!");

            if (SoapObj.Field3 == "")
                throw new Exception("Field3 is empty in request!");

            return bResult;
        }



        /// <summary>
        /// Performs the same steps in the same order as ValidateSoapHeader, including the in-place
        /// decryption of Field2. The two are separate copies, so editing one leaves the other
        /// unchanged.
        /// </summary>
        public static bool ValidateCheckinSoapHeader(ref SoapCredentials SoapObj)
        {
            bool bResult = true;
            if (SoapObj == null)
                throw new Exception("No soap header found in request!");
            SoapObj.Field2 = DecryptString(SoapObj.Field2);

            if (SoapObj.UserID != "iPadUser")
                throw new Exception("Soap passowrd id is invalid in request!");

            if (SoapObj.Password != "SOAP_PASSWORD_PLACEHOLDER")
                throw new Exception("Soap passowrd id is invalid in request!");

            if (SoapObj.Field1 == "")
                throw new Exception("Field1 is empty in request!");

            if (SoapObj.Field2 == "")
                throw new Exception("Field2 is empty in request!");

            if (SoapObj.Field3 == "")
                throw new Exception("Field3 is empty in request!");

            return bResult;
        }

        /// <summary>
        /// Only Field3 must equal a fixed literal; Field2 is neither decrypted nor tested. A user
        /// id of "(null)" becomes "Anonymous", then the id is copied into Field1 and cached under
        /// the UserName key. GetCacheKey hashes Field1, so the copy has to happen before the key is
        /// built.
        /// </summary>
        public static bool ValidateSoapTickleHeader(ref SoapCredentials SoapObj)
        {
            bool bResult = true;
            if (SoapObj == null)
                throw new Exception("No soap header found in request!");

            if (SoapObj.Field3 != "SOAP_PASSWORD_PLACEHOLDER")
                throw new Exception("Field3 is empty in request!");

            if (SoapObj.UserID == "(null)")
                SoapObj.UserID = "Anonymous";
            SoapObj.Field1 = SoapObj.UserID;
            CacheData(GetCacheKey(SoapObj, CacheTypes.UserName), SoapObj.UserID);

            return bResult;
        }

        /// <summary>
        /// Decodes the Base64 input, then decrypts it with a provider whose key GetKey derives from
        /// the bytes of a fixed passphrase in the system default encoding. StreamReader reads the
        /// plaintext as UTF-8 unless a byte order mark says otherwise. Invalid Base64 throws
        /// FormatException, and bad padding after decryption throws CryptographicException; both
        /// propagate to the validators' callers.
        /// </summary>
        public static string DecryptString(string base64StringToDecrypt)
        {
            using (var provider = GetProvider(Encoding.Default.GetBytes("DECRYPTION_PASSPHRASE_PLACEHOLDER")))
            {
                var encryptedBytes = Convert.FromBase64String(base64StringToDecrypt);

                var transform = provider.CreateDecryptor();

                var ms = new System.IO.MemoryStream(encryptedBytes, 0, encryptedBytes.Length);

                var cs = new CryptoStream(ms, transform, CryptoStreamMode.Read);

                var decryptedBytes = new StreamReader(cs).ReadToEnd();

                return decryptedBytes;
            }
        }
        /// <summary>
        /// Sets up AES with 128-bit blocks in CBC mode and PKCS7 padding. The generated IV is then
        /// replaced by 16 zero bytes, so ciphertext must have been made with that same IV for its
        /// first block to decrypt correctly. Later CBC blocks don't depend on the IV.
        /// </summary>
        internal static AesCryptoServiceProvider GetProvider(byte[] key)
        {
            var result = new AesCryptoServiceProvider();
            result.BlockSize = 128;   // 16 bytes = 128 bits
            result.KeySize = 128;
            result.Mode = CipherMode.CBC;
            result.Padding = PaddingMode.PKCS7;

            result.GenerateIV();
            result.IV = new byte[16];

            var RealKey = GetKey(key, result);    // generate the real key to be used for decryption
            result.Key = RealKey;

            return result;
        }

        /// <summary>
        /// Builds a key of the algorithm's smallest legal size by cycling through suggestedKey. For
        /// AES that minimum is 128 bits, so the loop runs 16 times and key byte n is suggestedKey[n
        /// % length]. A 5-byte suggestion gives bytes 0–4, 0–4, 0–4, 0, while a longer one is cut
        /// to its first 16 bytes. An empty suggestion throws DivideByZeroException at the modulo.
        /// </summary>
        internal static byte[] GetKey(byte[] suggestedKey, SymmetricAlgorithm p)
        {
            var kp = suggestedKey;

            var keyList = new List<byte>();

            for (int i = 0; i < p.LegalKeySizes[0].MinSize; i += 8)
            {

                keyList.Add((kp[(i / 8) % kp.Length]));

            }

            var key = keyList.ToArray();

            return key;
        }


        // To store the queries in an XML file
        public static string GetQueryFromXML(string strFilePath, string strQueryName)
        {
            // Reloads the file on every call and returns the text of QUERIES/<strQueryName>. A
            // missing node or empty text throws, and the catch rethrows, so callers see the
            // failure.
            string strQuery = "";
            XmlDocument objDOM = new XmlDocument();
            // With the resolver cleared, DTDs and external entities in the file are not fetched.
            objDOM.XmlResolver = null;

            try
            {
                objDOM.Load(strFilePath);
                XmlNode objQueryNode = objDOM.SelectSingleNode("QUERIES/" + strQueryName);                		
                if (objQueryNode == null || objQueryNode.InnerText=="")
                    throw new Exception(strQueryName + " Not found in Queries file");
                strQuery = objQueryNode.InnerText;
                // Newlines are removed without inserting a space, so "SELECT a\n\tFROM t" becomes
                // "SELECT aFROM t". Query lines must therefore end with whitespace before each
                // break. Carriage returns are left in place.
                strQuery = strQuery.Replace("\n", "");
                strQuery = strQuery.Replace("\t", "");
                strQuery = strQuery.Replace("\t", "");

            }
            catch (Exception Etmp) { throw Etmp; }

            return strQuery;
        }

        /// <summary>
        /// szMonth is first looked up with the SELECT_MONTH query, with %1% and %LANG% substituted
        /// and single quotes doubled. If a row comes back, its first column replaces szMonth, and
        /// all later checks against "0" and "9999" test that value. A year is appended only when
        /// szFrom is "1".
        /// </summary>
        public void GetMonthFormatEvents(string szMonth, string szDay, string szYear, string szFrom,
            string szTypeID, string szTypeName, string szLang, string szDirection, out string szDateFormat, bool bIsAdmin, string szMEMBER_TYPE, string szEvents)
        {
            string szDateTemp = "";
            string szTempSql = "";
            StringBuilder sSql = null;
            // A config list of event types for which the year is shown only to admins and to
            // members with a qualifying member type.
            string szDATE_NOT_INCLUDE = GetWebConfigValue("DATE_NOT_INCLUDE", "0");

            string szXMLPath = System.Configuration.ConfigurationManager.AppSettings["evmeNiaQueriesFilePath"];
            szTempSql = GetQueryFromXML(szXMLPath, "SELECT_MONTH");
            szTempSql = szTempSql.Replace("%1%", (szMonth ?? "").Replace("'", "''"));
            szTempSql = szTempSql.Replace("%LANG%", (szLang ?? "").Replace("'", "''"));

            string szDbConn = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            // int.Parse throws if DATABASEENGINE or LISTING_CACHE is missing or not numeric.
            // LISTING_CACHE is passed to DBReader as its timeout argument.
            int iDbEngine = int.Parse(GetWebConfigValue("DATABASEENGINE", "0"));
            double dblTimeOut = int.Parse(System.Configuration.ConfigurationManager.AppSettings["LISTING_CACHE"]);
            DBReader dbRecords = new DBReader(iDbEngine, szDbConn, false, szTempSql, dblTimeOut, null);

            // Only the first row is read. With no rows, szMonth keeps the caller's value.
            if (dbRecords.Read())
            {
                szMonth = dbRecords.GetString(0);
            }
            dbRecords.Close();
            dbRecords.Dispose();

            // Month and day give "month day", and a month with day "0" gives just the month. A day
            // without a month, or neither part, leaves "".
            if (szMonth != "0" && szDay != "0" && szMonth != "9999")
            {
                szDateTemp = szMonth + " " + szDay;
            }
            else if ((szMonth == "0" || szMonth == "9999") && szDay != "0")
                szDateTemp = "";
            else if (szMonth != "0" && szMonth != "9999" && szDay == "0")
                szDateTemp = szMonth;

            if (szFrom == "1")
            {
                // IndexOf is a substring test. With a setting of "12,3", an szEvents of "2" also
                // matches, and an empty szEvents always matches because IndexOf("") returns 0.
                if (szDATE_NOT_INCLUDE.IndexOf(szEvents) > -1)
                {
                    // Admins always qualify. Others need a member type that is not null, "" or
                    // "9999".
                    if (bIsAdmin || (szMEMBER_TYPE != "9999" && szMEMBER_TYPE != null && szMEMBER_TYPE != ""))
                    {
                        if (szYear != "" && szYear != null && szYear != "0")
                        {
                            if (szMonth != "0" && szMonth != "" && szMonth != "9999")
                                szDateTemp = szDateTemp + ", " + szYear;
                            else
                                szDateTemp = szYear;
                        }
                    }
                }
                else
                {
                    if (szYear != "" && szYear != null && szYear != "0")
                    {
                        if (szMonth != "0" && szMonth != "" && szMonth != "9999")
                            szDateTemp = szDateTemp + ", " + szYear;
                        else
                            szDateTemp = szYear;
                    }
                }
            }

            szDateFormat = szDateTemp;

        }

        /// <summary>
        /// Uses the same regex as the other overload. The ref argument is only read, never
        /// reassigned.
        /// </summary>
        public string removeHTML(ref string strInput)
        {
            string strRX = System.Text.RegularExpressions.Regex.Replace(strInput, "<[^>]*>", " ");
            return strRX;
        }

        /// <summary>
        /// Encodes &amp; first so the entities added by the later steps aren't encoded again;
        /// "a&lt;b &amp; c" becomes "a&amp;lt;b &amp;amp; c". Null input throws
        /// NullReferenceException.
        /// </summary>
        public string EncodeFormFieldData(string strFieldValString)
        {
            strFieldValString = strFieldValString.Replace("&", "&amp;");
            strFieldValString = strFieldValString.Replace("<", "&lt;");
            strFieldValString = strFieldValString.Replace(">", "&gt;");
            strFieldValString = strFieldValString.Replace("\"", "&quot;");
            strFieldValString = strFieldValString.Replace("'", "&apos;");
            strFieldValString = strFieldValString.Replace("\"", "\\\"");
            return strFieldValString;
        }

        public static string ValidateXML(string szInput)
        {
            string szXMLValidate = "";

            if (szXMLValidate != null && szXMLValidate != "")
            {
                string[] szXMLValidateArray = szXMLValidate.Split(',');

                for (int i = 0; i < szXMLValidateArray.Length; i++)
                {
                    szInput = szInput.Replace(szXMLValidateArray[i].ToString(), " ");
                }
            }
            return szInput;
        }

        /// <summary>
        /// Resolves a setting in two steps through GetXML. The text of
        /// /WEBCONFIG/APPSETTINGS/&lt;szTag&gt;/KEY names an appSettings entry, and if that entry
        /// is missing or empty, the text of the sibling VALUE node is returned instead. A missing
        /// KEY node gives "", which matches no appSettings entry, so the lookup falls back to
        /// VALUE; if VALUE is missing too, the result is "". Each GetXML call reloads the file.
        /// </summary>
        public string GetWebConfigValue(string szTag, string szFrom)
        {
            string szReturn = "";
            
            szReturn = "/WEBCONFIG/APPSETTINGS/" + szTag + "/";
            
            szReturn = GetXML(szReturn + "KEY").ToString();
            
            szReturn = ConfigurationManager.AppSettings[szReturn];

            if (szReturn == "" || szReturn == null)
            {
                szReturn = "/WEBCONFIG/APPSETTINGS/" + szTag + "/";
                szReturn = GetXML(szReturn + "VALUE").ToString();
            }
            else
                szReturn = szReturn.ToString();

            return szReturn;

        }

        /// <summary>
        /// Performs the same KEY-then-VALUE lookup as GetWebConfigValue, taking only the tag.
        /// </summary>
        public string GetXpath(string szTag)
        {
            string szReturn = "";

            szReturn = "/WEBCONFIG/APPSETTINGS/" + szTag + "/";

            szReturn = GetXML(szReturn + "KEY").ToString();

            szReturn = ConfigurationManager.AppSettings[szReturn];

            if (szReturn == "" || szReturn == null)
            {
                szReturn = "/WEBCONFIG/APPSETTINGS/" + szTag + "/";
                szReturn = GetXML(szReturn + "VALUE").ToString();
            }
            else
                szReturn = szReturn.ToString();

            return szReturn;

        }


        /// <summary>
        /// PhysicalPath is joined directly to "XML\\CWebConfig.xml", so it must end with a path
        /// separator. InnerXml returns child markup as raw XML with entities still escaped, so a
        /// stored "a &amp;amp; b" comes back unchanged. A missing node gives "".
        /// </summary>
        public string GetXML(string szXPath)
        {
            string szInputDir = ConfigurationManager.AppSettings["PhysicalPath"];
            string sPath = szInputDir + "XML\\CWebConfig.xml";

            string sRes = "";

            System.Xml.XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(sPath);

            XmlNode xNode = doc.SelectSingleNode(szXPath);

            if (xNode !=null)
                sRes = xNode.InnerXml.ToString();

            return sRes;
        }

        /// <summary>
        /// Maps "1" to "12", and "01" to "09" with a leading zero, to English month names. Anything
        /// else, such as "0", "13", " 3" or null, matches no case and yields "".
        /// </summary>
        public string GetMonth(string szMonth)
        {
            string szReturn = "";
            switch (szMonth)
            {
                case "1":
                    szReturn = "January";
                    break;
                case "2":
                    szReturn = "February";
                    break;
                case "3":
                    szReturn = "March";
                    break;
                case "4":
                    szReturn = "April";
                    break;
                case "5":
                    szReturn = "May";
                    break;
                case "6":
                    szReturn = "June";
                    break;
                case "7":
                    szReturn = "July";
                    break;
                case "8":
                    szReturn = "August";
                    break;
                case "9":
                    szReturn = "September";
                    break;
                case "01":
                    szReturn = "January";
                    break;
                case "02":
                    szReturn = "February";
                    break;
                case "03":
                    szReturn = "March";
                    break;
                case "04":
                    szReturn = "April";
                    break;
                case "05":
                    szReturn = "May";
                    break;
                case "06":
                    szReturn = "June";
                    break;
                case "07":
                    szReturn = "July";
                    break;
                case "08":
                    szReturn = "August";
                    break;
                case "09":
                    szReturn = "September";
                    break;
                case "10":
                    szReturn = "October";
                    break;
                case "11":
                    szReturn = "November";
                    break;
                case "12":
                    szReturn = "December";
                    break;
            }
            return szReturn;
        }

        /// <summary>
        /// Each part that is set and not "0" goes through int.Parse, so non-numeric input throws
        /// FormatException. When both day and month are set, the text comes from GetMonthFormat;
        /// otherwise the parsed year is returned. For example, ("12","5","1950", true) gives "May
        /// 12, 1950", false gives "May 12", and ("","5","1950") gives "1950".
        /// </summary>
        public string fnGetBirthDeathDate(string szBIRTH_DAY, string szBIRTH_MONTH, string szBIRTH_YEAR, bool bCanSeeYear, string gszLang)
        {
            string szDateFormat = "";
            int iRetDD = 1;
            int iRetMM = 1;
            int iRetYY = 1;

            if (szBIRTH_DAY != "" && szBIRTH_DAY != null && szBIRTH_DAY != "0")
            {
                iRetDD = int.Parse(szBIRTH_DAY);
            }
            if (szBIRTH_MONTH != "" && szBIRTH_MONTH != null && szBIRTH_MONTH != "0")
            {
                iRetMM = int.Parse(szBIRTH_MONTH);
            }
            if (szBIRTH_YEAR != "" && szBIRTH_YEAR != null && szBIRTH_YEAR != "0")
            {
                iRetYY = int.Parse(szBIRTH_YEAR);
            }
            if (szBIRTH_DAY != "" && szBIRTH_MONTH != "" && szBIRTH_DAY != "0" && szBIRTH_MONTH != "0")
            {
                GetMonthFormat(szBIRTH_MONTH, szBIRTH_DAY, szBIRTH_YEAR, gszLang, out szDateFormat, bCanSeeYear);
            }
            else
            {
                szDateFormat = iRetYY.ToString();
            }
            return szDateFormat;

        }

        /// <summary>
        /// Month and day give "May 12", a month alone gives "May", and a day without a month, or
        /// neither part, gives "". With bCanSeeYear and a non-zero year, ", year" is appended when
        /// a month is set; otherwise the result is the year alone. For example, month "0", day "7"
        /// and year "1950" give "1950".
        /// </summary>
        public void GetMonthFormat(string szMonth, string szDay, string szYear, string szLang, out string szDateFormat, bool bCanSeeYear)
        {
            string szDateTemp = "";
            if (szMonth != "0" && szDay != "0" && szMonth != "9999")
            {
                szDateTemp = GetMonth(szMonth) + " " + szDay;
            }
            else if ((szMonth == "0" || szMonth == "9999") && szDay != "0")
                szDateTemp = "";
            else if (szMonth != "0" && szMonth != "9999" && szDay == "0")
                szDateTemp = GetMonth(szMonth);

            if (bCanSeeYear)
            {
                if (szYear != "" && szYear != null && szYear != "0")
                {
                    if (szMonth != "0" && szMonth != "" && szMonth != "9999")
                        szDateTemp = szDateTemp + ", " + szYear;
                    else
                        szDateTemp = szYear;
                }
            }

            szDateFormat = szDateTemp;

        }

        /// <summary>
        /// Reads the first two '/'-separated parts as month and day, so "3/14/2020" gives "March
        /// 14". Fewer than two parts, or null input, throws inside the try, is traced, and returns
        /// "".
        /// </summary>
        public string GetDate(string szDate)
        {
            string szMonth = "";
            try
            {
                string[] arrDateTokens = null;
                arrDateTokens = szDate.Split('/');
                szMonth = GetMonth(arrDateTokens[0].ToString()) + " " + arrDateTokens[1].ToString();
            }
            catch
            {
                HttpContext.Current.Trace.Write("date=", szDate);
            }
            return szMonth;
        }

        /// <summary>
        /// Splits on '-' when one appears after the first character and reads year-a-b; otherwise
        /// it splits on '/' and reads b/a/year. In both cases the part stored in szDay is printed
        /// as the month name and the part in szMonth as the day number. So "2020-03-14" and
        /// "14/03/2020" both give "March 14, 2020".
        /// </summary>
        public string GetFullDate(string szDate)
        {
            string szCompleteDate = "";
            string szDay = "";
            string szMonth = "";
            string szYear = "";
            bool bMatrixDate = false;
            try
            {
                string[] arrDateTokens = null;

                if (szDate.IndexOf("-") > 0)
                {
                    arrDateTokens = szDate.Split('-');
                    bMatrixDate = true;
                }
                else
                    arrDateTokens = szDate.Split('/');

                if (arrDateTokens.Length > 2)
                {
                    if (bMatrixDate)
                    {
                        szDay = arrDateTokens[1].ToString();
                        szMonth = arrDateTokens[2].ToString();
                        szYear = arrDateTokens[0].ToString();
                    }
                    else
                    {
                        szDay = arrDateTokens[1].ToString();
                        szMonth = arrDateTokens[0].ToString();
                        szYear = arrDateTokens[2].ToString();
                    }

                    HttpContext.Current.Trace.Write("date=", szDay + ", " + szMonth + "," + szYear);

                    if (szDay == "0")
                        szDay = "";
                    if (szMonth == "0")
                        szMonth = "";
                    if (szYear == "0")
                        szYear = "";

                    // Cuts trailing time text, so "14/03/2020 10:00" still yields year 2020.
                    if (szYear.Length > 4)
                        szYear = szYear.Substring(0, 4);
                }
                else if (arrDateTokens.Length > 1)
                {
                    // Two parts are read as month/day with no year, so "03/14" gives "March 14".
                    szDay = arrDateTokens[0].ToString();
                    szMonth = arrDateTokens[1].ToString();
                }
                if (szYear != "")
                {
                    // Day and month both equal to 1 mean the year only, so "1950-01-01" gives
                    // "1950".
                    if ((szDay == "1" || szDay == "01") && (szMonth == "1" || szMonth == "01"))
                        szCompleteDate = szYear;
                    else if (szDay != "" && szMonth != "")
                        szCompleteDate = GetMonth(szDay) + " " + szMonth + ", " + szYear;
                    else if (szMonth != "")
                        szCompleteDate = GetMonth(szDay) + ", " + szYear;
                    else
                        szCompleteDate = szYear;
                }
                else
                    szCompleteDate = GetMonth(szDay) + " " + szMonth;
            }
            catch
            {
                HttpContext.Current.Trace.Write("date=", szDay + ", " + szMonth + "," + szYear);
            }
            return szCompleteDate;
        }

        /// <summary>
        /// DateTime.Parse uses the current culture and runs outside any try, so unparsable or null
        /// input throws to the caller; empty input returns 0 with szAge "0". Otherwise
        /// DateDeltaHelper compares the date with today, and the method returns its TotalDays.
        /// szAge is set by the first matching pattern below and stays "0" when none matches; for
        /// example, 2 years, 0 months and 5 days give "2 years 5 days ".
        /// </summary>
        public int getAge(string szDateFrom, out string szAge)
        {
            int nTotalDays = 0;
            int iFromDD = 0, iFromMM = 0, iFromYY = 0;
            int iToDD = 0, iToMM = 0, iToYY = 0;
            int iYears = 0, iDays = 0, iMonths = 0;
            szAge = "0";

            System.DateTime DateToday = System.DateTime.Today;
            iToMM = DateToday.Month;
            iToYY = DateToday.Year;
            iToDD = DateToday.Day;

            HttpContext.Current.Trace.Write("date1=", iToMM + ", " + iToYY + "," + iToDD);

            if (szDateFrom != "") // to date
            {
                DateTime dtFrom = DateTime.Parse(szDateFrom);
                iFromDD = dtFrom.Day;
                iFromMM = dtFrom.Month;
                iFromYY = dtFrom.Year;

                if (iFromDD != 0 && iFromMM != 0 && iFromYY != 0)
                {
                    DateDeltaHelper ddh = null;

                    try
                    {
                        ddh = new DateDeltaHelper(new DateTime(iFromYY, iFromMM, iFromDD), new DateTime(iToYY, iToMM, iToDD));

                        nTotalDays = ddh.TotalDays;
                        iYears = ddh.Years;
                        iDays = ddh.Days;
                        iMonths = ddh.Months;

                        // full age
                        if (iYears != 0 && iMonths != 0 && iDays != 0)
                            szAge = iYears.ToString() + " years " + iMonths.ToString() + " months " + iDays.ToString() + " days";
                        // ages in months and years
                        else if (iYears != 0 && iMonths != 0)
                            szAge = iYears.ToString() + " years " + iMonths.ToString() + " months ";
                        // ages in days and years
                        else if (iYears != 0 && iDays != 0)
                            szAge = iYears.ToString() + " years " + iDays.ToString() + " days ";
                        // age in years
                        else if (iYears != 0)
                            szAge = iYears.ToString() + " years ";
                        // age in days and month
                        else if (iMonths != 0 && iDays != 0)
                            szAge = iMonths.ToString() + " months " + iDays.ToString() + " days";
                        // age in days only
                        else if (iDays != 0)
                            szAge = iDays.ToString() + " days";
                    }
                    catch (Exception Ex)
                    {
                        HttpContext.Current.Trace.Write("Value=", Ex.ToString());
                    }
                }
            }
            return nTotalDays;
        }


        /// <summary>
        /// Builds "Month Day, Year" from the parts that are set. ("1990","7","4") gives "July 4,
        /// 1990", ("1990","7","") gives "July 1990", and a month of "0", "" or null returns the
        /// year unchanged.
        /// </summary>
        public string fullDate(string DEATH_YEAR, string DEATH_MONTH, string DEATH_DAY)
        {
            string szDeathDate = DEATH_YEAR;
            if (DEATH_MONTH != "" && DEATH_MONTH != null && DEATH_MONTH != "0")
            {
                if (DEATH_DAY != "" && DEATH_DAY != null && DEATH_DAY != "0")
                    szDeathDate = DEATH_DAY + ", " + szDeathDate;
                szDeathDate = GetMonth(DEATH_MONTH) + " " + szDeathDate;
            }
            return szDeathDate;
        }
        public string SpecialEncodeFormFieldData(string strFieldValString)
        {

            // Each & becomes &amp;, so "R&D" returns as "R&amp;D". No other character of the
            // returned string is changed.
            strFieldValString = strFieldValString.Replace("&", "&amp;");


            string input = strFieldValString;
            byte[] asciiBytes = System.Text.ASCIIEncoding.UTF32.GetBytes(input);
            StringBuilder sbCodedString = new StringBuilder();
            for (int i = 0; i < asciiBytes.Length; i += 4)
            {
                uint iChar = BitConverter.ToUInt32(asciiBytes, i);

                if (iChar <= 127)
                    sbCodedString.Append(Convert.ToChar(iChar));
                else
                    sbCodedString.AppendFormat("\\u{0:x4}", iChar);
            }

            string output = sbCodedString.ToString();

            return strFieldValString;
        }

        /// <summary>
        /// Sends a templated mail through the MailService web service at MailWSPath, using the
        /// process's default network credentials. Settings are read with .ToString(), so a missing
        /// key throws NullReferenceException before anything is sent. A null or blank BCC is
        /// replaced by the MAIL_BCC_ADDRESS setting.
        /// </summary>
        public void SendMail(string szMailEventID, string szXMLParam, string szMailSubject, string szMailFrom, string szFromName, string szEmailTo, string szEmailCC, string szEmailBCC)
        {
            string szMailServer = ConfigurationManager.AppSettings["MailerServerName"].ToString();
            string szMailerAppName = ConfigurationManager.AppSettings["MailerAppNameFT"].ToString();
            string szMailerAppID = ConfigurationManager.AppSettings["MailerAppIDFT"].ToString();

            string szMailWSPath = ConfigurationManager.AppSettings["MailWSPath"].ToString();

            MailService objMailHndlr = new MailService();
            objMailHndlr.Credentials = System.Net.CredentialCache.DefaultCredentials;
            objMailHndlr.Url = szMailWSPath;

            if (szEmailBCC == null || szEmailBCC.Trim().Length == 0)
                szEmailBCC = GetWebConfigValue("MAIL_BCC_ADDRESS", "0");

            objMailHndlr.SendMsgParam(szMailEventID, szMailerAppID, szMailerAppName, szMailSubject, szMailFrom, szEmailTo, szEmailCC, szEmailBCC, szXMLParam, "1");
        }

        /// <summary>
        /// Event id, sender, subject and BCC come from GetWebConfigValue, and those lookups run
        /// before the try, so they can still throw. The member's full name is entity-encoded as the
        /// only PARAM, so "A &amp; B" becomes &lt;PARAMS&gt;&lt;PARAM&gt;A &amp;amp;
        /// B&lt;/PARAMS&gt;&lt;/PARAMS&gt;. Send errors become a trace warning and never reach the
        /// caller.
        /// </summary>
        public void SendNotification(string szMailTo, string szUsername, string szLink, string szMemberFullName, string szMemberID)
        {
            bool blnIsValid = true;
            OA.NOTIFICATION.Notification objNotify = new OA.NOTIFICATION.Notification();
            string szParams = "";

            string szMAIL_EVENT_ID = GetWebConfigValue("EVENT_ID", "0");
            string szMAIL_FROM = GetWebConfigValue("MAIL_FROM_KATAGOGI", "0");
            string szMAIL_SUBJECT = GetWebConfigValue("MAIL_SUBJECT_NEW_ACCOUNT", "0");
            string szMAIL_BCC = GetWebConfigValue("MAIL_TO_BCC_KATAGOGI", "0");
            if (blnIsValid)
            {
                string USRLINK = "";
                USRLINK = USRLINK.Replace("&", "&amp;");
                USRLINK = USRLINK.Replace("<", "");
                USRLINK = USRLINK.Replace(">", "");

                string MEMBERFULLNAME = "";
                MEMBERFULLNAME = szMemberFullName;
                MEMBERFULLNAME = EncodeFormFieldData(MEMBERFULLNAME != null ? MEMBERFULLNAME : "");

                szParams = "<PARAMS><PARAM>" + MEMBERFULLNAME + "</PARAM></PARAMS>";


                try
                {
                    HttpContext.Current.Trace.Write("MAIL", szMAIL_EVENT_ID + szParams + szMAIL_SUBJECT + szMAIL_FROM + szMailTo);
                    SendMail(szMAIL_EVENT_ID, szParams, szMAIL_SUBJECT, szMAIL_FROM, "", szMailTo, "", szMAIL_BCC);
                }
                catch (Exception ex1)
                {
                    HttpContext.Current.Trace.Warn("Error Sending EMail", ex1.ToString());
                }
            }//end of if(blnValid)
        }

        // Writes one audit-trail row: who (user or module), the session field, form/step id, action id, text.
        public void SaveAuditInfo(string szUserID, string szSessionInfo, int nFormID, int nActionID, string szActionDesc, string szExtraInfo)
        {
            // Null strings are stored as "". A new DBAccess built from FTUsersDBEngine and
            // FTUsersConnectionString runs INSERT_AUDIT_TRAIL with named parameters. Any failure,
            // including configuration or query-file errors, is swallowed and traced only when an
            // HttpContext exists, so callers can't tell whether the row was written.
            try
            {
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                dicParams.Add("@USER_ID", szUserID ?? "");
                dicParams.Add("@SESSION_INFO", szSessionInfo ?? "");
                dicParams.Add("@FORM_ID", nFormID);
                dicParams.Add("@ACTION_ID", nActionID);
                dicParams.Add("@ACTION_DESC", szActionDesc ?? "");
                dicParams.Add("@EXTRA_INFO", szExtraInfo ?? "");
                DBAccess objDBAccess = new DBAccess(int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]), ConfigurationManager.AppSettings["FTUsersConnectionString"]);
                objDBAccess.ExecCommand(GetQueryFromXML(strQueriesFilePath, "INSERT_AUDIT_TRAIL"), dicParams);
                objDBAccess.Dispose();
            }
            catch (Exception ex)
            {
                if (HttpContext.Current != null)
                    HttpContext.Current.Trace.Warn("SaveAuditInfo", ex.Message);
            }
        }

        /// <summary>
        /// Sends the body, plus optional SMS numbers, through SendMsgParamAndSMS with empty CC and
        /// BCC. A non-empty SMTPServer setting acts only as an on/off switch. Every exception,
        /// including missing settings, is swallowed without any trace, so failures are silent.
        /// </summary>
        public void SendMail_New(string strBody, string strSubject, string strToMail, string strMobiles)
        {
            try
            {
                string szSMTPServer = ConfigurationManager.AppSettings["SMTPServer"];
                if (szSMTPServer != null && szSMTPServer != "")
                {
                    MailService ms = new MailService();
                    string szMailServer = ConfigurationManager.AppSettings["MailerServerName"].ToString();
                    string szMailerAppName = ConfigurationManager.AppSettings["MailerAppNameFT"].ToString();
                    string szMailerAppID = ConfigurationManager.AppSettings["MailerAppIDFT"].ToString();

                    string szMailWSPath = ConfigurationManager.AppSettings["MailWSPath"].ToString();

                    string szMailEventID = ConfigurationManager.AppSettings["MailEventId"].ToString(); 
                    string szMailFrom = ConfigurationManager.AppSettings["MailFrom"].ToString(); 
                    string szEmailCC = "";
                    string szEmailBCC = "";
                     HttpContext.Current.Trace.Warn("debugging","Notification Body before sending the email: "+strBody);

                    ms.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    ms.Url = szMailWSPath;
                    ms.SendMsgParamAndSMS(szMailEventID, szMailerAppID, szMailerAppName, strSubject,
                                          szMailFrom, strToMail, szEmailCC, szEmailBCC, strBody,
                                          "1", strMobiles, 1);
                    ms.Dispose();
                }
            }
            catch (Exception)
            { 
            }
            
        }
    }

    // Audit codes fed to Common.SaveAuditInfo (same values as Common.WSFormIDTypes / WSActionTypes).
    public enum DocType
    {
        evmeNia = 901
    }

    public enum AuditTrailLog
    {
        select = 911,
        error = 912,
        moreinfo = 913
    }
}
