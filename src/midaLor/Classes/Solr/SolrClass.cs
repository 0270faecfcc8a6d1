/*
 * Moves person and request records between a database, an HTTP JSON search endpoint and Solr
 * indexes, with the Solr work done through static SolrHelper calls. fnPushData looks up incoming
 * SolrRequest items by UNIQUEID at a configured URL, copies back the IDs of items already indexed,
 * and bulk-inserts what is left. fnGetIndex initializes SolrHelper for SolrRequest from an index
 * id held in config. GetPeopleSearch turns a configured database view into a JSON object with a
 * PeopleSRC array, the key that fnAddBulk, fnDelete and fnUpdateLSN deserialize as People_Searchs
 * to index, remove or flag those rows. Most bool methods trace an exception and return false
 * rather than throw.
 */
using evmeNia;
using midaLor.Classes.Solr.Model;
using Newtonsoft.Json;
using OA.DB;
using SolrNet;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace midaLor.Classes.Solr
{
    /// <summary>
    /// Body of the JSON search response read by fnPushData through HadoopResp.response; the
    /// lowercase property names are the JSON keys they bind to.
    /// </summary>
    public class HadoopRespBody
    {

        private int numFound1;
        private int start1;

        private List<HDocs> docs1;

        public int numFound
        {
            get { return numFound1; }
            set { numFound1 = value; }
        }
        public int start
        {
            get { return start1; }
            set { start1 = value; }
        }
        /// <summary>
        /// Can be null when the response has no docs array; fnPushData then throws inside its try
        /// and falls back to pushing its input unfiltered.
        /// </summary>
        public List<HDocs> docs
        {
            get { return docs1; }
            set { docs1 = value; }
        }

    }

    public class HadoopParams
    {
        private string fl1;
        private string q1;
        private string wt1;

        public string fl
        {
            get { return fl1; }
            set { fl1 = value; }
        }
        public string q
        {
            get { return q1; }
            set { q1 = value; }
        }
        public string wt
        {
            get { return wt1; }
            set { wt1 = value; }
        }
    }

    /// <summary>
    /// One matched index document; fnPushData matches requests on UNIQUEID and copies ID back onto
    /// them.
    /// </summary>
    public class HDocs
    {
        private long id;
        private string szUNIQUEID;
        public long ID
        {
            get { return id; }
            set { id = value; }
        }

        public string UNIQUEID
        {
            get { return szUNIQUEID; }
            set { szUNIQUEID = value; }
        }
    }

    public class SolrClass
    {
        /// <summary>
        /// Only fnPushData uses this instance, for DecodeFormFieldData; the static methods create
        /// their own Common where needed.
        /// </summary>
        public Common objCommon = new Common();
        /// <summary>
        /// Returns true only when a non-empty list reached AddBulkToDbIndex without throwing. An
        /// exception from that call is not caught here, so it escapes to the caller.
        /// </summary>
        public bool fnPushData(List<SolrRequest> ListSolr, int nSMType)
        {
            var json = new JavaScriptSerializer().Serialize(ListSolr);
            System.Web.HttpContext.Current.Trace.Warn("fnPushData,ListSolr Request=" + json);
            bool isInsertedInSearch = false;

            System.Web.HttpContext.Current.Trace.Warn("fnPushData");
            List<SolrRequest> _ListSolr = new List<SolrRequest>();




            string proxy = System.Configuration.ConfigurationSettings.AppSettings["proxy"];
            string UserName = System.Configuration.ConfigurationSettings.AppSettings["USER"];
            string Password = System.Configuration.ConfigurationSettings.AppSettings["PASS"];

            string uniqueIds = "";

            List<SolrRequest> lstRes = new List<SolrRequest>();
            List<ISolrQuery> queries = null;
            List<SolrQueryByField> queriesByField = null;

            queries = new List<ISolrQuery>();
            queriesByField = new List<SolrQueryByField>();
            string szqry = "";
            // An empty input skips the lookup entirely, and the count check below then returns
            // false.
            if (ListSolr.Count > 0)
            {

                // Builds two forms of the ids, skipping items whose UNIQUEID is null or empty. For
                // example, ids A and B give uniqueIds "A,B" and szqry "UNIQUEID:A OR UNIQUEID:B".
                foreach (var item in ListSolr)
                {
                    if (uniqueIds != "" && uniqueIds != null)
                    {
                        if (item.UNIQUEID != "" && item.UNIQUEID != null)
                        {
                            uniqueIds = uniqueIds + "," + item.UNIQUEID;
                            szqry = szqry + " OR " + "UNIQUEID" + ":" + item.UNIQUEID;
                        }
                    }
                    else
                    {

                        if (item.UNIQUEID != "" && item.UNIQUEID != null)
                        {
                            uniqueIds = item.UNIQUEID;
                            szqry = "UNIQUEID" + ":" + item.UNIQUEID;
                        }
                    }
                }

                // If anything in this block throws, ListSolr keeps the caller's list, so every
                // original item is bulk-inserted without filtering.
                try
                {
                    string[] UniqueIds;
                    UniqueIds = uniqueIds.Split(',');

                    string szHadoopUrl = System.Configuration.ConfigurationManager.AppSettings["HADOOP_UNIQUEID"];

                    // The raw OR query is substituted first, so the decoding below also applies to
                    // the inserted criteria.
                    szHadoopUrl = szHadoopUrl.Replace("%CRITERIA%", szqry);

                    // The decoded string replaces the URL, and that decoded form is what gets
                    // requested.
                    szHadoopUrl = objCommon.DecodeFormFieldData(ref szHadoopUrl);

                    System.Web.HttpContext.Current.Trace.Write("fnPushData,szHadoopUrl ", szHadoopUrl);

                    HttpWebRequest httpWebRequest = null;
                    string result = "";
                    httpWebRequest = WebRequest.Create(szHadoopUrl) as HttpWebRequest;
                    using (HttpWebResponse response = httpWebRequest.GetResponse() as HttpWebResponse)
                    {
                        StreamReader readStream = new StreamReader(response.GetResponseStream());
                        result = readStream.ReadToEnd();
                    }
                    HadoopResp objHRes = null;
                    objHRes = (HadoopResp)Newtonsoft.Json.JsonConvert.DeserializeObject(result, typeof(HadoopResp));

                    List<HDocs> ditem = new List<HDocs>();
                    HadoopRespBody resObj = new HadoopRespBody();
                    resObj = objHRes.response;
                    ditem = resObj.docs;
                    var js = new JavaScriptSerializer().Serialize(ditem);
                    System.Web.HttpContext.Current.Trace.Warn("fnPushData,SolrSelect Response=" + js);

                    // Walks the split ids in order. A duplicate UNIQUEID appears twice and each
                    // time resolves to the first request with that id, so that request can be
                    // added twice.
                    for (int i = 0; i < UniqueIds.Length; i++)
                    {

                        var objIndexedDoc = ditem.Find(x => x.UNIQUEID == UniqueIds[i]);
                        if (objIndexedDoc != null)
                        {
                            var objSolrRequest = ListSolr.Find(x => x.UNIQUEID == UniqueIds[i]);
                            // Writes the indexed document's ID onto the caller's SolrRequest
                            // object, so the caller sees the change whether or not the item is
                            // kept.
                            objSolrRequest.ID = objIndexedDoc.ID;

                            // When nSMType is 4, a request already in the index is dropped. Any
                            // other type keeps it, now carrying the existing ID.
                            if (nSMType != 4)
                            {
                                _ListSolr.Add(objSolrRequest);
                            }
                            else
                            {
                                System.Web.HttpContext.Current.Trace.Warn("fnPushData , Id from SOlr", objIndexedDoc.ID.ToString() + " Not Inserted again");
                            }

                        }
                        else
                        {
                            // Not found in the response, so it is added as a new document.
                            var objSolrRequest = ListSolr.Find(x => x.UNIQUEID == UniqueIds[i]);
                            _ListSolr.Add(objSolrRequest);

                        }

                    }
                    // Only items that had a UNIQUEID reach _ListSolr, so items without one are
                    // dropped here once the lookup succeeds.
                    ListSolr = new List<SolrRequest>();
                    ListSolr = _ListSolr;
                    string jsonFiltered = new JavaScriptSerializer().Serialize(ListSolr);
                    System.Web.HttpContext.Current.Trace.Warn("fnPushData,ListSolr =" + jsonFiltered);
                    System.Web.HttpContext.Current.Trace.Warn("SolrSelect,ListSolr.count", ListSolr.Count().ToString());
                }
                catch (Exception ex)
                {
                    System.Web.HttpContext.Current.Trace.Warn("SolrHelper.SolrSelect,Exception", ex.ToString());
                }

            }

            if (ListSolr != null && ListSolr.Count > 0)
            {
                 System.Web.HttpContext.Current.Trace.Warn("fnPushData,ListSolr.Count=" + ListSolr.Count);
                // AddBulkToDbIndex rethrows after tracing. Because this call sits outside the try,
                // isInsertedInSearch is never set on failure.
                AddBulkToDbIndex(ListSolr);
                isInsertedInSearch = true;

            }
            else
            {
                 System.Web.HttpContext.Current.Trace.Warn("fnPushData,ListSolr is null");
            }


            return isInsertedInSearch;

        }


        /// <summary>
        /// Reads an index id from the app setting named szIndex, loads that index's rows through
        /// Helper, and initializes SolrHelper for SolrRequest with the first row's INDEX_URL.
        /// Returns true only if that initialization ran.
        /// </summary>
        public static bool fnGetIndex(string szIndex)
        {
            int nSolrIndexID = 0;
            bool isIndexExisted = false;
            System.Web.HttpContext.Current.Trace.Warn("fnGetIndex");
            List<SolrIndexes> objLstSolrIndexes = null;
            try
            {
                if ((System.Configuration.ConfigurationManager.AppSettings[szIndex]) != null)
                {
                    // A missing or empty setting leaves the id at 0. A non-numeric value throws
                    // FormatException, which the catch turns into false.
                    if ((System.Configuration.ConfigurationManager.AppSettings[szIndex].ToString()) != "")
                        nSolrIndexID = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings[szIndex].ToString());

                }

                System.Web.HttpContext.Current.Trace.Warn("fnGetIndex, nSolrIndexID=" + nSolrIndexID);

                objLstSolrIndexes = Helper.GetSolrIndexesList(nSolrIndexID);

                if (objLstSolrIndexes != null && objLstSolrIndexes.Count > 0)
                {
                    SolrRequest _DnsSolrRequest = new SolrRequest();

                    // Only the first index row is used when several come back.
                    SolrHelper.InitializeSolr<SolrRequest>(_DnsSolrRequest, objLstSolrIndexes[0].INDEX_URL);

                    isIndexExisted = true;
                }

            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn("fnGetIndex,exception=" + ex.ToString());
                isIndexExisted = false;
            }

            return isIndexExisted;


        }

        /// <summary>
        /// Sends the whole list to Solr in one bulk call. Null or empty lists are a no-op, and
        /// failures are traced and then rethrown.
        /// </summary>
        public static void AddBulkToDbIndex(List<SolrRequest> ListSolrNews)
        {
            System.Web.HttpContext.Current.Trace.Warn("AddBulkToDbIndex");
            try
            {
                if (ListSolrNews != null && ListSolrNews.Count > 0)
                {
                    SolrHelper.SolrBulkInsert<SolrRequest>(ListSolrNews);
                }

            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn("AddBulkToDbIndex,Exception=" + ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Runs the VW_PEOPLE_SEARCH query from the queries file and returns every row as
        /// {"PeopleSRC":[{col:value,...},...]}, with every value written as a JSON string. An XML
        /// copy of the same rows is built alongside and parsed at the end.
        /// </summary>
        public static String GetPeopleSearch()
        {

            string szGetPeopleSearchFromDB = "";
            string szSearchDeltaData = "";
            string q2 = "";
            string szConnString = "";
            int nDBType = 0;
            string szXPathPeopleSearchResult = "<People_Searchs>%Results%</People_Searchs>";
            string QueriesFilePath = ConfigurationManager.AppSettings["evmeNiaQueriesFilePath"];
            int j = 0, bcnt = 0, fcnt = 0, recCnt = 0;
            bool status = false;

            string col, value = "";
            StringBuilder sbone = new StringBuilder();
            int nMortalitiesCache = 0;
            if ((System.Configuration.ConfigurationManager.AppSettings["MORTALITIES_CACHE"]) != null)
            {
                try
                {
                    nMortalitiesCache = int.Parse(System.Configuration.ConfigurationManager.AppSettings["MORTALITIES_CACHE"]);
                }
                catch (Exception ex)
                {
                }

            }

            szConnString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            // Read outside the try, so a missing or non-numeric engine setting throws out of this
            // method.
            nDBType = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            DateTime dt2;
            dt2 = DateTime.Today.AddDays(-2);
            string szSearchDate = dt2.ToShortDateString();

            szGetPeopleSearchFromDB = Common.GetQueryFromXML(QueriesFilePath, "VW_PEOPLE_SEARCH");
            System.Web.HttpContext.Current.Trace.Warn("PEOPLE SEARCH", szGetPeopleSearchFromDB);
            DBReader drDBReader = null;

            StringBuilder jsBody = new StringBuilder();
            jsBody.Append("{\"PeopleSRC\":[");
            try
            {
                drDBReader = new DBReader(nDBType, szConnString, false, szGetPeopleSearchFromDB, 0);

                fcnt = drDBReader.FieldCount;
                // RecordsCount is used only to decide which row is the last one, so that row gets
                // no trailing comma.
                bcnt = drDBReader.RecordsCount;

                while (drDBReader.Read())
                {
                    sbone.Append("<People_Search>");
                    jsBody.Append("{");
                    for (j = 0; j < fcnt; ++j)
                    {
                        col = drDBReader.GetName(j);
                        value = drDBReader.GetValue(j).ToString();
                        sbone.Append("<" + col + ">" + System.Security.SecurityElement.Escape(value) + "</" + col + ">");
                        // Each column becomes a quoted, escaped JSON string whatever its database
                        // type. For example, column NAME with value Ann "B" gives "NAME":"Ann
                        // \"B\"".
                        jsBody.Append((j == 0 ? "" : ",") + "\"" + col + "\":" + JsonConvert.ToString(value));
                    }
                    sbone.Append("</People_Search>");
                    // With bcnt 2, row 0 closes with "}," and row 1 with "}", giving a valid
                    // array.
                    if (recCnt == bcnt - 1)
                        jsBody.Append("}");
                    else
                        jsBody.Append("},");
                    ++recCnt;
                }

                status = true;
                szSearchDeltaData = sbone.ToString();
            }
            catch (System.Exception exc)
            {
                System.Web.HttpContext.Current.Trace.Warn("PEOPLE SEARCH", exc.ToString());
                status = false;

            }
            finally
            {
                if (drDBReader != null)
                    drDBReader.Close();
            }
            string result = Common.GetResponseResult(status.ToString(), q2);
            szXPathPeopleSearchResult = szXPathPeopleSearchResult.Replace("%Results%", szSearchDeltaData);
            jsBody.Append("]}");

            System.Web.HttpContext.Current.Trace.Warn("PEOPLE SEARCH", szXPathPeopleSearchResult);
            // The XML copy is only parsed, never returned; its values are escaped, so LoadXml reads
            // any row.
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            xmldoc.LoadXml(szXPathPeopleSearchResult);
            return jsBody.ToString();
        }


        /// <summary>
        /// Maps each PeopleSRC entry to a SolrNews document and bulk-inserts them. Returns false on
        /// empty input or on any exception, including a null PeopleSRC.
        /// </summary>
        public static bool fnAddBulk(string json)
        {
            bool isInsertedInSearch = false;
            try
            {
                List<SolrNews> ListSolr = new List<SolrNews>();
                People_Searchs lstSrcs = new People_Searchs();
                lstSrcs = JsonConvert.DeserializeObject<People_Searchs>(json);

                foreach (var item in lstSrcs.PeopleSRC)
                {


                    SolrNews _SolrNews = new SolrNews();
                    // Maps AUTO_ID to ROW_ID, AUTO_ID1 to CABINETID, AUTO_ID2 to DOCNO as text,
                    // CN1 to CN_L0, CN to CN_L3 and NAME to DOC_CONTENTS; the remaining fields
                    // keep their names.
                    _SolrNews = new SolrNews
                    {
                        ROW_ID = item.AUTO_ID,
                        FIND_SOURCE = item.SRC,
                        CABINETID = item.AUTO_ID1,
                        DOCNO = item.AUTO_ID2.ToString(),
                        URLVALUE = item.IMAGE_URL,
                        CN_L0 = item.CN1,
                        CN_L3 = item.CN,
                        DOC_CONTENTS = item.NAME,
                        TWITTER = item.TWITTER,
                        FACEBOOK = item.FACEBOOK,
                        EMAIL = item.EMAIL,
                        SM_SEARCH = item.SM_SEARCH,
                        CO_DISPLAY = item.CO_DISPLAY,
                        IS_PRIVATE = item.IS_PRIVATE,
                        DOB = item.DOB,
                        GENDER_ID = item.GENDER_ID,
                        SPOUSE_NAME = item.SPOUSE_NAME
                    };
                    ListSolr.Add(_SolrNews);
                }


                if (ListSolr != null && ListSolr.Count > 0)
                {
                    SolrHelperUsage.AddBulkToDnsDbIndex(ListSolr);
                    isInsertedInSearch = true;

                }
            }
            catch (Exception ex)
            {
                System.Web.HttpContext.Current.Trace.Warn(ex.ToString());
                isInsertedInSearch = false;
            }
            return isInsertedInSearch;
        }


        /// <summary>
        /// For each entry, looks up the indexed document whose DOCNO equals AUTO_ID2 and deletes it
        /// with the query DOCNO:&lt;value&gt;. Entries with no match are skipped without error.
        /// </summary>
        public static bool fnDelete(string json)
        {
            string DocNo = "";
            string q2 = "";
            bool isRecordDeleted = false;
            try
            {
                People_Searchs lstSrcs = new People_Searchs();
                lstSrcs = JsonConvert.DeserializeObject<People_Searchs>(json);
                foreach (var item in lstSrcs.PeopleSRC)
                {
                    DocNo = item.AUTO_ID2.ToString();
                    q2 = "DOCNO:" + DocNo;
                    List<SolrNews> ListSolr = new List<SolrNews>();
                    SolrNews _SolrNews = new SolrNews();
                    // The lookup is a quoted DOCNO field query, and only the first match is passed
                    // to SolrDelete.
                    ListSolr = SolrHelperUsage.SelectFromIndex(DocNo);
                    if (ListSolr.Count > 0)
                    {
                        _SolrNews = ListSolr[0];
                        SolrHelper.SolrDelete<SolrNews>(_SolrNews, q2);
                    }
                    // Set once any entry is processed, whether or not it matched. An exception
                    // partway through returns false, but deletions already sent stay done.
                    isRecordDeleted = true;
                }
            }
            catch (System.Exception exc)
            {
                System.Web.HttpContext.Current.Trace.Warn(exc.ToString());
                isRecordDeleted = false;
            }
            return isRecordDeleted;
        }

        /// <summary>
        /// Collects the entries' AUTO_IDs into a comma list, puts them in place of %AUTO_ID% in the
        /// UPDATE_LSN_IS_HDP command, and runs it once. Returns true if the command executed.
        /// </summary>
        public static bool fnUpdateLSN(string json)
        {
            StringBuilder sb = new StringBuilder();
            Common objCommon = new Common();
            string szSQLCommandText = "";
            string q2 = "";
            string connectionString = "";

            string QueriesFilePath = ConfigurationManager.AppSettings["evmeNiaQueriesFilePath"];
            int dbEngine = 0;
            bool status = false;
            int nMortalitiesCache = 0;
            if ((System.Configuration.ConfigurationManager.AppSettings["MORTALITIES_CACHE"]) != null)
            {
                try
                {
                    nMortalitiesCache = int.Parse(System.Configuration.ConfigurationManager.AppSettings["MORTALITIES_CACHE"]);
                }
                catch (Exception ex)
                {
                }

            }

            connectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            dbEngine = Int32.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);
            DBAccess objDBAccess = null;
            try
            {
                People_Searchs lstSrcs = new People_Searchs();

                lstSrcs = JsonConvert.DeserializeObject<People_Searchs>(json);
                foreach (var item in lstSrcs.PeopleSRC)
                {
                    long nAutoId;
                    // Each AUTO_ID must parse as a long under invariant culture, and it is
                    // re-formatted before use, so only plain integers go into the SQL text. One
                    // bad value aborts the whole update with false.
                    if (!long.TryParse(Convert.ToString(item.AUTO_ID, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out nAutoId))
                        throw new FormatException("AUTO_ID is not a valid number.");
                    q2 = q2 + nAutoId.ToString(CultureInfo.InvariantCulture) + ",";
                }

                szSQLCommandText = Common.GetQueryFromXML(QueriesFilePath, "UPDATE_LSN_IS_HDP");
                // Drops the trailing comma: ids 12 and 40 give "12,40". With no entries q2 is
                // empty, Remove(-1) throws, and the method returns false without running anything.
                q2 = q2.Remove(q2.Length - 1);
                szSQLCommandText = szSQLCommandText.Replace("%AUTO_ID%", q2);
                objDBAccess = new DBAccess(dbEngine, connectionString);
                objDBAccess.ExecCommand(szSQLCommandText);
                status = true;
            }
            catch (System.Exception exc)
            {
                System.Web.HttpContext.Current.Trace.Warn(exc.ToString());
                status = false;
            }
            finally
            {
                if (objDBAccess != null)
                {
                    // Runs in finally, so the connection object is disposed and cleaned up even
                    // when the command fails.
                    objDBAccess.Dispose();
                    objDBAccess.CleanUp();
                }
            }
            return status;

        }


    }

}
/// <summary>
/// Static wrappers around SolrHelper for SolrNews documents, used by SolrClass's bulk add and
/// delete paths.
/// </summary>
public class SolrHelperUsage
{
    public SolrHelperUsage()
    {
    }


    /// <summary>
    /// Bulk-inserts SolrNews documents. Null or empty lists do nothing, and failures propagate to
    /// the caller.
    /// </summary>
    public static void AddBulkToDnsDbIndex(List<SolrNews> ListSolrNews)
    {

        try
        {
            if (ListSolrNews != null && ListSolrNews.Count > 0)
            {
                SolrHelper.SolrBulkInsert<SolrNews>(ListSolrNews);
            }

        }
        catch (Exception ex)
        {
            throw ex;
        }
    }


    /// <summary>
    /// Deletes only when solrQuery is non-empty; otherwise the call does nothing.
    /// </summary>
    public static void DeleteDnsDbIndex(string solrQuery, Object ColID)
    {
        try
        {
            if (solrQuery != null && solrQuery != "")
                SolrHelper.SolrDelete<Object>(ColID, solrQuery);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Returns the SolrNews documents whose DOCNO equals userSearch. The value is sent as a quoted
    /// field match inside one AND criteria group.
    /// </summary>
    public static List<SolrNews> SelectFromIndex(string userSearch)
    {

        string q1 = userSearch;
        List<ISolrQuery> queries = null;
        List<SolrQueryByField> queriesByField = null;

        List<SolrNews> lstSN = new List<SolrNews>();
        queries = new List<ISolrQuery>();
        queriesByField = new List<SolrQueryByField>();
        // When userSearch is null or empty, no criteria are added and SolrSelect receives an empty
        // query list.
        if (!string.IsNullOrEmpty(q1))
        {
            queriesByField.Add(new SolrQueryByField("DOCNO", q1) { Quoted = true });
            queries.Add(new SolrMultipleCriteriaQuery(queriesByField, "AND"));
        }
        lstSN = SolrHelper.SolrSelect<SolrNews>(lstSN, queries);

        return lstSN;
    }

}
