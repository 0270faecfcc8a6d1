/*
 * Drives the read-only Main.asmx methods through SOAP: each test deletes and reinserts its own
 * rows with Host.Exec, calls one method, and checks the elements of the answer. Call wraps the
 * request fields in one parameter element and sends a header built from a user name and a Field3
 * value. Values collects the text of every element with a given name in document order, so the
 * list assertions also check the order of the rows. Passing "bad" as the Field3 value is how the
 * tests reach the error path, which answers ErrorID -1 instead of 0.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace midaLor.Tests
{
    // The read-only Main methods: home screen, profiles, statistics and social graphs.
    public class MainReadTests
    {
        /// <summary>
        /// Database names for Host.Exec: member, album, ad, quote, link and mortality rows are
        /// written to FT, and relation and statistics rows to SM.
        /// </summary>
        const string FT = "FAMILYTREE", SM = "FT_SM";

        /// <summary>
        /// The defaults make a plain "reader" call with the valid Host.Field3. Tests override user
        /// for the admin case and field3 for refusals, and paramName lets a method take a wrapper
        /// element other than SearchParamObj.
        /// </summary>
        static XElement Call(string method, string param, string user = "reader", string field3 = Host.Field3, string paramName = "SearchParamObj")
        {
            // param is concatenated as raw XML, so callers pass ready-made child elements such as
            // <ID>alb-1</ID><CatID>1</CatID>.
            return Host.Soap("Main.asmx", method, "<" + paramName + ">" + param + "</" + paramName + ">", Host.Header(user, field3));
        }

        /// <summary>
        /// Descendants searches the whole answer, so a name that occurs at several depths is
        /// collected from all of them. A missing name gives an empty array, which the Assert.Empty
        /// checks rely on.
        /// </summary>
        static string[] Values(XElement result, string name)
        {
            return result.Descendants(name).Select(e => e.Value).ToArray();
        }

        [Fact]
        public void GetCategorizedAlbumsListPicksTheQueryByCategoryLanguageAndAdmin()
        {
            // Deleting first keeps the test repeatable against a database that still holds rows
            // from earlier runs.
            Host.Exec(FT, "DELETE FROM USER_ALBUM WHERE USER_ID = 'alb-1'");
            Host.Exec(FT, "DELETE FROM ACCOUNT WHERE ACCOUNT_ID = 901");
            // Account 901 is an admin named "boss", which makes the admin case below possible.
            Host.Exec(FT, "INSERT INTO ACCOUNT (ACCOUNT_ID, USER_NAME, IS_ADMIN) VALUES (901, 'boss', 1)");
            // Three albums of alb-1, each with an English and an Arabic name: album 1 is in
            // category 1 with flag 1, album 2 is in category 1 with flag 0 and is the private one,
            // and album 3 is in category 2.
            Host.Exec(FT, "INSERT INTO USER_ALBUM VALUES (1,'alb-1','Trips & Tours','رحلات',1,1,3,'c1'),(2,'alb-1','Private','خاص',1,0,1,'c2'),(3,'alb-1','Insta','انستا',2,1,5,'c3')");

            // A reader asking for category 1 in language 1 gets only the flagged album, under its
            // English name, with ErrorID 0.
            var result = Call("GetCategorizedAlbumsList", "<ID>alb-1</ID><CatID>1</CatID><Lang>1</Lang>");
            Assert.Equal(new[] { "Trips & Tours" }, Values(result, "ALBUM_NAME"));
            Assert.Equal("0", Values(result, "ErrorID").Single());
            // The admin call passes "Boss" while the ACCOUNT row holds "boss", so the test expects
            // the user lookup to ignore case. The admin also gets album 2, which the reader call
            // above left out.
            Assert.Equal(new[] { "Trips & Tours", "Private" }, Values(Call("GetCategorizedAlbumsList", "<ID>alb-1</ID><CatID>1</CatID><Lang>1</Lang>", "Boss"), "ALBUM_NAME"));
            // Language 0 switches ALBUM_NAME to the Arabic column. Category 3 has no albums and
            // answers none.
            Assert.Equal(new[] { "انستا" }, Values(Call("GetCategorizedAlbumsList", "<ID>alb-1</ID><CatID>2</CatID><Lang>0</Lang>"), "ALBUM_NAME"));
            Assert.Empty(Values(Call("GetCategorizedAlbumsList", "<ID>alb-1</ID><CatID>3</CatID><Lang>1</Lang>"), "ALBUM_NAME"));

            // A wrong Field3 value is refused with ErrorID -1 and an answer without any album.
            var refused = Call("GetCategorizedAlbumsList", "<ID>alb-1</ID><CatID>1</CatID>", "reader", "bad");
            Assert.Equal("-1", Values(refused, "ErrorID").Single());
            Assert.Empty(Values(refused, "ALBUM_NAME"));
        }

        [Fact]
        public void GetAdsListAnswersAdsCategoriesVersionAndAQuote()
        {
            Host.Exec(FT, "DELETE FROM MAIN_ADS WHERE APP_ID = '001'");
            Host.Exec(FT, "DELETE FROM MAIN_CATEGORY WHERE APP_ID = '001'");
            // Quotes of both apps are cleared because the last call below reads app 008.
            Host.Exec(FT, "DELETE FROM QUOTES WHERE APP_ID IN ('001','008')");
            Host.Exec(FT, "DELETE FROM FM_LK WHERE M_ID = 'q-1'");
            // The ads are "Old" at version 1, "New & <b>" at version 2, and "Members" at version 2
            // but flagged for members. The markup in the second name checks that the answer
            // escapes it and gives it back intact.
            Host.Exec(FT, "INSERT INTO MAIN_ADS VALUES (1,'001','Old','a1','l1',1,0,1),(2,'001','New & <b>','a2','l2',2,0,2),(3,'001','Members','a3','l3',2,1,3)");
            // Categories 5 and 7 are plain. Category 1 "Fav" carries a flag that keeps it out of
            // the CAT list.
            Host.Exec(FT, "INSERT INTO MAIN_CATEGORY VALUES (5,'001','News & Views','i',0,0,1),(7,'001','Sports','i',0,0,2),(1,'001','Fav','i',1,0,0)");
            // q-1's FM_LK row gives the quote its author name and a country.
            Host.Exec(FT, "INSERT INTO FM_LK (M_ID, FULL_NAME, COUNTRY_ID) VALUES ('q-1','Gibran & co',321)");
            Host.Exec(FT, "INSERT INTO QUOTES VALUES (11,'001','q-1','Love <all>','EN'),(12,'008','q-1','Hope','EN')");

            // Version 2 without categories gives both unflagged ads up to version 2. CAT joins the
            // plain category names with ", ", and MIN_CAT is expected to be 5, the lower and
            // first-listed of ids 5 and 7.
            var result = Call("GetAdsList", "<AppID>001</AppID><VersionID>2</VersionID>");
            Assert.Equal(new[] { "Old", "New & <b>" }, Values(result, "AD_NAME"));
            Assert.Equal("News & Views, Sports", Values(result, "CAT").Single());
            Assert.Equal("5", Values(result, "MIN_CAT").Single());
            Assert.Equal("1", Values(result, "VERSION").Single());
            // The quote keeps its < and > through the answer and takes Q_AUTHOR from the FM_LK
            // row.
            Assert.Equal("Love <all>", Values(result, "Q_TEXT").Single());
            Assert.Equal("Gibran & co", Values(result, "Q_AUTHOR").Single());
            Assert.Equal("11", Values(result, "Q_ID").Single());

            // Version 1 drops the version-2 ad.
            Assert.Equal(new[] { "Old" }, Values(Call("GetAdsList", "<AppID>001</AppID><VersionID>1</VersionID>"), "AD_NAME"));
            // Sending Categories turns the call into the member case: the members ad is added, for
            // 3 ads in all, and CAT lists only the sent category 7.
            var login = Call("GetAdsList", "<AppID>001</AppID><VersionID>2</VersionID><Categories>7</Categories>");
            Assert.Equal(3, Values(login, "AD_NAME").Length);
            Assert.Equal("Sports", Values(login, "CAT").Single());
            // an app other than 001 and 009 gets a quote of any country
            var other = Call("GetAdsList", "<AppID>008</AppID><VersionID>2</VersionID>");
            Assert.Equal("Hope", Values(other, "Q_TEXT").Single());
            Assert.Equal("0", Values(other, "ErrorID").Single());
        }

        [Fact]
        public void GetMortalitiesListPagesTheRecordsWithTheirDatesAndDetails()
        {
            Host.Exec(FT, "DELETE FROM MORTALITIES WHERE M_ID LIKE 'mo-%'");
            Host.Exec(FT, "DELETE FROM MORTALITY_DETAILS WHERE M_ID LIKE 'mo-%'");
            // Each row holds the birth day, month and year, then the death day, month and year,
            // then a date. mo-2 has zeros for its birth.
            Host.Exec(FT, "INSERT INTO MORTALITIES VALUES ('mo-1','Ann','a.jpg',5,3,1920,2,1,2001,'2001-01-02'),"
                + "('mo-2','Ben & Bo','',0,0,0,3,1,2000,'2000-01-03'),('mo-3','Cid','c.jpg',1,2,1930,4,1,1999,'1999-01-04')");
            Host.Exec(FT, "INSERT INTO MORTALITY_DETAILS VALUES ('mo-1','Bank','Dr','Chair','Ann',5,3,1,7,4,1990),('mo-1','Club','','Member','Ann',0,0,1,0,0,1995)");

            // Page 1 of size 2 is expected to hold mo-1 (2001) and mo-2 (2000), newest first,
            // while mo-3 (1999) falls beyond it.
            var result = Call("GetMortalitiesList", "<Mode>15</Mode><Date>2001-12-31</Date><PageNo>1</PageNo><PageSize>2</PageSize>");
            var records = result.Descendants("RECORD").ToList();
            Assert.Equal(new[] { "mo-1", "mo-2" }, records.Select(r => (string)r.Element("M_ID")));
            // Worked example: mo-1's birth 5/3/1920 becomes "B.March 5, 1920" and its death
            // 2/1/2001 becomes "D.January 2, 2001". mo-2's zero birth leaves only the D part.
            Assert.Equal(new[] { "( B.March 5, 1920,D.January 2, 2001)" }, records[0].Elements("FULL_DT").Select(e => e.Value));
            Assert.Equal(new[] { "( D.January 3, 2000)" }, records[1].Elements("FULL_DT").Select(e => e.Value));
            Assert.Equal("Ben & Bo", (string)records[1].Element("FULL_NAME"));
            // A picture file name is prefixed with the image base address.
            Assert.Equal("http://127.0.0.1:8088/images/a.jpg", (string)records[0].Element("TH_URL"));
            // Only the Bank detail has dates (5 March to 7 April 1990), so SUM carries exactly one
            // "From" range. The Club row, with zeros, adds none.
            Assert.Contains("From March 5, 1990 To April 7, 1990", (string)records[0].Element("SUM"));
            Assert.Single(Regex.Matches((string)records[0].Element("SUM"), "From "));
            Assert.Equal("3", Values(result, "PageNo").Single());
            // each page shows PageSize records, from the page's first row
            Assert.Equal(new[] { "mo-2" }, Values(Call("GetMortalitiesList", "<Mode>15</Mode><Date>2001-12-31</Date><PageNo>2</PageNo><PageSize>1</PageSize>"), "M_ID"));

            // Without Mode or paging, Date "1/3" matches the record dated January 3 (mo-2) and not
            // the ones dated January 2 or January 4.
            Assert.Equal(new[] { "mo-2" }, Call("GetMortalitiesList", "<Date>1/3</Date>").Descendants("M_ID").Select(e => e.Value));
        }

        [Fact]
        public void GetLinksAnswersTheProfileLinks()
        {
            Host.Exec(FT, "DELETE FROM USER_PROFILE_LINKS WHERE M_ID = 'lk-1'");
            // The Facebook link is inserted second but listed first, and the & in its query string
            // survives the answer.
            Host.Exec(FT, "INSERT INTO USER_PROFILE_LINKS VALUES ('lk-1','TW','Twitter','http://t/x'),('lk-1','FB','Facebook','http://f/x?a=1&b=2')");
            var result = Call("GetLinks", "<ID>lk-1</ID>");
            Assert.Equal(new[] { "http://f/x?a=1&b=2", "http://t/x" }, Values(result, "LINK_URL"));
            Assert.Equal("0", Values(result, "ErrorID").Single());
        }

        [Fact]
        public void GetSuspectedMembersAnswersTheReportedMembersInTheLanguage()
        {
            // The reporter name holds an apostrophe: it is doubled inside the SQL literal and sent
            // unchanged in the request.
            Host.Exec(FT, "DELETE FROM SUSPECTED_MEMBER WHERE REPORTED_BY = 'o''neil'");
            // Two AGENT rows and one OTHER row; the answer lists only the AGENT ones.
            Host.Exec(FT, "INSERT INTO SUSPECTED_MEMBER VALUES ('sm-1','Sam','سام','p/sam.jpg','o''neil','AGENT'),"
                + "('sm-2','Tom','توم','http://x/tom.jpg','o''neil','AGENT'),('sm-3','Ned','نيد','','o''neil','OTHER')");
            var result = Host.Soap("Main.asmx", "GetSuspectedMembers", "<rcp><Username>o'neil</Username><Lang>1</Lang></rcp>", Host.Header("reader"));
            // With Lang 1, NAME comes from the Arabic column.
            Assert.Equal(new[] { "سام", "توم" }, Values(result, "NAME"));
            // A relative image path gets the image base address, while a full http URL is kept as
            // it is. COUNT matches the two listed rows.
            Assert.Equal(new[] { "http://127.0.0.1:8088/images/p/sam.jpg", "http://x/tom.jpg" }, Values(result, "IMAGE_URL"));
            Assert.Equal("2", Values(result, "COUNT").Single());
            Assert.Equal("0", Values(result, "ErrorID").Single());
            // a failure answers its error
            var refused = Host.Soap("Main.asmx", "GetSuspectedMembers", "<rcp><Username>o'neil</Username></rcp>", Host.Header("reader", "bad"));
            Assert.Equal("-1", Values(refused, "ErrorID").Single());
        }

        [Fact]
        public void GetFacebookNewsAndGetYouTubeAnswerTheirOwnRelationGraphs()
        {
            Host.Exec(FT, "DELETE FROM FM_LK WHERE M_ID = 'rg-1'");
            // The member row gives the graph its first node, named in Arabic for Lang 0 and in
            // English for Lang 1.
            Host.Exec(FT, "INSERT INTO FM_LK (M_ID, FULL_NAME, FULL_NAME_AR, PARENT_ID, PIC_FILE) VALUES ('rg-1','Rana','رنا','p','rana.jpg')");
            Host.Exec(SM, "DELETE FROM SM_RELATION WHERE M_ID IN ('rg-1','rg-2')");
            // rg-1 has one FB and one YT relation; rg-2 has one FB relation and no member row.
            Host.Exec(SM, "INSERT INTO SM_RELATION VALUES ('rg-1','f1','Page A','a.jpg','FB'),('rg-1','y1','Channel B','b.jpg','YT'),('rg-2','f2','Page C','c.jpg','FB')");

            // The answer's text is itself an XML document, so it is parsed again to reach its data
            // nodes.
            var fb = XDocument.Parse(Call("GetFacebookNews", "<ID>rg-1</ID><Lang>0</Lang>").Value).Root.Elements("data").ToList();
            Assert.Equal(new[] { "رنا", "Page A" }, fb.Select(d => (string)d.Element("NAME")));
            // Each related node names the member it belongs to in RELATIONSHIP/RELATION.
            Assert.Equal("rg-1", (string)fb[1].Element("RELATIONSHIP").Element("RELATION"));
            // GetYouTube keeps only the YT relation.
            var yt = XDocument.Parse(Call("GetYouTube", "<ID>rg-1</ID><Lang>1</Lang>").Value).Root.Elements("data");
            Assert.Equal(new[] { "Rana", "Channel B" }, yt.Select(d => (string)d.Element("NAME")));
            // no member row: the graph holds only the related nodes
            var orphan = XDocument.Parse(Call("GetFacebookNews", "<ID>rg-2</ID><Lang>1</Lang>").Value).Root.Elements("data");
            Assert.Equal(new[] { "Page C" }, orphan.Select(d => (string)d.Element("NAME")));
        }

        [Fact]
        public void FnGetStatisticsAnswersEveryModeWithMinAndMax()
        {
            // Every statistics table is keyed by the same AUTO_ID, so each mode reads its own
            // table for st-1.
            const string A = "st-1";
            foreach (var t in new[] { "SM_TW_COUNT", "SM_TWITTER_ST", "SM_TW_RT", "SM_FB", "FB_DTL", "INST_DETAILS", "INST_MEDIA" })
                Host.Exec(SM, "DELETE FROM " + t + " WHERE AUTO_ID = @p0", A);
            // Three days of counts: day 1 (100, 10, 40), day 2 (130, 12, 45) and day 3 (125, 15,
            // 47).
            Host.Exec(SM, "INSERT INTO SM_TW_COUNT VALUES ('st-1','2026-01-01',100,10,'t',40),('st-1','2026-01-02',130,12,'t',45),('st-1','2026-01-03',125,15,'t',47)");
            // Three tweets by ann and bob at 09:10, 09:30 and 17:00; the first has an escaped link
            // as its source.
            Host.Exec(SM, "INSERT INTO SM_TWITTER_ST (TWEET_ID, AUTO_ID, USER_SCREEN_NAME, RET_COUNT, SOURCE, CREATED_AT) VALUES "
                + "('1','st-1','ann',5,'&lt;a href=\"x\"&gt;Web&lt;/a&gt;','2026-01-01 09:10'),('2','st-1','bob',2,'Phone','2026-01-01 09:30'),('3','st-1','ann',1,'Phone','2026-01-01 17:00')");
            Host.Exec(SM, "INSERT INTO SM_TW_RT (AUTO_ID, TWEET_ID, CREATED_AT) VALUES ('st-1','1','2026-01-01 10:00'),('st-1','1','2026-01-02 10:00')");
            Host.Exec(SM, "INSERT INTO SM_FB (DATA_ID, AUTO_ID, PICTURE, CREATED_TIME) VALUES ('f1','st-1','','2026-01-01 08:00')");
            Host.Exec(SM, "INSERT INTO FB_DTL (DATA_ID, AUTO_ID, LIKES, TALKING_ABOUT_COUNT, TRAN_DATE) VALUES ('f','st-1',300,20,'2026-01-01'),('f','st-1',310,25,'2026-01-02')");
            Host.Exec(SM, "INSERT INTO INST_DETAILS (AUTO_ID, FOLLOWERS_COUNT, FOLLOWING_COUNT, MEDIA_COUNT, TRAN_DATE) VALUES ('st-1',50,60,70,'2026-01-01')");
            Host.Exec(SM, "INSERT INTO INST_MEDIA (MEDIA_ID, AUTO_ID, CREATED_TIME) VALUES ('m1','st-1','2026-01-01 23:00')");

            // mode -> the Y values (for modes 10, 12-14 the X labels)
            var expected = new[] { "10,12,15", "100,130,125", "40,45,47", "300,310", "20,25", "2,1", "50", "60", "70", "ann,bob", "1,1", "9,17", "8", "23", "30,-5" };
            // Traced examples: the mode 12 labels 9 and 17 are the hours of the three tweets, with
            // the two 09 tweets sharing one label. The mode 15 values 30 and -5 are the day-to-day
            // changes 130-100 and 125-130 of the second count column. Mode 6 counts 2 Phone tweets
            // and 1 Web tweet.
            for (int mode = 1; mode <= 15; mode++)
            {
                var result = Call("fnGetStatistics", "<AutoId>st-1</AutoId><Mode>" + mode + "</Mode>");
                Assert.Equal("0", Values(result, "ErrorID").Single());
                // Modes 10 and 12 to 14 are checked by their X labels and the other modes by their
                // Y values, each list joined with commas.
                string got = string.Join(",", Values(result, mode == 10 || (mode >= 12 && mode <= 14) ? "X" : "Y"));
                // The failure message names the mode and what came back.
                Assert.True(expected[mode - 1] == got, "mode " + mode + ": " + got);
            }
            // Mode 3 charts the third count column (40, 45, 47) with the second as Z (100, 130,
            // 125). MIN and MAX are expected to be 10 and 130.
            var tweets = Call("fnGetStatistics", "<AutoId>st-1</AutoId><Mode>3</Mode>");
            Assert.Equal(new[] { "100", "130", "125" }, Values(tweets, "Z"));
            Assert.Equal("10", Values(tweets, "MIN").Single());
            Assert.Equal("130", Values(tweets, "MAX").Single());
            // The label Web is taken from the text of the escaped anchor, and Trim allows padding
            // around the labels.
            Assert.Equal(new[] { "Phone", "Web" }, Values(Call("fnGetStatistics", "<AutoId>st-1</AutoId><Mode>6</Mode>"), "X").Select(x => x.Trim()));
            Assert.Equal("100", Values(Call("fnGetStatistics", "<AutoId>st-1</AutoId><Mode>1</Mode>"), "MAX").Single());
            // Mode 15 reports its lowest change, -5, as MIN.
            Assert.Equal("-5", Values(Call("fnGetStatistics", "<AutoId>st-1</AutoId><Mode>15</Mode>"), "MIN").Single());
            // an error answers ErrorID -1 with its text (a stack trace holds < and >)
            Assert.Equal("-1", Values(Call("fnGetStatistics", "<AutoId>st-1</AutoId><Mode>99</Mode>"), "ErrorID").Single());
            Assert.Equal("-1", Values(Call("fnGetStatistics", "<AutoId>st-1</AutoId><Mode>1</Mode>", "reader", "bad"), "ErrorID").Single());
        }

        [Fact]
        public void GetTwitterSentimentsAnswersTheMonthWithItsRanges()
        {
            Host.Exec(FT, "DELETE FROM SENTIMENTS WHERE AUTO_ID = 'se-1'");
            // Dates relative to CURDATE keep the test independent of the day it runs: three TW
            // rows fall in the last three days, one TW row is 60 days old, and one FB row is
            // today.
            Host.Exec(FT, "INSERT INTO SENTIMENTS VALUES ('se-1','TW','EN',CURDATE() - INTERVAL 3 DAY,30,2.5),('se-1','TW','EN',CURDATE() - INTERVAL 2 DAY,10,-1),"
                + "('se-1','TW','EN',CURDATE() - INTERVAL 1 DAY,50,3),('se-1','TW','EN',CURDATE() - INTERVAL 60 DAY,1,-9),('se-1','FB','EN',CURDATE(),7,1)");
            // Mode 1 takes the TW rows of the month and leaves out the 60-day-old one. SUM_ALL is
            // 30, 10, 50 in two decimals and MIN is 10.00; MINS and MAXS, -1.00 and 3.00, come
            // from the score column, where the old row's -9 is excluded. MAX is expected to be
            // 100.
            var result = Call("GetTwitterSentiments", "<ID>se-1</ID><Mode>1</Mode><Lang>1</Lang>");
            Assert.Equal(new[] { "30.00", "10.00", "50.00" }, Values(result, "SUM_ALL"));
            Assert.Equal("10.00", Values(result, "MIN").Single());
            Assert.Equal("100", Values(result, "MAX").Single());
            Assert.Equal("-1.00", Values(result, "MINS").Single());
            Assert.Equal("3.00", Values(result, "MAXS").Single());
            // Mode 2 reads the FB row. Mode 3 is unknown and answers ErrorID -1.
            Assert.Equal(new[] { "7.00" }, Values(Call("GetTwitterSentiments", "<ID>se-1</ID><Mode>2</Mode><Lang>1</Lang>"), "SUM_ALL"));
            Assert.Equal("-1", Values(Call("GetTwitterSentiments", "<ID>se-1</ID><Mode>3</Mode><Lang>1</Lang>"), "ErrorID").Single());
        }

        [Fact]
        public void FnGetRetweetsAnswersTheRetweetsOfTheDay()
        {
            Host.Exec(SM, "DELETE FROM SM_TW_RT WHERE AUTO_ID = 'rt-1'");
            Host.Exec(SM, "INSERT INTO SM_TW_RT (AUTO_ID, TWEET_ID, FL, RT_SCREEN_NAME, RT_NAME, RT_PICTURE, TWEET, CREATED_AT) VALUES "
                + "('rt-1','9','12','zed','Zed & Co','z.jpg','RT <3 hi','2026-02-01 08:05'),('rt-1','9','3','amy','Amy','a.jpg','RT yo','2026-02-02 08:05')");
            // Only the row created on the requested date, 2026-02-01, comes back.
            var result = Host.Soap("Main.asmx", "fnGetRetweets", "<RetweetObj><AutoId>rt-1</AutoId><Date>2026-02-01</Date></RetweetObj>", Host.Header("reader"));
            var rec = result.Descendants("RECORD").Single();
            // The record's child elements come in a fixed order: time, name, text, FL, screen name
            // and picture.
            Assert.Equal(new[] { "2026-02-01 08:05", "Zed & Co", "RT <3 hi", "12", "zed", "z.jpg" }, rec.Elements().Select(e => e.Value));
        }

        [Fact]
        public void FnGetPhotosMenuShowsOnlyTheSourcesThatHavePhotos()
        {
            Host.Exec(SM, "DELETE FROM INST_MEDIA WHERE AUTO_ID IN ('pm-1','pm-2')");
            Host.Exec(SM, "DELETE FROM SM_FB WHERE AUTO_ID IN ('pm-1','pm-2')");
            // pm-1 has Instagram media and a Facebook row with an empty picture; pm-2 has only a
            // Facebook picture.
            Host.Exec(SM, "INSERT INTO INST_MEDIA (MEDIA_ID, AUTO_ID) VALUES ('m','pm-1')");
            Host.Exec(SM, "INSERT INTO SM_FB (DATA_ID, AUTO_ID, PICTURE) VALUES ('d','pm-2','p.jpg'),('e','pm-1','')");
            // Only a source with a picture or media appears, and in both answers it sits between
            // "All" and "Katagogi".
            Assert.Equal(new[] { "All", "Instagram", "Katagogi" }, Values(Call("fnGetPhotosMenu", "<AutoId>pm-1</AutoId>"), "VALUE"));
            Assert.Equal(new[] { "All", "Facebook", "Katagogi" }, Values(Call("fnGetPhotosMenu", "<AutoId>pm-2</AutoId>"), "VALUE"));
        }
    }
}
