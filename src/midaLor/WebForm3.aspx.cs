/*
 * On each load, builds a DataRequest holding one sample record, writes it out as JSON and posts it
 * to the InsertData endpoint under the solrRest base address from configuration. Transport or HTTP
 * errors are caught and written to the trace. GetImages separately runs a query loaded by name and
 * returns the first column of every row as an ArrayList. Both the database engine and the
 * connection string come from app settings read when the page object is built.
 */
using evmeNia.Classes;
using OA.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using static midaLor.WebForm2;

namespace midaLor
{
    public partial class WebForm3 : System.Web.UI.Page
    {
        /// <summary>
        /// Read when each page instance is created; int.Parse throws if the setting is missing or
        /// not a number, so the page fails before Page_Load.
        /// </summary>
        private int ndbEngine = int.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);
        private string szConnection = ConfigurationManager.AppSettings["FTUsersConnectionString"];

        protected void Page_Load(object sender, EventArgs e)
        {
            CallSolr();
        }
        public ArrayList GetImages()
        {
            ArrayList lstImages = new ArrayList();

            string szQuery = CONF.GetQueryFromXML("SELECT_SM_PHOTOS_COPY");

            DBReader odbr = new DBReader(ndbEngine, szConnection, false, szQuery);

            // Only column 0 of each row is kept, whatever else the query returns.
            while (odbr.Read())
            {
                lstImages.Add(odbr.GetString(0));
            }
            odbr.Close();
            odbr.Dispose();


            return lstImages;

        }
    
        public void CallSolr()
        {


            DataRequest obj = new DataRequest();
            obj.SM_Type = "1";
            obj.AutoId = "13042";
            obj.FunctionId = "902";
            obj.QueueId = "515";



            List<SolrInsertRecord> objList = new List<SolrInsertRecord>();
            SolrInsertRecord objRecord = new SolrInsertRecord();

            objRecord.ACCOUNT_USER_ID = "Testuser";
            objRecord.AUTO_ID = 13042;
            // Two separate DateTime.Now calls, so the two times can differ slightly; both are
            // local time.
            objRecord.CREATED_AT = DateTime.Now;
            objRecord.TIME_STAMP = DateTime.Now;
            // One string holding two links joined by a comma, not a list.
            objRecord.VIDEO_URL = ("https://www.youtube.com/watch?v=ZsAgmUxZ0TI,https://twitter.com/sampleaccount/status/825030145304035328/video/1");

            objList.Add(objRecord);
            obj.objList = objList;

            //create a MemoryStream and write the data Contract into the stream using the .NET Built in Data Contract Serialization. 

            var serializer = new DataContractJsonSerializer(typeof(DataRequest));
            MemoryStream stream1 = new MemoryStream();
            string szJson = Encoding.UTF8.GetString(stream1.ToArray(), 0, (int)stream1.Length);

            serializer = new DataContractJsonSerializer(typeof(DataRequest));
            stream1 = new MemoryStream();
            // DataRequest has no data-contract attributes, so every public read/write property is
            // written under its own name; DateTime values use this serializer's Date(...) form
            // rather than ISO 8601.
            serializer.WriteObject(stream1, obj);
            szJson = Encoding.UTF8.GetString(stream1.ToArray(), 0, (int)stream1.Length);

            WebClient clientService = new WebClient();
            clientService.Headers[HttpRequestHeader.ContentType] = "application/json";
            clientService.Encoding = System.Text.Encoding.UTF8;
            try
            {

                // WebClient throws on a non-success status, which lands in the catch; the response
                // body is not used.
                string strResponse = clientService.UploadString(ConfigurationManager.AppSettings["solrRest"] + "InsertData", "POST", szJson);


            }
            catch (Exception exc)
            {

                System.Web.HttpContext.Current.Trace.Warn("inside SendSMS , exception=" + exc.ToString());
            }


        }



    }

}
