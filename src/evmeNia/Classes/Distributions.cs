/*
 * Picks the crawler work for one instance, function and module and runs it in one of two ways. For
 * the photo function, GetDistributions reads the distribution rows. DrawMedia then takes each row
 * in turn: it selects up to TopCount pending items, downloads each one with the XMLProcessor
 * method its TypeId names, and posts any audit. For every other function, GetQueue turns the
 * queued accounts into Media objects, and one shared Medias instance processes them in turn. Each
 * list is read in full and its reader closed before any of its items is processed.
 */
using System;
using System.Collections.Generic;
using System.Web;
using OA.DB;

namespace evmeNia.Classes
{
    /// <summary>
    /// Runs the crawler work queued for one instance, function and module (and, when given, one
    /// account). The accounts queued in FT_LIVE_1.SM_DATA_PROCESS go through Medias.Process. For
    /// the photo function (FUNC_ID.PHOTO_DIST_GENERAL) each FT_LIVE_1.SM_DISTRIBUTION row names a
    /// query that selects the pending photos or videos (TAG_PH_SELECT), the query that updates
    /// their rows (TAG_PH_UPDATE) and the download to use (TYPE_ID); every selected row is fetched
    /// through the distributed-IP service and gets its audit row.
    /// </summary>
    public class Distributions
    {
        // SM_DISTRIBUTION.TYPE_ID
        private const string TYPE_IMAGE = "1";
        /// <summary>
        /// DrawMedia matches these against TypeId: 1 DrawImage, 2 DrawImageNew, 3 DrawImageFlat, 4
        /// DrawImageFlatNew, 5 DrawVideo. Any other value matches no case, so its rows are selected
        /// but not downloaded.
        /// </summary>
        private const string TYPE_IMAGE_META = "2";
        private const string TYPE_IMAGE_FLAT = "3";
        private const string TYPE_IMAGE_FLAT_META = "4";
        private const string TYPE_VIDEO = "5";

        public void GetDistributedData(string instanceId, string functionId, string moduleId, string autoId)
        {
            // A null or empty instance id falls back to CONF.APP_INSTANCE_ID.
            if (string.IsNullOrEmpty(instanceId))
                instanceId = CONF.APP_INSTANCE_ID;
            // Null becomes "" and spaces are trimmed, so " 42 " and "42" reach the queries as the
            // same @AUTO_ID.
            autoId = (autoId ?? "").Trim();

            // The photo function never reaches the account queue; it returns as soon as its
            // distributions are drawn.
            if (functionId == FUNC_ID.PHOTO_DIST_GENERAL)
            {
                foreach (DistributedData objData in GetDistributions(instanceId, functionId, moduleId, autoId))
                    DrawMedia(objData);
                return;
            }

            // One Medias serves the whole queue. A failure in one account is traced and the loop
            // goes on with the next.
            Medias objMedias = new Medias();
            foreach (Media objMedia in GetQueue(instanceId, functionId, moduleId, autoId))
            {
                try
                {
                    objMedias.Process(objMedia);
                }
                catch (Exception ex)
                {
                    HttpContext.Current.Trace.Warn("GetDistributedData " + objMedia.Auto_ID, ex.ToString());
                }
            }
        }

        // The queued accounts, highest priority and longest waiting first; an account marked
        // invalid (negative STATUS_ID) is left out. The job runs from the account's last update
        // (CW[LASTUPDATEDDATE] when it has none) to now.
        private List<Media> GetQueue(string instanceId, string functionId, string moduleId, string autoId)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("@INSTANCE_ID", instanceId);
            dicParams.Add("@FUNCTION_ID", functionId ?? "");
            dicParams.Add("@MODULE_ID", moduleId ?? "");
            dicParams.Add("@AUTO_ID", autoId);
            // Start point for accounts with no last update; it is "0" when LASTUPDATEDDATE is not
            // configured.
            string szLastUpdate = new Common().GetWebConfigValue("LASTUPDATEDDATE", "0");

            DBReader objReader = new DBReader(CONF.APP_DBENGINE, CONF.APP_FTDBCON, false, CONF.GetQueryFromXML("SELECT_SM_DATA_PROCESS_QUEUE"), 0, dicParams);
            List<Media> lstMedia = new List<Media>();
            // Columns are read by position: 0 Sm_d_ID, 1 account id, 2 screen name, 3 last update,
            // 4 post type, 5 priority. The query must keep this order.
            while (objReader.Read())
            {
                Media objMedia = new Media();
                objMedia.Sm_d_ID = objReader.GetString(0);
                objMedia.Auto_ID = objReader.GetString(1);
                objMedia.Data_ID = objMedia.Auto_ID;
                objMedia.Screen_Name = objReader.GetString(2);
                // An empty last update takes the fallback. For example, a never-updated account
                // with no LASTUPDATEDDATE setting gets "0", and its window runs from that value to
                // DateTo.
                objMedia.Last_Update = objReader.GetString(3) == "" ? szLastUpdate : objReader.GetString(3);
                objMedia.DateFrom = objMedia.Last_Update;
                // Each account gets its own DateTime.Now, in the 24-hour year-month-day
                // hours:minutes:seconds form, so DateTo differs slightly between the accounts of
                // one call.
                objMedia.DateTo = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                objMedia.PostType = objReader.GetString(4);
                objMedia.Priority = objReader.GetString(5);
                // Function and module come from the call, not from the row.
                objMedia.Function_ID = functionId;
                objMedia.ModuleID = moduleId;
                lstMedia.Add(objMedia);
            }
            objReader.Close();
            return lstMedia;
        }

        private List<DistributedData> GetDistributions(string instanceId, string functionId, string moduleId, string autoId)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("@INSTANCE_ID", instanceId);
            dicParams.Add("@FUNCTION_ID", functionId);
            dicParams.Add("@MODULE_ID", moduleId ?? "");

            DBReader objReader = new DBReader(CONF.APP_DBENGINE, CONF.APP_FTDBCON, false, CONF.GetQueryFromXML("SELECT_SM_DISTRIBUTION"), 0, dicParams);
            List<DistributedData> lstData = new List<DistributedData>();
            while (objReader.Read())
            {
                DistributedData objData = new DistributedData();
                objData.InstanceId = instanceId;
                objData.FunctionId = functionId;
                objData.ModuleId = moduleId;
                // autoId is not a parameter of the distribution query; it is only carried on each
                // row to become DrawMedia's @AUTO_ID.
                objData.AutoId = autoId;
                // Columns by position: 0 type, 1 select query tag, 2 update query tag, 3 top
                // count.
                objData.TypeId = objReader.GetString(0);
                objData.TagPhSelect = objReader.GetString(1);
                objData.TagPhUpdate = objReader.GetString(2);
                objData.TopCount = objReader.GetString(3);
                lstData.Add(objData);
            }
            objReader.Close();
            return lstData;
        }

        // The pending rows TagPhSelect answers (data id, source URL, account, screen name), at
        // most TopCount of them, each downloaded as TypeId says and written back by TagPhUpdate.
        private void DrawMedia(DistributedData objData)
        {
            int nTop;
            // TopCount arrives as text. Empty or non-numeric text falls back to 10; for example,
            // "25" gives 25 and "" gives 10.
            if (!int.TryParse(objData.TopCount, out nTop))
                nTop = 10;
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("@MODULE_ID", objData.ModuleId ?? "");
            dicParams.Add("@AUTO_ID", objData.AutoId);
            dicParams.Add("@TOP_COUNT", nTop);
            // TagPhSelect names a query in the queries XML; it is not SQL itself. The %FTSM%
            // placeholder in that query takes the configured schema.
            string szSQL = CONF.GetQueryFromXML(objData.TagPhSelect).Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);

            DBReader objReader = new DBReader(CONF.APP_DBENGINE, CONF.APP_FTDBCON, false, szSQL, 0, dicParams);
            List<MediaPhoto> lstPhotos = new List<MediaPhoto>();
            while (objReader.Read())
            {
                MediaPhoto objPhoto = new MediaPhoto();
                objPhoto.Data_ID = objReader.GetString(0);
                objPhoto.SourceUrl = objReader.GetString(1);
                objPhoto.Auto_ID = objReader.GetString(2);
                objPhoto.Screen_Name = objReader.GetString(3);
                objPhoto.Function_ID = objData.FunctionId;
                objPhoto.ModuleID = objData.ModuleId;
                // Each photo carries both query tags into the XMLProcessor draw call.
                objPhoto.TagSelect = objData.TagPhSelect;
                objPhoto.TagUpdate = objData.TagPhUpdate;
                lstPhotos.Add(objPhoto);
            }
            objReader.Close();

            XMLProcessor objProcessor = new XMLProcessor();
            foreach (MediaPhoto objPhoto in lstPhotos)
            {
                try
                {
                    switch (objData.TypeId)
                    {
                        case TYPE_IMAGE:
                            objProcessor.DrawImage(objPhoto);
                            break;
                        case TYPE_IMAGE_META:
                            objProcessor.DrawImageNew(objPhoto);
                            break;
                        case TYPE_IMAGE_FLAT:
                            objProcessor.DrawImageFlat(objPhoto);
                            break;
                        case TYPE_IMAGE_FLAT_META:
                            objProcessor.DrawImageFlatNew(objPhoto);
                            break;
                        case TYPE_VIDEO:
                            objProcessor.DrawVideo(objPhoto);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // An exception from a draw method becomes an audit with code 5000 and the
                    // exception message, and the loop goes on with the next photo.
                    objProcessor.SetAuditInfo(objPhoto, "5000", ex.Message, "0", "0");
                }
                // The audit is posted only when it was set, either by the draw method or by the
                // catch above.
                if (objPhoto.Audit != null)
                    objProcessor.PostAuditToDB(objPhoto);
            }
        }
    }
}
