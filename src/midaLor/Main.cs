/*
 * Implements SOAP web methods that register a mobile user account, store profile feedback and
 * return a paged list of mortality records, each answering with a small XML document, plus helpers
 * for input cleanup, name generation and random codes. Most SQL comes from named templates read
 * through Common.GetQueryFromXML from strQueriesFilePath, with values spliced in by replacing %n%
 * style placeholders. Registration runs inside one DBAccess transaction: fnCheckUserPass finds or
 * inserts the account_rel row, then the ACCOUNT and ACCOUNT_MEMBER rows follow, while
 * fnCheckNewPDVName and GetAccountAutoId read through their own DBReader connections. The feedback
 * and mortality methods first validate the Credentials SOAP header and write audit entries through
 * Common.SaveAuditInfo before and after the work. The FTUsersConnectionString and FTUsersDBEngine
 * settings supply the connection for every database call here.
 */
using System;
using System.Text;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;
using evmeNia;
using OA.DB;

namespace midaLor
{
    /// <summary>
    /// Responsible for all iKatalogi 2.0 Web Service operations
    /// </summary>
    public partial class Main : System.Web.Services.WebService
    {
        /// <summary>
        /// Registers new PDV users and returns Register result
        /// </summary>
        /// <param name="szFName"></param>
        /// <param name="szLName"></param>
        /// <param name="szEmail"></param>
        /// <param name="szPass"></param>
        /// <param name="szDevice"></param>
        /// <returns></returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [SoapHeader("Credentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.In)]
        public System.Xml.XmlDocument fnMobilePDVReg(string szFName, string szLName, string szEmail, string szPass, string szDevice)
        {
            // Holds the one-element reply that is loaded into the returned XmlDocument: REG_RESULT
            // 2 when the email already has this app, 1 after a committed registration, and 0 when
            // any step throws.
            string szReturnXML = "";
            int nDBEngine = 0;
            String szErrDesc = "";
            String szAuditTrailDesc = "Registration:Attempting to Register Contacts Data -- IPAD WS";
            // These two values go to SaveAuditInfo; the audit type becomes 906 on success and 907
            // in the catch, and the failure entry is written with app id 0 instead of this value.
            int nKatalogyAppID = 903;
            int nAuditTypeID = 905;
            string szConnectionString = "";
            string szProviderString = "";
            // Declared outside the try so the catch can roll back and the finally can dispose it;
            // it stays null if reading the configuration throws first.
            DBAccess objDataAccess = null;
            // Created before the try because both the success path and the catch write audit
            // entries through it.
            Common objCommon = new Common();
            //Get General Info
            string szComputerName,szIP, szCheckSum,szUserid="";

            // Fills the host name and address from the current request; szUserid and szCheckSum
            // come back empty, so the placeholders that take them below receive empty strings.
            GetGeneralInfoAjax("", out szComputerName, out szIP, out szUserid, out szCheckSum);

            try
            {
                // Connection String for the OA db
                String strAccountIdGenerated = "";
                // int.Parse throws on a missing or non-numeric FTUsersDBEngine value, which lands
                // in the catch and yields REG_RESULT 0.
                nDBEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);
                szConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
                // The provider string is read from the same key as the connection string, so
                // DBAccess is opened with the connection string.
                szProviderString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
                //Create Database access Object
                objDataAccess = new DBAccess(nDBEngine, szProviderString);
                //Decrypt and hash Password
                szPass = Common.DecryptString(szPass);
                // The incoming password must be in the form Common.DecryptString reverses; only
                // its SHA1 digest is stored, which HashPasswordForStoringInConfigFile returns as
                // uppercase hexadecimal.
                szPass = FormsAuthentication.HashPasswordForStoringInConfigFile(szPass, "SHA1");

                // Names are filtered before encoding, so single quotes have already become spaces
                // and cannot turn into &apos; in the next step; a null name becomes empty here,
                // which keeps EncodeFormFieldData from receiving null.
                szFName = filterTextSqlInjection(szFName);
                szLName = filterTextSqlInjection(szLName);

                szFName = EncodeFormFieldData(szFName);
                szLName = EncodeFormFieldData(szLName);

                String strOutAccountID = "";
                // Opening the transaction before fnCheckUserPass lets its account_rel insert
                // commit or roll back together with the ACCOUNT and ACCOUNT_MEMBER inserts that
                // follow.
                objDataAccess.BeignTransaction();
                //Check if user exists in account_rel
                fnCheckUserPass(szEmail, "1", out strOutAccountID, objDataAccess);
                // Returning here still runs the finally block, which disposes objDataAccess;
                // CommitTranaction is not reached on this path.
                if (strOutAccountID == "0")
                {
                    //Registered
                    szReturnXML = "<REG_RESULT>2</REG_RESULT>";
                    XmlDocument xlEmptyQuery = new XmlDocument();
                    xlEmptyQuery.LoadXml(szReturnXML);
                    return xlEmptyQuery;
                }
                else
                {
                    // An empty result leaves strAccountIdGenerated empty, and the inserts below
                    // then run with an empty account id.
                    if (strOutAccountID != "" && strOutAccountID != null)
                        strAccountIdGenerated = strOutAccountID;
                }
                string szRegExp = "0";
                // INSERT_NEW_ACCOUNT2 is filled placeholder by placeholder: the email goes into
                // both %7% and %9%, the hashed password into %8%, the request details into %10%
                // through %14%, and %20% and %21% receive 1.
                String szSQLRegister = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_NEW_ACCOUNT2");
                szSQLRegister = szSQLRegister.Replace("%%ACCOUNT_TBL%%", "ACCOUNT");
                szSQLRegister = szSQLRegister.Replace("%1%", strAccountIdGenerated);
                szSQLRegister = szSQLRegister.Replace("%2%", szFName);
                szSQLRegister = szSQLRegister.Replace("%3%", szLName);
                szSQLRegister = szSQLRegister.Replace("%4%", "");
                szSQLRegister = szSQLRegister.Replace("%5%", "");
                szSQLRegister = szSQLRegister.Replace("%6%", "");
                // Only the email goes through EscapeSqlValue; the names were already filtered of
                // quotes and the password hash is hexadecimal.
                szSQLRegister = szSQLRegister.Replace("%7%", EscapeSqlValue(szEmail));
                szSQLRegister = szSQLRegister.Replace("%8%", szPass);
                szSQLRegister = szSQLRegister.Replace("%9%", EscapeSqlValue(szEmail));
                szSQLRegister = szSQLRegister.Replace("%A%", "");
                szSQLRegister = szSQLRegister.Replace("%10%", szUserid);
                szSQLRegister = szSQLRegister.Replace("%11%", szIP);
                szSQLRegister = szSQLRegister.Replace("%12%", szComputerName);
                szSQLRegister = szSQLRegister.Replace("%13%", szIP);
                szSQLRegister = szSQLRegister.Replace("%14%", szCheckSum);
                szSQLRegister = szSQLRegister.Replace("%15%", "");
                szSQLRegister = szSQLRegister.Replace("%16%", "");
                szSQLRegister = szSQLRegister.Replace("%17%", "");
                szSQLRegister = szSQLRegister.Replace("%18%", "");
                szSQLRegister = szSQLRegister.Replace("%19%", "");
                szSQLRegister = szSQLRegister.Replace("%20%", "1");
                szSQLRegister = szSQLRegister.Replace("%21%", "1");
                // Runs inside the open transaction, so a later failure rolls this row back in the
                // catch.
                objDataAccess.ExecCommand(szSQLRegister);
                //Generate New Family_ID and Member_ID
                String strFamilyID =fnGenID();
                // Picks a display name not yet in use, e.g. first "Mary Ann" and last "Lee" give
                // "MaryAnnLee", or "MaryAnnLee_3" when "MaryAnnLee_2" is the last similar name
                // read.
                String szPDVName =fnCheckNewPDVName(szFName, szLName);
                //Begin inserting Member Information
                String szInsertMember = "IF NOT EXISTS (SELECT ACCOUNT_ID FROM ACCOUNT_MEMBER WHERE ACCOUNT_ID='" + strAccountIdGenerated + "') " +
                "  INSERT INTO ACCOUNT_MEMBER (ACCOUNT_ID,M_ID,F_ID,[USER_ID],[IP],[SYSTEM_ID],[SITE_ID],[CHECK_SUM],[IS_PDV],[PDV_NAME],[MODE_PDV]) " +
                "VALUES('%1%','%2%','%3%','%4%','%5%','%6%','%7%','%8%',1,'%9%','%10%')";
                // %1% is replaced before %10%; since "%1%" is not a substring of "%10%", the later
                // placeholder is still intact when its turn comes.
                szInsertMember = szInsertMember.Replace("%1%", strAccountIdGenerated);
                szInsertMember = szInsertMember.Replace("%2%", strFamilyID);
                szInsertMember = szInsertMember.Replace("%3%", "0");
                szInsertMember = szInsertMember.Replace("%4%", szUserid);
                szInsertMember = szInsertMember.Replace("%5%", szIP);
                szInsertMember = szInsertMember.Replace("%6%", szComputerName);
                szInsertMember = szInsertMember.Replace("%7%", szIP);
                szInsertMember = szInsertMember.Replace("%8%", szCheckSum);
                szInsertMember = szInsertMember.Replace("%9%", szPDVName);
                // MODE_PDV receives 0 for every new member.
                szInsertMember = szInsertMember.Replace("%10%", "0");
                objDataAccess.ExecCommand(szInsertMember);
                // Reads the auto id through GetAccountAutoId's own DBReader connection rather than
                // through objDataAccess.
                String strUSERAutoID=GetAccountAutoId(strAccountIdGenerated); 

                String strCheckNum = "";
                String strNewcheckNum = "";
                //generate check number
                strCheckNum = System.DateTime.Now.ToString("MM/dd/yyyy");
                strCheckNum = strCheckNum.Replace("/", "");
                strNewcheckNum = strCheckNum + "_" + strUSERAutoID;

                // Every insert made through objDataAccess, including the account_rel row from
                // fnCheckUserPass, becomes permanent here.
                objDataAccess.CommitTranaction();

                szReturnXML = "<REG_RESULT>1</REG_RESULT>";
                szAuditTrailDesc = "Registration:Seccussfully Register Contact Data -- IPAD WS";
                string szAdditionalMails = "";
                // Notification and the success audit run after the commit, so if either throws,
                // the catch reports REG_RESULT 0 while the rows stay committed.
                objCommon.SendNotification(szEmail, szEmail, szAdditionalMails, szFName + " " + szLName, strAccountIdGenerated);
                nAuditTypeID = 906;
                objCommon.SaveAuditInfo(szEmail, szDevice, nKatalogyAppID, nAuditTypeID, szAuditTrailDesc, "");
            }
            catch (System.Exception excep)
            {
                // Any exception from configuration, decryption, queries or notification ends here;
                // the audit entry carries app id 0, type 907 and the exception message.
                szReturnXML = "<REG_RESULT>0</REG_RESULT>";
                szErrDesc = excep.Message;
                szAuditTrailDesc = "RegisterContacts:" + szErrDesc;
                nAuditTypeID = 907;
                objCommon.SaveAuditInfo(szEmail, szDevice, 0, nAuditTypeID, szAuditTrailDesc, "");
                try
                {
                    // The null check covers a failure before DBAccess was created; if rollback
                    // itself throws, that exception is only written to the console.
                    if (objDataAccess != null)
                        objDataAccess.RollBackTransaction();
                }
                catch (Exception ex)
                {
                    if (objDataAccess.ConnectionString != null)
                    {
                        Console.WriteLine("An exception of type " + ex.GetType() +
                            " was encountered while attempting to roll back the transaction.");
                    }
                }

                // Console output goes to the process console and not into the SOAP reply, which
                // only carries REG_RESULT.
                Console.WriteLine("An exception of type " + excep.GetType() +
                  "was encountered while inserting the data.");
                Console.WriteLine("Neither record was written to database.");
            }
            finally
            {
                //Close Database access
                if (objDataAccess != null)
                    objDataAccess.Dispose();
            }
            // Reached after the try or the catch; the early return for an existing registration
            // builds its own document instead.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(szReturnXML);
            return xmlDoc;
        }

        /// <summary>
        /// All four outputs are set to empty first so each out parameter is assigned even if
        /// reading the request throws, for example when HttpContext.Current is null; the exception
        /// is caught and discarded, and szUserId and szCheckSum are never given any other value.
        /// </summary>
        public void GetGeneralInfoAjax(string szParam1, out string szComputerName,out string szIP, out string szUserId, out string szCheckSum)
        {
            szComputerName = "";
            szIP = "";
            szUserId = "";
            szCheckSum = "";
            try
            {
                // Host name and address both come from the client information of the current
                // request.
                szComputerName = HttpContext.Current.Request.UserHostName.ToString();
                szIP = HttpContext.Current.Request.UserHostAddress.ToString();
                szCheckSum = "";
            }
            catch (Exception excep)
            {
                string szErrorMsg = excep.ToString();
            }
        }


        /// <summary>
        /// Decodes BASE64 Encoded string.
        /// </summary>
        /// <param name="encodedData"></param>
        /// <returns></returns>
        [WebMethod]
        public string decodeBase64String(String encodedData)
        {
            // FromBase64String throws FormatException on text that is not valid Base64, and ASCII
            // decoding turns each byte above 127 into '?', so non-ASCII text does not survive the
            // round trip.
            byte[] asBase64DecodedBytes = Convert.FromBase64String(encodedData);
            string sOriginalText = Encoding.ASCII.GetString(asBase64DecodedBytes);
            return sOriginalText;
        }


        /// <summary>
        /// Removes characters like quotes and substitutes it with blanks to prevent SQL Injection attacks
        /// </summary>
        /// <param name="txtvalue"></param>
        /// <returns></returns>
        public string filterTextSqlInjection(string txtvalue)
        {

            // Null input is returned as an empty string rather than throwing. Example: "O'Neil--x"
            // becomes "O'Neil_x" after the dash step and "O Neil_x" after the quote step.
            if (txtvalue != null)
            {
                //Replace all those crap characters prior to executing
                txtvalue = txtvalue.Replace("--", "_");
                // Curly single quotes, the backtick and curly double quotes are each swapped one
                // for one with an underscore, so the length is unchanged by these steps.
                txtvalue = txtvalue.Replace('’', '_');
                txtvalue = txtvalue.Replace('‘', '_');
                txtvalue = txtvalue.Replace('`', '_');
                // (char)10 is the line-feed character, replaced here with an underscore.
                txtvalue = txtvalue.Replace((char)(10), '_');
                txtvalue = txtvalue.Replace('”', '_');
                txtvalue = txtvalue.Replace('“', '_');
                // The straight quote becomes a space rather than an underscore, and Trim then
                // drops spaces this leaves at either end, e.g. "'Ann'" gives "Ann".
                txtvalue = txtvalue.Replace("'", " ").Trim();
            }
            else
            {
                txtvalue = "";
            }

            return txtvalue;


        }

        /// <summary>
        /// Replaces the five XML special characters with entities; &amp; goes first so the
        /// ampersands of entities added later are not encoded again, e.g. "a&lt;b" gives
        /// "a&amp;lt;b" and not "a&amp;amp;lt;b". A null argument throws NullReferenceException at
        /// the first Replace.
        /// </summary>
        public string EncodeFormFieldData(string strFieldValString)
        {
            strFieldValString = strFieldValString.Replace("&", "&amp;");
            strFieldValString = strFieldValString.Replace("<", "&lt;");
            strFieldValString = strFieldValString.Replace(">", "&gt;");
            strFieldValString = strFieldValString.Replace("\"", "&quot;");
            strFieldValString = strFieldValString.Replace("'", "&apos;");
            return strFieldValString;
        }



        /// <summary>
        /// Check user if exists and return his account_id
        /// </summary>
        /// <param name="szEmail"></param>
        /// <param name="szAppType"></param>
        /// <returns></returns>
        public void fnCheckUserPass(string szEmail, string szAppType, out String szOutAccountID, DBAccess objDbAccess)
        {
            // Looks up account_rel by email through its own DBReader, outside the caller's
            // transaction, reading the account id and three flag columns that match app types 1, 2
            // and 3.
            string szSql = "";
            String strTempAccountId = "";
            String strTempIkatagog = "";
            String strTempAlbum = "";
            String strTempGeneaOnline = "";
            szOutAccountID = "";
            Boolean fUserExists = false;
            String strInsertingAccountId = "";
            // The connection settings are read again here rather than taken from objDbAccess,
            // which is used only for the insert.
            string szConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            int nDatabaseEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);


            szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_ACCOUNT_REL");

            // %1% receives the email after EscapeSqlValue.
            szSql = szSql.Replace("%1%", EscapeSqlValue(szEmail));

            DBReader objDataReader = new DBReader(nDatabaseEngine, szConnectionString, false, szSql);

            // Only the first row is read; further rows matching the same email are ignored.
            if (objDataReader.Read())
            {
                strTempAccountId = objDataReader.GetString(0);
                strTempIkatagog = objDataReader.GetString(1);
                strTempAlbum = objDataReader.GetString(2);
                strTempGeneaOnline = objDataReader.GetString(3);
                fUserExists = true;//found
            }
            objDataReader.Close();
            objDataReader.Dispose();
            //insert in account rel

            if (!fUserExists)
            {
                //insert account rel
                if (fnInsertAccountRel(szEmail, szAppType, out strInsertingAccountId, objDbAccess))
                {
                    // fnInsertAccountRel returns true whenever its insert does not throw, so the
                    // new GUID is handed back; an exception propagates to the caller's catch.
                    szOutAccountID = strInsertingAccountId;
                }
            }
            else if (fUserExists)
            {
                // null, empty and "1" all select the iKatalogi flag; for each app the result is
                // the stored account id when the flag is null, empty or "0", "0" when it is "1",
                // and stays empty for any other flag value or an unknown app type.
                if (szAppType == "1" || szAppType == "" || szAppType == null)
                {
                    if (strTempIkatagog == null || strTempIkatagog == "" || strTempIkatagog == "0")
                    {
                        szOutAccountID = strTempAccountId;//not registered or nothing stored
                    }
                    else if (strTempIkatagog == "1")
                        szOutAccountID = "0";//registered already
                }
                else if (szAppType == "2")
                {
                    // Same rule for app type "2", using the album flag column.
                    if (strTempAlbum == null || strTempAlbum == "" || strTempAlbum == "0")
                    {
                        szOutAccountID = strTempAccountId;//not registered or nothing stored
                    }
                    else if (strTempAlbum == "1")
                        szOutAccountID = "0";//registered already
                }
                else if (szAppType == "3")
                {
                    // Same rule for app type "3", using the third flag column.
                    if (strTempGeneaOnline == null || strTempGeneaOnline == "" || strTempGeneaOnline == "0")
                    {
                        szOutAccountID = strTempAccountId;//not registered or nothing stored
                    }
                    else if (strTempGeneaOnline == "1")
                        szOutAccountID = "0";//registered already
                }
            }


        }

        /// <summary>
        /// Generate new GUID IDs for family ID
        /// </summary>
        /// <returns></returns>
        public String fnGenID()
        {
            // Guid.ToString() gives the default 36-character form of 32 hex digits in
            // hyphen-separated groups, and each call yields a fresh value.
            String strRetID = "";
            strRetID = System.Guid.NewGuid().ToString();
            return strRetID;
        }


        /// <summary>
        /// Function to insert new account_rel record
        /// </summary>
        /// <param name="szEmail"></param>
        /// <param name="szAppType"></param>
        /// <returns></returns>
        public Boolean fnInsertAccountRel(string szEmail, string szAppType, out string szAccountIdGenerated, DBAccess objDataAccess)
        {
            // Exactly one flag becomes "1", chosen by the same app-type mapping as
            // fnCheckUserPass; an unknown app type leaves all three at "0".
            string i_IkatagogAccess = "0";
            string i_AlbumAccess = "0";
            string i_GenoAccess = "0";
            string szConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            int nDatabaseEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            szAccountIdGenerated = "";
            Boolean fInsert = false;
            String szInsertAccountRelQry = "";

            if (szAppType == "1" || szAppType == "" || szAppType == null)
                i_IkatagogAccess = "1";
            else if (szAppType == "2")
                i_AlbumAccess = "1";
            else if (szAppType == "3")
                i_GenoAccess = "1";


            string szComputerName = "";
            string szIP = "";
            string szUserId = "";
            string szCheckSum = "";

            // Request details come from the same helper as in registration, so %6% and %10%
            // receive empty strings.
            GetGeneralInfoAjax("", out szComputerName, out szIP, out szUserId, out szCheckSum);
            szInsertAccountRelQry = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_ACCOUNT_REL");
            // The new account id is a fresh GUID, handed back through the out parameter before the
            // insert runs.
            Guid nGuid = Guid.NewGuid();
            String strAccountIDGenerated = nGuid.ToString();
            szAccountIdGenerated = strAccountIDGenerated;
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%1%", strAccountIDGenerated);
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%2%", EscapeSqlValue(szEmail));
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%3%", i_IkatagogAccess);
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%4%", i_AlbumAccess);
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%5%", i_GenoAccess);
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%6%", szUserId);
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%7%", szIP);
            // %1% was replaced first, and because "%1%" does not occur inside "%10%", this
            // placeholder is still intact; the computer name fills both %8% and %9%.
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%10%", szCheckSum);
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%9%", szComputerName);
            szInsertAccountRelQry = szInsertAccountRelQry.Replace("%8%", szComputerName);



            // Executes on the caller's DBAccess, so the row joins the caller's open transaction;
            // an exception skips the return and propagates.
            objDataAccess.ExecCommand(szInsertAccountRelQry);
            fInsert = true;


            return fInsert;
        }


        /// <summary>
        /// Function to update Family Member Cab ID
        /// </summary>
        /// <param name="szMemberID"></param>
        /// <param name="szCabId"></param>
        /// <param name="szUserId"></param>
        /// <returns></returns>
        public Boolean fnUpdateFamilyMemberCab(string szMemberID, string szCabId, string szUserId)
        {
            // Opens its own DBAccess and transaction rather than joining a caller's.
            bool fReturn = false;
            string szSql = "";
            string szConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            int nDatabaseEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);

            DBAccess objDBAccess = new DBAccess(nDatabaseEngine, szConnectionString);
            objDBAccess.BeignTransaction();
            // The account id comes from the cache entry keyed by the Credentials SOAP header, not
            // from the method's parameters; this call sits outside the try, so the catch below
            // does not handle its exceptions.
            String strAccountID = Common.GetCachedData(Common.GetCacheKey(Credentials, Common.CacheTypes.AccountID));
            try
            {
                // %1% receives the cached account id and %A% the escaped cab id.
                szSql = Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_ACCOUNT_MEMBER_CAB");
                szSql = szSql.Replace("%1%", strAccountID);
                szSql = szSql.Replace("%A%", EscapeSqlValue(szCabId));
                objDBAccess.ExecCommand(szSql);
                // True is returned only after the commit succeeds.
                objDBAccess.CommitTranaction();
                fReturn = true;
            }
            catch (Exception exep)
            {
                // Any failure is reported as false; errors during rollback are only written to the
                // console.
                try
                {
                    objDBAccess.RollBackTransaction();
                }
                catch (Exception ex)
                {
                    if (objDBAccess.ConnectionString != null)
                    {
                        Console.WriteLine("An exception of type " + ex.GetType() +
                            " was encountered while attempting to roll back the transaction.");
                    }
                }

                Console.WriteLine("An exception of type " + exep.GetType() +
                  "was encountered while inserting the data.");
                Console.WriteLine("Neither record was written to database.");
                fReturn = false;
                return fReturn;

            }
            finally
            {
                // Runs on both the success return and the failure return inside the catch.
                objDBAccess.Dispose();//Close database connection
            }


            return fReturn;
        }



        /// <summary>
        /// Function to check if PDV name is already used or if this is a new PDV name
        /// </summary>
        /// <param name="szFirstName"></param>
        /// <param name="szLastName"></param>
        /// <returns></returns>
        public String fnCheckNewPDVName(string szFirstName, string szLastName)
        {
            // Builds a base name by removing spaces from both parts and joining them, then looks
            // up similar stored names to append or increment a numeric suffix.
            int nDatabaseEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            string szConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            string szPdvName = "";
            // A null name throws at Trim; from registration the names arrive already filtered,
            // where null became empty.
            szFirstName = szFirstName.Trim();
            szLastName = szLastName.Trim();
            string szDivider = " ";
            char[] arrDivider = szDivider.ToCharArray();
            string[] strFirstName = null;
            string[] strLastName = null;

            StringBuilder szbFirstName = new StringBuilder();
            StringBuilder szbLastName = new StringBuilder();

            // Splitting on single spaces and trimming each piece removes all spaces, e.g. " Mary
            // Ann " trims to "Mary  Ann", splits into "Mary", "" and "Ann", and joins to
            // "MaryAnn".
            strFirstName = szFirstName.Split(arrDivider);
            strLastName = szLastName.Split(arrDivider);

            for (int nCounter = 0; nCounter < strFirstName.Length; nCounter++)
            {
                strFirstName[nCounter] = strFirstName[nCounter].Trim();
                szbFirstName.Append(strFirstName[nCounter]);
            }
            for (int nCounter = 0; nCounter < strLastName.Length; nCounter++)
            {
                strLastName[nCounter] = strLastName[nCounter].Trim();
                szbLastName.Append(strLastName[nCounter]);
            }

            szFirstName = szbFirstName.ToString();
            szLastName = szbLastName.ToString();

            string[] szLikeNames = null;
            string szSql = Common.GetQueryFromXML(strQueriesFilePath, "ACCOUNT_PDV_NAME_SIMILAR");

            // %1% receives the joined base name; names reaching here from registration have had
            // quotes removed by filterTextSqlInjection.
            szSql = szSql.Replace("%1%", szFirstName + szLastName);
            DBReader objDataReader = new DBReader(nDatabaseEngine, szConnectionString, false, szSql);
            // The array is sized from RecordsCount before reading, and each row's first column is
            // stored in read order.
            szLikeNames = new string[objDataReader.RecordsCount];
            int nCounter2 = 0;
            while (objDataReader.Read())
            {
                szLikeNames[nCounter2] = objDataReader.GetString(0);
                nCounter2++;
            }



            // The name read last decides the suffix: for "MaryAnnLee_2" the text after the last
            // underscore parses as 2, giving "MaryAnnLee_3"; a name with no underscore, or a
            // non-numeric tail such as base "Ab_c", gives base + "_1", here "Ab_c_1". With no
            // similar names the base is used unchanged.
            if (objDataReader.RecordsCount > 0)
            {
                szPdvName = szLikeNames[nCounter2 - 1].ToString();

                int nExistNumIndex = szPdvName.LastIndexOf('_');
                if (nExistNumIndex > -1)
                {
                    string szExistNum = szPdvName.Substring(nExistNumIndex + 1);
                    int nNum = 1;
                    bool fResult = false;
                    fResult = Int32.TryParse(szExistNum, out nNum);
                    if (fResult)
                    {
                        nNum++;
                        string szNameWithoutNum = szPdvName.Substring(0, nExistNumIndex);

                        szPdvName = szNameWithoutNum + "_" + nNum.ToString();
                    }
                    else
                    {
                        szPdvName = szFirstName + szLastName + "_1";
                    }
                }
                else
                {
                    szPdvName = szFirstName + szLastName + "_1";
                }
            }
            else
                szPdvName = szFirstName + szLastName;
            //Close database connection
            objDataReader.Close();
            objDataReader.Dispose();
            return szPdvName;
        }



        /// <summary>
        /// Gets Account Auto ID using the Globally Unique ID of Account ID
        /// </summary>
        /// <param name="szAccount_ID"></param>
        /// <returns></returns>
        public string GetAccountAutoId(string szAccount_ID)
        {
            // Looks up the auto id for an account GUID using SELECT_ACCOUNT_AUTO_ID, whose
            // placeholders use the doubled %%1%% and %%ACCOUNT_TBL%% form; returns an empty string
            // when no row matches.
            string szSql = "";
            string szReturnVal = "";
            string szConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            int nDatabaseEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            //Get Max Auto ID
            szSql = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_ACCOUNT_AUTO_ID");
            // In the registration path this value is the GUID produced by fnInsertAccountRel or
            // read from account_rel.
            szSql = szSql.Replace("%%1%%", szAccount_ID);
            szSql = szSql.Replace("%%ACCOUNT_TBL%%", "ACCOUNT");
            DBReader objDataReader = new DBReader(nDatabaseEngine, szConnectionString, false, szSql);
            if (objDataReader.Read())
            {
                szReturnVal = objDataReader.GetString(0);

            }
            objDataReader.Close();
            objDataReader.Dispose();
            return szReturnVal;
        }

        /// <summary>
        /// Concatenates one phone character and a random digit, the first two characters of the IP
        /// and a minute digit, then lowercases; the phone needs at least six characters and the IP
        /// at least two, or Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public string GenerateRandomCode(string szMobilePhone, string szIP)
        {
            //generates a random number and alpha numeric mixed code based on users computer clock, mobile number, and last 2 random digits 

            string szGeneratedCheckNumber = "";
            int nCheckSumLength = 30;
            string szMinsPart = "";
            // Substring(1) drops the first character of the minute: 45 gives "5", while minutes 0
            // through 9 have one character and give an empty string.
            szMinsPart = System.DateTime.Now.Minute.ToString().Substring(1);

            // GetSecureRandomNumber(0, 9) yields 0 to 8, a single character, so the Substring(1)
            // below produces an empty string for every value.
            int nRandomDigit = GetSecureRandomNumber(0, 9);
            string szMilliSecondPart;
            szMilliSecondPart = Convert.ToString(nRandomDigit).Substring(1);

            string szRandomPart;
            // Index 5 is the sixth character of the phone, followed by a random digit from 0 to 9;
            // e.g. "5551234567" with random 7 gives "37".
            szRandomPart = szMobilePhone.Substring(5, 1) + Convert.ToString(GetSecureRandomNumber(0, 10));
            string szIpPart;
            szIpPart = szIP.Substring(0, 2);
            szIpPart = szIpPart.Replace(".", "K");
            // Worked example: "37" + "" + "10" + "5" at minute 45 gives "37105".
            szGeneratedCheckNumber = szRandomPart + szMilliSecondPart + szIpPart + szMinsPart;
            szGeneratedCheckNumber = szGeneratedCheckNumber.ToLower();

            return szGeneratedCheckNumber;
        }

        /// <summary>
        /// Returns a cryptographically strong random number from nMinValue up to but not including nMaxValue
        /// </summary>
        /// <param name="nMinValue"></param>
        /// <param name="nMaxValue"></param>
        /// <returns></returns>
        private static int GetSecureRandomNumber(int nMinValue, int nMaxValue)
        {
            // Four bytes from RNGCryptoServiceProvider form an unsigned 32-bit value that is
            // reduced modulo the range width; a new provider is created and disposed on each call.
            byte[] arrBytes = new byte[4];
            using (System.Security.Cryptography.RNGCryptoServiceProvider objRng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                objRng.GetBytes(arrBytes);
            }
            uint nRandom = BitConverter.ToUInt32(arrBytes, 0);
            // nMaxValue is exclusive: range 0 to 10 maps 4000000007 to 7. Equal bounds make the
            // width zero, and the modulo throws DivideByZeroException.
            return nMinValue + (int)(nRandom % (uint)(nMaxValue - nMinValue));
        }


        /// <summary>
        /// Adds one feedback row for a profile and replies with SAVED 1 or 0 inside a
        /// ServiceResponse, followed by the status block from Common.GetResponseResult.
        /// </summary>
        [WebMethod(EnableSession = true, Description = "Adds Feedbacks on profile")]
        [SoapHeader("Credentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.In)]

        public System.Xml.XmlDocument InsertFeedback(SearchParam SearchParamObj)
        {
            XmlDocument xmlDoc = new XmlDocument();
            StringBuilder szResults = new StringBuilder();
            Common objCommon = new Common();
            string szSqlCmd = "";
            string szConnString = "";
            string szErrDesc = "";
            string szAuditTrailDesc = "InsertFeedbacks:Attempting to add feedbacks on profiles Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";
            int nKatalogyAppID = Convert.ToInt32(DocType.evmeNia);
            int nAuditTypeID = Convert.ToInt32(AuditTrailLog.select);
            int nDBEngine = 0;
            // %Result% later takes the RECORDS block and %RequestResult% the status block.
            string szResponse = @"<ServiceResponse>%Result% %RequestResult%</ServiceResponse>";
            bool isResult = false;
            string szPDVReturnedData = "";
            // This parse and the connection setup below run before the try, so a missing or
            // non-numeric LISTING_CACHE or FTUsersDBEngine value throws out of the web method
            // instead of being audited.
            double nCacheDateInSec = int.Parse(System.Configuration.ConfigurationManager.AppSettings["LISTING_CACHE"]);
            string strCheckSum = "";
            String strMID = "";
            string strAccountId = "";
            szConnString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            DBAccess objDataAccess = new DBAccess(nDBEngine, szConnString);

            try
            {
                // Credentials is passed by reference; when validation returns false no row is
                // written and isResult stays false, so the reply carries SAVED 0.
                if (Common.ValidateSoapTickleHeader(ref Credentials))
                {
                    objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nKatalogyAppID, nAuditTypeID, szAuditTrailDesc, "");
                    String strDateToday = System.DateTime.Now.ToString("MM/dd/yyyy");

                    // strLang is set on the instance: "0" selects AR and any other value EN.
                    if (SearchParamObj.Lang == "0") strLang = "AR"; else strLang = "EN";

                    strMID = SearchParamObj.ID; 
                    strAccountId = Common.GetCachedData(Common.GetCacheKey(Credentials, Common.CacheTypes.UserName));
                    // Placeholders: %1% the profile id, %2% the header's Field1, %3% today as
                    // MM/dd/yyyy, %4% through %8% escaped request fields, and %9% the string form
                    // of IsLeb.
                    szSqlCmd = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_FEEDBACK");
                    szSqlCmd = szSqlCmd.Replace("%1%", EscapeSqlValue(strMID));
                    szSqlCmd = szSqlCmd.Replace("%2%", EscapeSqlValue(Credentials.Field1));
                    szSqlCmd = szSqlCmd.Replace("%3%", strDateToday);
                    szSqlCmd = szSqlCmd.Replace("%4%", EscapeSqlValue(SearchParamObj.Subject));
                    szSqlCmd = szSqlCmd.Replace("%5%", EscapeSqlValue(SearchParamObj.Comment));
                    szSqlCmd = szSqlCmd.Replace("%6%", EscapeSqlValue(SearchParamObj.Thumbnail));
                    szSqlCmd = szSqlCmd.Replace("%7%", EscapeSqlValue(SearchParamObj.Name));
                    szSqlCmd = szSqlCmd.Replace("%8%", EscapeSqlValue(SearchParamObj.Gender));
                    szSqlCmd = szSqlCmd.Replace("%9%", SearchParamObj.IsLeb.ToString());                
                    // Where the template contains %%WITHNO%%, it becomes the SQL Server table hint
                    // with(nolock).
                    szSqlCmd = szSqlCmd.Replace("%%WITHNO%%", " with(nolock)");
                    objDataAccess.ExecCommand(szSqlCmd);
                    // isResult is set only after ExecCommand returns, so an exception leaves it
                    // false.
                    isResult = true;
                }

                szAuditTrailDesc = "InsertFeedbacks:Successfully Added a comment Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + "-- IPAD WS";
                nKatalogyAppID = Convert.ToInt32(DocType.evmeNia);
                nAuditTypeID = Convert.ToInt32(AuditTrailLog.moreinfo);
                objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nKatalogyAppID, nAuditTypeID, szAuditTrailDesc, "");
            }
            catch (Exception excep)
            {
                // The exception message becomes both the audit text and the error passed to
                // GetResponseResult.
                szErrDesc = excep.Message;
                szAuditTrailDesc = szErrDesc; nKatalogyAppID = Convert.ToInt32(DocType.evmeNia); nAuditTypeID = Convert.ToInt32(AuditTrailLog.error);
                objCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nKatalogyAppID, nAuditTypeID, szAuditTrailDesc, "");
            }
            finally
            {
                // CleanUp runs on the success and the failure path alike.
                objDataAccess.CleanUp();
            }
            string szResp = "";
            if (isResult)
                szPDVReturnedData = "<RECORDS><RECORD><SAVED>1</SAVED></RECORD></RECORDS>";
            else
                szPDVReturnedData = "<RECORDS><RECORD><SAVED>0</SAVED></RECORD></RECORDS>";
            // isResult.ToString() hands "True" or "False" to GetResponseResult.
            szResp = Common.GetResponseResult(isResult.ToString(), szErrDesc);
            szResponse = szResponse.Replace("%RequestResult%", szResp);
            szResponse = szResponse.Replace("%Result%", szPDVReturnedData);
            xmlDoc.LoadXml(szResponse);
            return xmlDoc;
        }


        /// <summary>
        /// Returns one page of mortality records, each column as an element, birth and death parts
        /// folded into FULL_DT, a SUM description per record, page-count and next-level markers,
        /// and a status block.
        /// </summary>
        [WebMethod(EnableSession = true, Description = "Returns the Lists of Mortalities")]
        [SoapHeader("Credentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.In)]
        public System.Xml.XmlDocument GetMortalitiesList(SearchParam SearchParamObj)
        {
            XmlDocument xmlDoc = new XmlDocument();
            DBReader objDataReader = null;
            StringBuilder szResults = new StringBuilder();
            Common objAuditCommon = new Common();
            string szSqlCmd = "";
            string szRecords = "";
            string szData = "";
            string szMonth = "";
            string szBirthYear = "";
            string szFullDesc = "";
            string szDayBirth = "";
            string szMonthBirth = "";
            string szYearBirth = "";
            string szDeathdate = "";
            string szBirthDateOut = "";
            string szDeathDayOut = "";

            // PAGE_NO is the default page size from configuration; the request's PageSize replaces
            // it for the query, but this value is compared again at the end to set NEXT_LEVEL.
            int nPageSize = int.Parse(System.Configuration.ConfigurationManager.AppSettings["PAGE_NO"]);
            int nPageSizeEntered = nPageSize;
            int nPageN = 0;
            int PageN = 0;
            long nStart = 1;
            long lPageNo;
            string szResponse = @"<ServiceResponse> %Results% %PageCount% %RequestResult%</ServiceResponse>";
            string[] szWords = null;
            int nKatalogyAppID = Convert.ToInt32(DocType.evmeNia);
            int nAuditTypeID = Convert.ToInt32(AuditTrailLog.select);
            int nDBEngine = 0;
            string szErrDesc = "";
            bool isResult = false;
            // MORTALITIES_CACHE is parsed as an integer and handed to the DBReader constructor
            // below.
            double nCacheDateInSec = int.Parse(System.Configuration.ConfigurationManager.AppSettings["MORTALITIES_CACHE"]);
            int nNextLevel = 0;

            String strMode = SearchParamObj.Mode;
            string szAuditTrailDesc = "GetMortalities:Attempting to get Mortalities " + SearchParamObj.ID + " Lookup Data Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";

            string szMonthName = "";

            string szDeceasedDateOut = "";


            string szConnString = "";
            try
            {
                if (Common.ValidateSoapTickleHeader(ref Credentials))
                {
                    objAuditCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nKatalogyAppID, nAuditTypeID, szAuditTrailDesc, "");
                    // Only "0" changes strLang here; any other value leaves the instance field as
                    // it was, and that value decides the query for mode 15.
                    if (SearchParamObj.Lang == "0") strLang = "AR";
                    szMonth = SearchParamObj.Date;
                    szConnString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
                    nDBEngine = int.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);

                    // Mode "15" uses SELECT_MORTALITIES_EN only when strLang is "EN", otherwise
                    // szSqlCmd stays empty; every other mode uses SELECT_ONTHISDAY.
                    if (strMode == "15")
                    {

                        if (strLang == "EN")
                        {
                            szSqlCmd = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_MORTALITIES_EN");
                        }
                    }
                    else
                    {
                        szSqlCmd = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_ONTHISDAY");

                    }
                  
                    // %1% is replaced only when a date was supplied; otherwise the placeholder
                    // stays in the text.
                    if (szMonth != "" && szMonth != null)
                    {
                        szSqlCmd = szSqlCmd.Replace("%1%", EscapeSqlValue(szMonth));
                    }

                    szSqlCmd = szSqlCmd.Replace("%%WITHNO%%", " with(nolock)");
                    lPageNo = SearchParamObj.PageNo;
                    nPageSizeEntered = int.Parse(SearchParamObj.PageSize.ToString());
                    // Worked example: PageSize 20 and PageNo 3 give nStart 41 and nPageSizeEntered
                    // 60, so %%FROM%% is 41 and %%SIZE%% is 61; for PageNo 1 or less nStart stays
                    // 1 and the end stays at the page size.
                    if (lPageNo > 1)
                    {
                        nStart = nPageSizeEntered * (lPageNo - 1) + 1;
                        nPageSizeEntered = (int)(nPageSizeEntered * lPageNo);
                    }

                    szSqlCmd = szSqlCmd.Replace("%%FROM%%", nStart.ToString());
                    int nSize = nPageSizeEntered + 1;
                    szSqlCmd = szSqlCmd.Replace("%%SIZE%%", nSize.ToString());

                    objDataReader = new DBReader(nDBEngine, szConnString, false, szSqlCmd, nCacheDateInSec, null);

                    // PageN is the reader's total record count, and it is returned as PageNo
                    // rather than the number of records emitted.
                    PageN = objDataReader.RecordsCount;


                    string szPic_URL = System.Configuration.ConfigurationManager.AppSettings["PIC_URL"];
                    // The final SQL and each column value are written to the ASP.NET trace.
                    System.Web.HttpContext.Current.Trace.Write("XML=", szSqlCmd);
                    szResults.Append("<RECORDS>");

                    // Read runs before the count check, so records are emitted while nPageN is at
                    // most nPageSizeEntered - nStart; in the example that is 60 - 41 = 19,
                    // allowing 20 records, and the 21st row read is not emitted.
                    while (objDataReader.Read() && nPageN <= nPageSizeEntered - nStart)
                    {

                        int nFields = objDataReader.FieldCount;
                        string szTag = "";
                        string szValue = "";
                        szResults.Append("<RECORD>");

                        // Columns are visited in the order the query returns them, which the date
                        // handling below depends on.
                        for (int index = 0; index < nFields; index++)
                        {
                            szTag = objDataReader.GetName(index);
                            szValue =(objDataReader.GetValue(index)).ToString();
                            System.Web.HttpContext.Current.Trace.Write("Value=", szTag + szValue);
                            // Non-empty TH_URL values are prefixed with PIC_URL; empty ones stay
                            // empty.
                            if (szTag == "TH_URL")
                                if (szValue != "" && szValue != null)
                                    szValue = szPic_URL + szValue;
                                else
                                    szValue = "";

                            // BIRTH_YEAR formats with whatever szMonthBirth and szDayBirth hold
                            // now; they are set when BIRTH_MONTH and BIRTH_DAY are read and are
                            // not reset between rows, so if those columns follow BIRTH_YEAR the
                            // previous row's values are used. A year of empty or "0" clears the
                            // birth text.
                            if (szTag == "BIRTH_YEAR")
                            {
                                if (szValue != "" && szValue != null && szValue != "0")
                                    szBirthYear = szValue;
                                else
                                { szBirthYear = ""; szBirthDateOut = ""; }
                                if (szBirthYear != null && szBirthYear != "" && szBirthYear != "0")
                                {
                                    szBirthDateOut = objCommon.fullDate(szBirthYear, szMonthBirth, szDayBirth);
                                    szBirthDateOut = "B." + szBirthDateOut;
                                }
                            }


                            if (szTag == "BIRTH_MONTH")
                            {
                                if (szValue != "" && szValue != null && szValue != "0")
                                    szMonthBirth = szValue;
                                else
                                    szMonthBirth = "";
                            }

                            if (szTag == "BIRTH_DAY")
                            {
                                if (szValue != "" && szValue != null && szValue != "0")
                                    szDayBirth = szValue;
                                else
                                    szDayBirth = "";
                            }

                            // DEATH_YEAR works the same way with szMonthName and szDeathDayOut,
                            // then assembles FULL_DT: "( B.x,D.y)" with both texts, "( B.x)" with
                            // birth only, "( D.y)" with death only, or empty with neither.
                            if (szTag == "DEATH_YEAR")
                            {
                                if (szValue != "" && szValue != null && szValue != "0")
                                    szDeathdate = szValue;
                                else
                                { szDeathdate = ""; szDeceasedDateOut = ""; }
                                if (szDeathdate != null && szDeathdate != "" && szDeathdate != "0")
                                {
                                    szDeceasedDateOut = objCommon.fullDate(szDeathdate, szMonthName, szDeathDayOut);
                                    szDeceasedDateOut = "D." + szDeceasedDateOut;
                                }

                                szYearBirth = "";
                                if (szBirthDateOut != "" && szBirthDateOut != null || szDeceasedDateOut != "" && szDeceasedDateOut != null)
                                    szYearBirth = "( ";
                                if (szBirthDateOut != "" && szBirthDateOut != null)
                                    szYearBirth += szBirthDateOut;
                                if (szBirthDateOut != "" && szBirthDateOut != null && szDeceasedDateOut != "" && szDeceasedDateOut != null)
                                    szYearBirth += ",";
                                if (szDeceasedDateOut != null && szDeceasedDateOut != "")
                                    szYearBirth += szDeceasedDateOut;
                                if (szYearBirth != "" && szYearBirth != null)
                                    szYearBirth += ")";
                            }
                            // Unlike the birth parts, DEATH_MONTH and DEATH_DAY keep a value of
                            // "0" rather than clearing it.
                            if (szTag == "DEATH_MONTH")
                            {
                                if (szValue != "" && szValue != null)
                                    szMonthName = szValue;
                                else
                                    szMonthName = "";
                            }

                            if (szTag == "DEATH_DAY")
                            {
                                if (szValue != "" && szValue != null)
                                    szDeathDayOut = szValue;
                                else
                                    szDeathDayOut = "";
                            }


                            // The six date-part columns are not emitted themselves; FULL_DT is
                            // appended at the DEATH_YEAR column only when non-empty, and every
                            // other column becomes an element named after the column with its
                            // value XML-encoded.
                            if (szTag != "DEATH_MONTH" && szTag != "DEATH_DAY" && szTag != "DEATH_YEAR" && szTag != "BIRTH_DAY" && szTag != "BIRTH_MONTH" && szTag != "BIRTH_YEAR")
                                szResults.Append("<" + szTag + ">" + objCommon.EncodeFormFieldData(szValue) + "</" + szTag + ">");
                            else
                                if (szTag == "DEATH_YEAR" && szYearBirth != "" && szYearBirth != null)
                                    szResults.Append("<FULL_DT>" + szYearBirth + "</FULL_DT>");
                            // M_ID is kept for the description lookup; a row without an M_ID
                            // column would reuse the previous row's value.
                            if (szTag == "M_ID")
                            {
                                szData = szValue;
                            }

                        }

                        // GetMortalityDesc builds the record's summary, which is XML-encoded
                        // before being written as SUM.
                        szFullDesc = GetMortalityDesc(szData);
                        szFullDesc = objCommon.EncodeFormFieldData(szFullDesc);

                        szResults.Append("<SUM>" + szFullDesc + "</SUM>");

                        szResults.Append("</RECORD>");
                        nPageN = nPageN + 1;
                        isResult = true;


                    }
                    szResults.Append("</RECORDS>");
                    szRecords = szResults.ToString();
                    // isResult is true even when no rows were returned, so an empty RECORDS block
                    // still reports success.
                    isResult = true;
                    szAuditTrailDesc = "GetMortalities:Successfully Fetched Mortalities Data Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + "-- IPAD WS";
                    nKatalogyAppID = Convert.ToInt32(DocType.evmeNia); nAuditTypeID = Convert.ToInt32(AuditTrailLog.moreinfo);
                    objAuditCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nKatalogyAppID, nAuditTypeID, szAuditTrailDesc, "");

                }
                else
                {
                    // On a failed header check szSqlCmd is still empty, so the audit text carries
                    // no SQL.
                    szErrDesc = "Profile does not exists";
                    szAuditTrailDesc = "GetMortalities:" + szErrDesc + " and SQL=" + szSqlCmd + " and Version ID=" + SearchParamObj.VersionID + " AppID=" + SearchParamObj.AppID + " Device Number = " + SearchParamObj.DeviceNo + " -- IPAD WS";
                    nKatalogyAppID = Convert.ToInt32(DocType.evmeNia); nAuditTypeID = Convert.ToInt32(AuditTrailLog.error);
                    objAuditCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nKatalogyAppID, nAuditTypeID, szAuditTrailDesc, "");

                }


            }
            catch (Exception excep)
            {
                // An exception leaves szRecords empty, so %Results% is replaced with nothing.
                szErrDesc = excep.Message;
                szAuditTrailDesc = szErrDesc; nKatalogyAppID = Convert.ToInt32(DocType.evmeNia); nAuditTypeID = Convert.ToInt32(AuditTrailLog.error);
                objAuditCommon.SaveAuditInfo(Credentials.Field1, Credentials.Field3, nKatalogyAppID, nAuditTypeID, szAuditTrailDesc, "");
            }
            finally
            {
                // Closes the reader on every path; the null check covers a failure before it was
                // created.
                if (objDataReader != null)
                    objDataReader.Close();
                objDataReader = null;
            }

            nNextLevel = 0;
            // NEXT_LEVEL is 999 when fewer records were emitted than the configured PAGE_NO size
            // and 0 otherwise; e.g. with PAGE_NO 20, a last page of 7 records gives 999.
            if (nPageN < nPageSize)
            {
                nNextLevel = 999;
            }
            string szResp = "";
            szResp = Common.GetResponseResult(isResult.ToString(), szErrDesc);
            // The reply carries PageN as PageNo and nNextLevel as NEXT_LEVEL, then the records and
            // the status block.
            szResponse = szResponse.Replace("%PageCount%", "<PageNo>" + PageN.ToString() + "</PageNo><NEXT_LEVEL>" + nNextLevel.ToString() + "</NEXT_LEVEL>");
            szResponse = szResponse.Replace("%Results%", szRecords);
            szResponse = szResponse.Replace("%RequestResult%", szResp);
            xmlDoc.LoadXml(szResponse);
            return xmlDoc;
        }


    }
}
