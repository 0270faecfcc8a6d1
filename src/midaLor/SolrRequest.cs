/*
 * Defines the record that is mapped onto search-index fields and the request that wraps a batch of
 * those records with string parameters for a later JSON post. Also holds a page that, on load,
 * builds two sample index requests whose PIC_URL holds space-separated photo ids, plus two photo
 * lists, and runs PushSM. For each request, PushSM takes the photos sharing its UniqueId, looks up
 * a replacement photo with the same UrlExternal, and for each hit calls SwapListId with the old
 * and new ids. The ids it collects are written back into the request objects in the caller's list,
 * in place.
 */
using System;
using System.Collections.Generic;
using SolrNet.Attributes;


namespace midaLor
{
    /// <summary>
    /// Each property is bound to the index field named in its attribute; the name, not the
    /// property, decides where the value lands. Unset int and DateTime properties go out as 0 and
    /// DateTime.MinValue, not as absent.
    /// </summary>
    public class SolrInsertRecord
    {
        #region Properties 
        [SolrField("ID")]
        public long ID { get; set; }


        [SolrField("SRC_ID")]
        public string SRC_ID { get; set; }


        [SolrField("STATUS_ID")]
        public int STATUS_ID { get; set; }


        [SolrField("SCREEN_NAME")]
        public string SCREEN_NAME { get; set; }

        [SolrField("TITLE")]
        public string TITLE { get; set; }

        [SolrField("POST")]
        public string POST { get; set; }

        [SolrField("SRC_CREATED_AT")]
        public string SRC_CREATED_AT { get; set; }

        [SolrField("CREATED_AT")]
        public DateTime CREATED_AT { get; set; }

        [SolrField("TIME_STAMP")]
        public DateTime TIME_STAMP { get; set; }

        [SolrField("USER_NAME")]
        public string USER_NAME { get; set; }

        [SolrField("AUTO_ID")]
        public int AUTO_ID { get; set; }

        [SolrField("DISPLAY_NAME")]
        public string DISPLAY_NAME { get; set; }

        [SolrField("DISPLAY_NAME_AR")]
        public string DISPLAY_NAME_AR { get; set; }

        [SolrField("PROFILE_PIC")]
        public string PROFILE_PIC { get; set; }

        [SolrField("LON")]
        public string LON { get; set; }

        [SolrField("LAT")]
        public string LAT { get; set; }

        [SolrField("LOCATION")]
        public string LOCATION { get; set; }

        [SolrField("ACCOUNT_USER_ID")]
        public string ACCOUNT_USER_ID { get; set; }

        [SolrField("FAV_COUNT")]
        public int FAV_COUNT { get; set; }

        [SolrField("RET_COUNT")]
        public int RET_COUNT { get; set; }

        [SolrField("SOURCE")]
        public string SOURCE { get; set; }
       
        [SolrField("RT_ST_ID")]
        public string RT_ST_ID { get; set; }

        [SolrField("ORG_TWEET_ID")]
        public string ORG_TWEET_ID { get; set; }

        [SolrField("TYPE_ID")]
        public int TYPE_ID { get; set; }

        [SolrField("ORG_TWEET_STS")]
        public string ORG_TWEET_STS { get; set; }

        [SolrField("IN_REP_SCR")]
        public string IN_REP_SCR { get; set; }

        [SolrField("IN_REP_USRID")]
        public string IN_REP_USRID { get; set; }

        [SolrField("IN_REP_STS")]
        public string IN_REP_STS { get; set; }

        [SolrField("POST_URL")]
        public string POST_URL { get; set; }

        [SolrField("SENT_SCORE")]
        public string SENT_SCORE { get; set; }

        [SolrField("LANGUAGE")]
        public string LANGUAGE { get; set; }

        [SolrField("SM_TYPE")]
        public int SM_TYPE { get; set; }

        [SolrField("QUEUE_ID")]
        public string QUEUE_ID { get; set; }

        /// <summary>
        /// Marked as the unique key instead of a plain field, so adding a record whose UNIQUEID
        /// already exists in the index replaces that document rather than adding a second one.
        /// </summary>
        [SolrUniqueKey("UNIQUEID")]
        public string UNIQUEID { get; set; }

        [SolrField("COL1")]
        public string COL1 { get; set; }

        [SolrField("COL2")]
        public string COL2 { get; set; }

        [SolrField("COL3")]
        public string COL3 { get; set; }

        [SolrField("COL4")]
        public string COL4 { get; set; }

        [SolrField("COL_DT1")]
        public string COL_DT1{ get; set; }

        [SolrField("COL_DT2")]
        public string COL_DT2{ get; set; }

        [SolrField("COL_INT1")]
        public string COL_INT1{ get; set; }

        [SolrField("COL_INT2")]
        public string COL_INT2{ get; set; }

        [SolrField("PIC_URL")]
        public string PIC_URL { get; set; }

        [SolrField("VIDEO_URL")]
        public string VIDEO_URL{ get; set; }

        [SolrField("USER_MENTIONS")]
        public string USER_MENTIONS{ get; set; }

        [SolrField("URL_MENTIONS")]
        public string URL_MENTIONS{ get; set; }

        [SolrField("MEDIA_MENTIONS")]
        public string MEDIA_MENTIONS{ get; set; }

        [SolrField("HASHTAG_MENTIONS")]
        public string HASHTAG_MENTIONS{ get; set; }

    
        #endregion

    }
    /// <summary>
    /// Every parameter except the record list is carried as a string, so numeric values such as the
    /// queue id are formatted by the caller.
    /// </summary>
    public class DataRequest
    {
        #region Properties
        public List<SolrInsertRecord> objList
        {
            get;
            set;
        }
         
        public string SM_Type
        {
            get;
            set;
        }
        public string AutoId
        {
            get;
            set;
        }
        public string QueueId
        {
            get;
            set;
        }
        public string FunctionId { get; set; }
        #endregion
    }
   
    public partial class WebForm4 : System.Web.UI.Page
    {
      
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both sample requests start with the same three ids; only the first has photos with a
            // matching UniqueId.
            List<midaLor.Classes.Solr.Model.SolrRequest> objListSolr = new List<midaLor.Classes.Solr.Model.SolrRequest>();
            midaLor.Classes.Solr.Model.SolrRequest obj = new midaLor.Classes.Solr.Model.SolrRequest();
            obj.UNIQUEID = "testuser";
            obj.PIC_URL = "123 456 789";
            objListSolr.Add(obj);


            obj = new midaLor.Classes.Solr.Model.SolrRequest();
            obj.UNIQUEID = "testuser1";
            obj.PIC_URL = "123 456 789";
            objListSolr.Add(obj);




            // Three photos for the first request, one per id in its PIC_URL, each with a distinct
            // UrlExternal.
            List<SMPhotos> objList = new List<SMPhotos>();
            SMPhotos obj1 = new SMPhotos();
            obj1.UniqueId = "testuser";
            obj1.Id = "123";
            obj1.UrlExternal = "facebook.com";
            objList.Add(obj1);
            obj1 = new SMPhotos();
            obj1.UniqueId = "testuser";
            obj1.Id = "456";
            obj1.UrlExternal = "facebook1.com";
            objList.Add(obj1);

            obj1 = new SMPhotos();
            obj1.UniqueId = "testuser";
            obj1.Id = "789";
            obj1.UrlExternal = "facebook2.com";
            objList.Add(obj1);


            // The replacement list: its single photo shares UrlExternal with the photo whose Id is
            // 123 and carries the new Id 147.
            List<SMPhotos> objPhotos = new List<SMPhotos>();
            SMPhotos objNew = new SMPhotos();
            objNew.UniqueId = "testuser";
            objNew.Id = "147";
            objNew.UrlExternal = "facebook.com";
            objPhotos.Add(objNew);
            // With this data exactly one SwapListId call is made, old id 123 and new id 147; the
            // second request finds no photos and keeps its PIC_URL.
            PushSM(objList, objPhotos, ref objListSolr);
        }
        /// <summary>
        /// Requests are changed through their own objects, so the caller sees the new PIC_URL
        /// values in its list.
        /// </summary>
        public void PushSM(List<SMPhotos> objList, List<SMPhotos> objPhotos, ref List<midaLor.Classes.Solr.Model.SolrRequest> objListSolr)
        {


            // One exception stops the whole run; requests handled before it keep their updated
            // PIC_URL, later ones are left as they were.
            try
            {
                foreach (var objSolr in objListSolr)
                {
                    // FindAll yields an empty list when no photo shares the key, so the inner loop
                    // does nothing and the old value is written back.
                    List<SMPhotos> res = objList.FindAll(x => x.UniqueId == objSolr.UNIQUEID);

                    // szPics carries the result from one swap into the next, so several matching
                    // photos for one request build on each other.
                    string szPics = objSolr.PIC_URL;

                    foreach (var obj in res)
                    {
                        if (obj != null)
                        {
                            // Find returns the first photo with an equal UrlExternal, or null, so
                            // duplicates in the replacement list after the first are ignored.
                            var obj1 = objPhotos.Find(x => x.UrlExternal == obj.UrlExternal);

                            System.Web.HttpContext.Current.Trace.Warn("PushSM,obj is not null,obj1.UrlExternal", obj.UrlExternal);
                            if (obj1 != null)
                            {
                                // Only whole space-separated ids equal to the old id are swapped.
                                szPics = evmeNia.Classes.XMLProcessor.SwapListId(objSolr.PIC_URL, szPics, obj.Id, obj1.Id);
                            }
                        }
                        else
                        {
                            System.Web.HttpContext.Current.Trace.Warn("PushSM,Before InsertSMPhotos");
                        }
                    }
                    // PIC_URL is only assigned after all photos are handled, so every SwapListId
                    // call for this request gets the value the request started with as its first
                    // argument.
                    objSolr.PIC_URL = szPics;
                }

            }
            catch (Exception exc)
            {
                System.Web.HttpContext.Current.Trace.Warn("PushSM,InsertSMPhotos Exception", exc.ToString());

            }




        }

        /// <summary>
        /// Plain public fields; PushSM compares UniqueId and UrlExternal with ordinal string
        /// equality, so case and spacing must match exactly.
        /// </summary>
        public class SMPhotos
        {
            public string Id;
            public string UrlExternal;
            public string UniqueId;

        }



    }

  

}
