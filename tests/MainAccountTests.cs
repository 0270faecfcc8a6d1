/*
 * Exercises the Main.asmx methods for registration, SMS codes, validation and check-in. Calls go
 * through Host.Post or Host.Soap with a caller user name, and the tests check the FAMILYTREE
 * tables and the MAIL_LOG entries for mail and SMS. Encrypt produces the password format
 * fnMobilePDVReg decrypts, and P builds its form fields. Several steps reuse a user name or value
 * containing an apostrophe to check it is stored literally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace midaLor.Tests
{
    // Registration, SMS validation, check-in and the mails they send (mailer stand-in: STUBS.MAIL_LOG).
    public class MainAccountTests
    {
        const string FT = "FAMILYTREE", STUBS = "STUBS";

        // The app encrypts the password as Common.DecryptString expects: AES-128-CBC, zero IV, key from its passphrase.
        static string Encrypt(string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.ASCII.GetBytes("DECRYPTION_PASSPHRASE_PLACEHOLDER").Take(16).ToArray();
                aes.IV = new byte[16];
                var plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        static KeyValuePair<string, string> P(string k, string v) { return new KeyValuePair<string, string>(k, v); }

        [Fact]
        public void FnMobilePDVRegRegistersTheAccountOnceAndMailsTheUser()
        {
            const string email = "rima@reg.test";
            // Removes members of the test account and any PDV names starting with the test user's
            // first and last name.
            Host.Exec(FT, "DELETE FROM ACCOUNT_MEMBER WHERE ACCOUNT_ID IN (SELECT ACCOUNT_ID FROM ACCOUNT_REL WHERE EMAIL = @p0) OR PDV_NAME LIKE 'RimaHaddad%'", email);
            Host.Exec(FT, "DELETE FROM ACCOUNT WHERE EMAIL = @p0", email);
            Host.Exec(FT, "DELETE FROM ACCOUNT_REL WHERE EMAIL = @p0", email);
            Host.Exec(STUBS, "DELETE FROM MAIL_LOG WHERE MAIL_TO = @p0", email);
            Host.Exec(FT, "INSERT INTO ACCOUNT_MEMBER (ACCOUNT_ID, PDV_NAME) VALUES ('other', 'RimaHaddad')");

            var form = new[] { P("szFName", "Rima"), P("szLName", "Haddad"), P("szEmail", email), P("szPass", Encrypt("s3cret")), P("szDevice", "D1") };
            // "1" means the account was registered.
            Assert.Equal("1", Host.Post("Main.asmx", "fnMobilePDVReg", form).Value);

            // The stored password is the SHA-1 of the decrypted text as upper-case hex with the
            // dashes removed.
            string sha1 = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("s3cret"))).Replace("-", "");
            Assert.Equal(sha1, Host.Scalar(FT, "SELECT PASSWORD FROM ACCOUNT WHERE EMAIL = @p0 AND FIRST_NAME = 'Rima'", email));
            Assert.Equal("RimaHaddad_1", Host.Scalar(FT, "SELECT M.PDV_NAME FROM ACCOUNT_MEMBER M JOIN ACCOUNT_REL R ON R.ACCOUNT_ID = M.ACCOUNT_ID WHERE R.EMAIL = @p0", email));
            Assert.Contains("Rima Haddad", (string)Host.Scalar(STUBS, "SELECT XML_PARAM FROM MAIL_LOG WHERE MAIL_TO = @p0 AND SUBJECT = 'Welcome'", email));
            // Passes when at least one audit trail row with action 906 exists for the email.
            Assert.Equal(1, Host.Count(FT, "SELECT COUNT(*) FROM AUDIT_TRAIL WHERE USER_ID = @p0 AND ACTION_ID = 906", email) > 0 ? 1 : 0);

            Assert.Equal("2", Host.Post("Main.asmx", "fnMobilePDVReg", form).Value);
            Assert.Equal(1, Host.Count(FT, "SELECT COUNT(*) FROM ACCOUNT WHERE EMAIL = @p0", email));
            // a password DecryptString can't read
            form[3] = P("szPass", "abc");
            // A password that is not valid Base64 cipher text returns "0".
            Assert.Equal("0", Host.Post("Main.asmx", "fnMobilePDVReg", form).Value);
        }

        [Fact]
        public void GenerateSMSStoresTheCodeAndSendsItBySMS()
        {
            const string phone = "96170111222";
            Host.Exec(FT, "DELETE FROM PHONE_VAL WHERE PHONE = @p0", phone);
            Host.Exec(STUBS, "DELETE FROM MAIL_LOG WHERE MOBILES = @p0", phone);
            // The header carries the caller's user name, which is stored with the code.
            var result = Host.Soap("Main.asmx", "GenerateSMS", "<SearchParamObj><MobilePhone>" + phone + "</MobilePhone><ThisisMeAutoID>7001</ThisisMeAutoID><AppID>008</AppID></SearchParamObj>", Host.Header("smsuser"));
            // The code is stored unvalidated under the phone and the caller's user name.
            string code = (string)Host.Scalar(FT, "SELECT VAL_CODE FROM PHONE_VAL WHERE PHONE = @p0 AND USER_NAME = 'smsuser' AND IS_VALIDATED = 0", phone);
            Assert.NotEqual("", code);
            // the code goes to the phone only, not back to the caller
            Assert.Equal("True", result.Descendants("Result").Single().Value);
            Assert.Equal("", result.Descendants("VAL").Single().Value);
            // The logged SMS for the phone contains the stored code.
            Assert.Contains(code, (string)Host.Scalar(STUBS, "SELECT XML_PARAM FROM MAIL_LOG WHERE MOBILES = @p0 AND SEND_SMS = 1", phone));
            // a user name with an apostrophe
            Host.Soap("Main.asmx", "GenerateSMS", "<SearchParamObj><MobilePhone>" + phone + "</MobilePhone><ThisisMeAutoID>7001</ThisisMeAutoID><AppID>008</AppID></SearchParamObj>", Host.Header("d'souza"));
            // The apostrophe in the caller name is stored as is.
            Assert.Equal(1, Host.Count(FT, "SELECT COUNT(*) FROM PHONE_VAL WHERE PHONE = @p0 AND USER_NAME = 'd''souza'", phone));
        }

        [Fact]
        public void ValidateSMSWithTheRightCodeValidatesThePhoneAndLinksThisIsMe()
        {
            const string phone = "96170333444", user = "val@reg.test";
            Host.Exec(FT, "DELETE FROM PHONE_VAL WHERE PHONE = @p0", phone);
            Host.Exec(FT, "DELETE FROM FM_LK WHERE AUTO_ID = 7001");
            Host.Exec(FT, "DELETE FROM ACCOUNT WHERE ACCOUNT_ID = 'acc-val'");
            Host.Exec(FT, "DELETE FROM ACCOUNT_MEMBER WHERE ACCOUNT_ID = 'acc-val'");
            Host.Exec(FT, "INSERT INTO FM_LK (M_ID, AUTO_ID, F_ID, FULL_NAME, IS_DEFAULT) VALUES ('m-7001', 7001, 'f-70', 'Me', 1)");
            Host.Exec(FT, "INSERT INTO ACCOUNT (ACCOUNT_ID, USER_NAME) VALUES ('acc-val', @p0)", user);
            // The expected code for the phone, not yet validated.
            Host.Exec(FT, "INSERT INTO PHONE_VAL (PHONE, VAL_CODE, IS_VALIDATED) VALUES (@p0, 'k7x', 0)", phone);

            var wrong = Host.Soap("Main.asmx", "ValidateSMS", "<SearchParamObj><MobilePhone>" + phone + "</MobilePhone><InputValidationCode>zzz</InputValidationCode><ThisisMeAutoID>7001</ThisisMeAutoID></SearchParamObj>", Host.Header(user));
            // A wrong code gives MSG_TYPE 1 and Result False.
            Assert.Equal("1", wrong.Descendants("MSG_TYPE").Single().Value);
            Assert.Equal("False", wrong.Descendants("Result").Single().Value);

            var right = Host.Soap("Main.asmx", "ValidateSMS", "<SearchParamObj><MobilePhone>" + phone + "</MobilePhone><InputValidationCode>k7x</InputValidationCode><ThisisMeAutoID>7001</ThisisMeAutoID></SearchParamObj>", Host.Header(user));
            Assert.Equal("0", right.Descendants("MSG_TYPE").Single().Value);
            Assert.Equal("True", right.Descendants("Result").Single().Value);
            Assert.Equal(1, Host.Count(FT, "SELECT COUNT(*) FROM PHONE_VAL WHERE PHONE = @p0 AND IS_VALIDATED = 1", phone));
            Assert.Equal("m-7001", Host.Scalar(FT, "SELECT M_ID FROM ACCOUNT_MEMBER WHERE ACCOUNT_ID = 'acc-val'"));
            Assert.Equal(user, Host.Scalar(FT, "SELECT EMAIL FROM FM_LK WHERE AUTO_ID = 7001"));
            Assert.Equal("f-70", Host.Scalar(FT, "SELECT F_ID FROM ACCOUNT WHERE ACCOUNT_ID = 'acc-val'"));
            // The granted resource name is built from the account id and the member's F_ID: 7001
            // and f-70 give WS.FT.7001.f-70.BRANCH.ADMIN.
            Assert.Equal(1, Host.Count(FT, "SELECT COUNT(*) FROM USERS_RESOURCES U JOIN RESOURCES R ON R.RES_ID = U.RES_ID WHERE U.USER_ID = @p0 AND R.RESOURCE_NAME = 'WS.FT.7001.f-70.BRANCH.ADMIN'", user));

            // a user name with an apostrophe
            const string user2 = "o'neil@reg.test";
            Host.Exec(FT, "DELETE FROM ACCOUNT WHERE ACCOUNT_ID = 'acc-val2'");
            Host.Exec(FT, "DELETE FROM ACCOUNT_MEMBER WHERE ACCOUNT_ID = 'acc-val2'");
            Host.Exec(FT, "INSERT INTO ACCOUNT (ACCOUNT_ID, USER_NAME) VALUES ('acc-val2', @p0)", user2);
            // Resets the phone to unvalidated so the same code validates again for the second
            // user.
            Host.Exec(FT, "UPDATE PHONE_VAL SET IS_VALIDATED = 0 WHERE PHONE = @p0", phone);
            var named = Host.Soap("Main.asmx", "ValidateSMS", "<SearchParamObj><MobilePhone>" + phone + "</MobilePhone><InputValidationCode>k7x</InputValidationCode><ThisisMeAutoID>7001</ThisisMeAutoID></SearchParamObj>", Host.Header(user2));
            Assert.Equal("True", named.Descendants("Result").Single().Value);
            Assert.Equal("m-7001", Host.Scalar(FT, "SELECT M_ID FROM ACCOUNT_MEMBER WHERE ACCOUNT_ID = 'acc-val2' AND USER_ID = @p0", user2));
            // FM_LK's email is overwritten with the latest validating user.
            Assert.Equal(user2, Host.Scalar(FT, "SELECT EMAIL FROM FM_LK WHERE AUTO_ID = 7001"));
            Assert.Equal(1, Host.Count(FT, "SELECT COUNT(*) FROM USERS_RESOURCES WHERE USER_ID = @p0", user2));
        }

        [Fact]
        public void InsertCheckINStoresTheCheckInsWithCounterIdsAndTheirPhotos()
        {
            Host.Exec(FT, "DELETE FROM FM_LK WHERE AUTO_ID = 7100");
            Host.Exec(FT, "DELETE FROM IMAGE_UPLOAD WHERE SM_AUTO_ID = '7100'");
            Host.Exec(FT, "DELETE FROM IMAGE_ALBUM WHERE SM_AUTO_ID = '7100'");
            Host.Exec(FT, "DELETE FROM CHECKIN WHERE DEVICE_NO = 'ck-dev'");
            Host.Exec(FT, "INSERT INTO FM_LK (M_ID, AUTO_ID, F_ID, FULL_NAME) VALUES ('m-7100', 7100, 'f-71', 'Walker')");
            // The current value of sequence 002, from which the check-in ids are taken.
            long seq = Convert.ToInt64(Host.Scalar(FT, "SELECT SEQ_NO FROM L_SEQ_NO WHERE SEQ_ID = '002'"));

            string jpeg;
            // A blank 320 by 240 JPEG, sent as Base64 picture data.
            using (var bmp = new Bitmap(320, 240))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                jpeg = Convert.ToBase64String(ms.ToArray());
            }
            string record = "<RECORD><DeviceNo>ck-dev</DeviceNo><Remarks>{0}</Remarks><LONGT>35.5</LONGT><LATITUDE>33.9</LATITUDE><VENDOR_ID>v1</VENDOR_ID>"
                + "<IS_PIC>1</IS_PIC><L_DATE>2026-12-01</L_DATE><PIC_DATA>" + jpeg + "</PIC_DATA><IMG_WIDTH>320</IMG_WIDTH><IMG_HEIGHT>240</IMG_HEIGHT><PIC_DATE>2026-12-01 10:00</PIC_DATE></RECORD>";
            string xml = "<RECORDS>" + string.Format(record, "first") + string.Format(record, "Al's &amp; Co") + "</RECORDS>";
            // SecurityElement.Escape encodes the whole records document so it travels as the text
            // of the XML element.
            var result = Host.Soap("Main.asmx", "InsertCheckIN", "<SearchParamObj><XML>" + SecurityElement.Escape(xml) + "</XML><Mode>1</Mode><Type>MOB</Type><AutoId>7100</AutoId><AppID>008</AppID></SearchParamObj>", Host.Header("o'walker"));
            Assert.True("1" == result.Descendants("SAVED").Single().Value, result.ToString());

            // Each check-in takes one sequence value. If the sequence was 40, the two rows get 41
            // and 42 and the sequence ends at 42.
            Assert.Equal(seq + 2, Convert.ToInt64(Host.Scalar(FT, "SELECT SEQ_NO FROM L_SEQ_NO WHERE SEQ_ID = '002'")));
            Assert.Equal((seq + 1) + "," + (seq + 2), Host.Scalar(FT, "SELECT GROUP_CONCAT(L_ID ORDER BY L_ID) FROM CHECKIN WHERE DEVICE_NO = 'ck-dev'"));
            Assert.Equal("first,Al's & Co", Host.Scalar(FT, "SELECT GROUP_CONCAT(REMARKS ORDER BY L_ID) FROM CHECKIN WHERE DEVICE_NO = 'ck-dev'"));
            // Both check-ins share a single MOB album for the account.
            Assert.Equal(1, Host.Count(FT, "SELECT COUNT(*) FROM IMAGE_ALBUM WHERE SM_AUTO_ID = '7100' AND ALBUM_TYPE = 'MOB'"));
            string webRoot = Environment.GetEnvironmentVariable("MIDALOR_WEBROOT") ?? "../../../../src/midaLor";
            string images = Path.Combine(webRoot, "images");
            // Each uploaded image records the caller, the declared size, a matching CHECKIN row,
            // and its main and thumbnail files under images.
            foreach (var row in Host.Rows(FT, "SELECT IMAGE_ID, IMAGE_PATH, THUMB_URL, IMG_WIDTH, IMG_HEIGHT, CREATED_USER_ID FROM IMAGE_UPLOAD WHERE SM_AUTO_ID = '7100'"))
            {
                Assert.Equal("o'walker", row["CREATED_USER_ID"]);
                Assert.Equal("320", row["IMG_WIDTH"]);
                Assert.Equal("240", row["IMG_HEIGHT"]);
                Assert.Equal(row["IMAGE_ID"], (string)Host.Scalar(FT, "SELECT IMAGE_ID FROM CHECKIN WHERE IMAGE_ID = @p0", row["IMAGE_ID"]));
                Assert.True(File.Exists(Path.Combine(images, row["IMAGE_PATH"])), row["IMAGE_PATH"]);
                Assert.True(File.Exists(Path.Combine(images, row["THUMB_URL"])), row["THUMB_URL"]);
            }
            Assert.Equal(2, Host.Count(FT, "SELECT COUNT(*) FROM IMAGE_UPLOAD WHERE SM_AUTO_ID = '7100'"));
        }
    }
}
