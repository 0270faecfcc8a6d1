/*
 * Covers the Main.asmx methods that decode a form-posted value, list categories, and write
 * feedback and favourites. Each test clears its own FT rows, calls the method as a header user,
 * and checks both the answer and the rows left in the database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace midaLor.Tests
{
    public class MainServiceTests
    {
        const string FT = "FAMILYTREE";

        [Fact]
        public void DecodeBase64StringAnswersTheText()
        {
            // Host.Post sends form fields, here the single encodedData value, and the answer's
            // text must be the decoded string.
            var answer = Host.Post("Main.asmx", "decodeBase64String", new KeyValuePair<string, string>("encodedData", "aGVsbG8gd29ybGQ="));
            Assert.Equal("hello world", answer.Value);
        }

        [Fact]
        public void GetCategoryListAnswersTheCategoriesOfTheAppAndVersion()
        {
            Host.Exec(FT, "DELETE FROM MAIN_CATEGORY WHERE APP_ID IN ('008','009')");
            // Categories for apps 008 and 009. Arts & Crafts carries a 1 in the sixth value that
            // marks it as a version-2 category.
            Host.Exec(FT, "INSERT INTO MAIN_CATEGORY VALUES (1,'008','Favourites','http://127.0.0.1/images/favorites.png',1,0,1),"
                + "(2,'008','People%pw%','http://127.0.0.1/images/people.png',0,0,2),(3,'008','Arts & Crafts','http://127.0.0.1/images/art.png',0,1,3),"
                + "(1,'009','Favourites','http://127.0.0.1/images/favorites.png',1,0,1),(2,'009','People%pw%','http://127.0.0.1/images/people.png',0,0,2)");

            var result = Host.Soap("Main.asmx", "GetCategoryList", "<SearchParamObj><AppID>008</AppID><VersionID>1</VersionID></SearchParamObj>", Host.Header("alice"));
            var cats = result.Descendants("Category").ToList();
            // Version 1 of app 008 lists two categories, keeps the %pw% marker and moves the icon
            // into the images/pom folder.
            Assert.Equal(new[] { "Favourites", "People%pw%" }, cats.Select(c => (string)c.Element("CAT_NAME")));
            Assert.Equal("http://127.0.0.1/images/pom/favorites.png", (string)cats[0].Element("IMAGE_URL"));
            Assert.Equal("0", (string)result.Descendants("ErrorID").Single());

            // version 2 and later lists the art category; other apps lose the %pw% marker and keep the plain icon
            cats = Host.Soap("Main.asmx", "GetCategoryList", "<SearchParamObj><AppID>009</AppID><VersionID>2</VersionID></SearchParamObj>", Host.Header("alice"))
                .Descendants("Category").ToList();
            Assert.Equal(new[] { "Favourites", "People" }, cats.Select(c => (string)c.Element("CAT_NAME")));
            Assert.Equal("http://127.0.0.1/images/favorites.png", (string)cats[0].Element("IMAGE_URL"));
            // App 008 at version 2 adds the art category, for 3 in all.
            Assert.Equal(3, Host.Soap("Main.asmx", "GetCategoryList", "<SearchParamObj><AppID>008</AppID><VersionID>2</VersionID></SearchParamObj>", Host.Header("alice"))
                .Descendants("Category").Count());
        }

        [Fact]
        public void InsertFeedbackStoresTheFeedbackAndItsAudit()
        {
            Host.Exec(FT, "DELETE FROM FEEDBACK WHERE M_ID = 'fb-1'");
            // Audit rows are counted before the call so the check works whatever earlier runs left
            // behind.
            long audits = Host.Count(FT, "SELECT COUNT(*) FROM AUDIT_TRAIL WHERE USER_ID = 'carol'");
            var result = Host.Soap("Main.asmx", "InsertFeedback",
                "<SearchParamObj><ID>fb-1</ID><Subject>Hello</Subject><Comment>It's fine</Comment><Name>Carol</Name><Gender>F</Gender><IsLeb>1</IsLeb></SearchParamObj>",
                Host.Header("carol"));
            // The stored row takes its USER_NAME from the header user and its date from today, and
            // the apostrophe in the comment is stored unchanged.
            Assert.Equal("1", (string)result.Descendants("SAVED").Single());
            Assert.Equal("It's fine", Host.Scalar(FT, "SELECT COMMENTS FROM FEEDBACK WHERE M_ID = 'fb-1' AND USER_NAME = 'carol' AND FB_DATE = CURDATE()"));
            // One feedback is expected to add exactly two audit rows with action 911 or 913.
            Assert.Equal(audits + 2, Host.Count(FT, "SELECT COUNT(*) FROM AUDIT_TRAIL WHERE USER_ID = 'carol' AND ACTION_ID IN (911, 913)"));
        }

        [Fact]
        public void InsertFeedbackWithAWrongHeaderStoresNothing()
        {
            Host.Exec(FT, "DELETE FROM FEEDBACK WHERE M_ID = 'fb-2'");
            var result = Host.Soap("Main.asmx", "InsertFeedback", "<SearchParamObj><ID>fb-2</ID><Comment>x</Comment></SearchParamObj>", Host.Header("carol", "wrong"));
            // A wrong header gives SAVED 0 and ErrorID -1 and leaves no FEEDBACK row behind.
            Assert.Equal("0", (string)result.Descendants("SAVED").Single());
            Assert.Equal("-1", (string)result.Descendants("ErrorID").Single());
            Assert.Equal(0, Host.Count(FT, "SELECT COUNT(*) FROM FEEDBACK WHERE M_ID = 'fb-2'"));
        }

        [Fact]
        public void DeleteFavDeletesTheFavouriteOfTheUserDeviceAndApp()
        {
            Host.Exec(FT, "DELETE FROM USER_FAV WHERE M_ID = 'fav-1'");
            // The same favourite, device and app saved by two users.
            Host.Exec(FT, "INSERT INTO USER_FAV VALUES ('fav-1','dave','D1','008'),('fav-1','erin','D1','008')");
            var result = Host.Soap("Main.asmx", "DeleteFav", "<SearchParamObj><ID>fav-1</ID><DeviceNo>D1</DeviceNo><AppID>008</AppID></SearchParamObj>", Host.Header("dave"));
            Assert.Equal("1", (string)result.Descendants("SAVED").Single());
            // Only the caller's row is deleted. Wrapping both sides in object arrays lets the
            // untyped Scalar result be compared with the string.
            Assert.Equal(new object[] { "erin" }, new[] { Host.Scalar(FT, "SELECT GROUP_CONCAT(USER_NAME) FROM USER_FAV WHERE M_ID = 'fav-1'") });
        }
    }
}
