using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using midaLor.Classes;
using midaLor.Classes.Photos;

namespace evmeNia.Classes
{
    /// <summary>
    /// Fetches the pictures (and videos) the crawler and the savers meet and keeps a copy under the
    /// image folder (appSettings ImagePhysicalPath, relative to the web root). Every Save* method
    /// returns the path of the copy relative to that folder ("module/screen/id.jpg"), which the
    /// callers store in the DB and the pages prefix with PIC_URL; on failure it returns a text
    /// holding "Image exception" and the reason, and never throws.
    /// The GetB642Byte* methods go through the distributed-IP service: DistIP picks the IP for the
    /// function and builds the per-IP link, ProxyCls asks the proxy service for the bytes.
    /// </summary>
    public class ImageDraw
    {
        private const string IMG_EXCEPTION = "Image exception: ";
        private const string IMG_EXT = ".jpg";

        public ImageDraw()
        {
        }

        /// <summary>
        /// HTTP GET of the picture. Returns null when the URL is empty or the download fails, so the
        /// following SavePhotoByte reports the failure.
        /// </summary>
        public byte[] GetPhoto(string url)
        {
            byte[] objData = null;
            if (string.IsNullOrEmpty(url))
                return null;
            try
            {
                using (WebClient objClient = new WebClient())
                {
                    new DistIP().overcomeProxy(objClient, CONF.APP_PROXY);
                    objData = objClient.DownloadData(url);
                }
                TraceWarn("GetPhoto", url + " " + objData.Length.ToString());
            }
            catch (Exception ex)
            {
                TraceWarn("GetPhoto exception", url + " " + ex.Message);
                objData = null;
            }
            return objData;
        }

        /// <summary>
        /// Saves to &lt;module&gt;/&lt;screenName&gt;/&lt;id&gt;.jpg.
        /// </summary>
        public string SavePhotoByte(string module, byte[] data, string id, string screenName)
        {
            return SaveImage(data, id, module, screenName);
        }

        /// <summary>
        /// Form for the jobs that are not tied to one account's own media (Function 45, 902): saves
        /// to &lt;functionId&gt;/&lt;autoId&gt;/&lt;screenName&gt;/&lt;dataId&gt;.jpg.
        /// </summary>
        public string SavePhotoByte(string functionId, byte[] data, string autoId, string dataId, string screenName)
        {
            return SaveImage(data, dataId, functionId, autoId, screenName);
        }

        /// <summary>
        /// No id is known: saves to &lt;module&gt;/&lt;functionId&gt;/&lt;hash of the bytes&gt;.jpg, so the
        /// same picture fetched twice is one file.
        /// </summary>
        public string SavePhotoByteFlat(string module, string functionId, byte[] data)
        {
            return SaveImage(data, null, module, functionId);
        }

        /// <summary>
        /// base64 without the "data:image/..;base64," prefix (the callers strip it); saved as
        /// SavePhotoByte(module, bytes, id, name).
        /// </summary>
        public string SavePhotoBase64(string module, string base64, string id, string name)
        {
            byte[] objData;
            try
            {
                objData = Convert.FromBase64String(base64 ?? "");
            }
            catch (Exception ex)
            {
                TraceWarn("SavePhotoBase64", ex.Message);
                return IMG_EXCEPTION + ex.Message;
            }
            return SaveImage(objData, id, module, name);
        }

        /// <summary>
        /// ipResp gets the IP chosen for the function (the caller reports the outcome back with
        /// DistIP.UpdateDistributedIP). The link http://IP + DistIP?link=... is handed to the proxy
        /// service (PhotoObjByUrl), whose ImageByte comes as base64 in the JSON. Null on failure.
        /// </summary>
        public byte[] GetB642Byte(string url, string functionId, ref IPServiceResponse ipResp)
        {
            DistIP objDist = new DistIP();
            ipResp = objDist.GetDistributedIP(functionId);
            if (!HasIP(ipResp))
                return null;
            try
            {
                string szUrl = objDist.BuildUrlIP(ipResp, url);
                return ProxyCls.getProxyResponse(functionId, szUrl);
            }
            catch (Exception ex)
            {
                TraceWarn("GetB642Byte exception", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// As GetB642Byte through the DistIPNew link and the proxy's PhotoObjByUrlMeta: the reply
        /// holds the image as base64 text and its EXIF fields, which go to meta (left as it was when
        /// the reply has none).
        /// </summary>
        public byte[] GetB642ByteNew(string url, string functionId, ref IPServiceResponse ipResp, ref metadata1 meta)
        {
            DistIP objDist = new DistIP();
            ipResp = objDist.GetDistributedIP(functionId);
            if (!HasIP(ipResp))
                return null;
            try
            {
                string szUrl = objDist.BuildUrlIPNew(ipResp, url);
                CallResp objResp = ProxyCls.getProxyResponseMeta(functionId, szUrl);
                if (objResp == null || objResp.response == null || string.IsNullOrEmpty(objResp.response.image))
                {
                    TraceWarn("GetB642ByteNew", "no image in reply");
                    return null;
                }
                if (objResp.response.metadata != null)
                    meta = objResp.response.metadata;
                string szB64 = Regex.Replace(objResp.response.image, "data:image/[^;]+;base64,", "", RegexOptions.IgnoreCase);
                return Convert.FromBase64String(szB64);
            }
            catch (Exception ex)
            {
                TraceWarn("GetB642ByteNew exception", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Asks the proxy (VideoObjByUrl) to fetch the video url through the IP chosen for the
        /// function (Ip = http://IP + DistIPVideo). videoResp gets the reply (null on failure, which
        /// the caller takes as failed); its respone.fileurl names the archive parts (host/path) and
        /// delurl the clean-up address. outputName is the video's file name inside the archive:
        /// the last segment of respone.url, or &lt;dataId&gt;.mp4 when the reply names none.
        /// </summary>
        public void GetB642ByteVideo(string url, string dataId, string functionId, ref IPServiceResponse ipResp, ref VideoResp videoResp, ref string outputName)
        {
            DistIP objDist = new DistIP();
            videoResp = null;
            ipResp = objDist.GetDistributedIP(functionId);
            if (!HasIP(ipResp))
                return;
            try
            {
                string szIpUrl = objDist.BuildUrlIPVideo(ipResp);
                VideoResp objResp = ProxyCls.getProxyResponseVideo(functionId, url, szIpUrl);
                if (objResp == null || objResp.respone == null)
                {
                    TraceWarn("GetB642ByteVideo", "no video in reply");
                    return;
                }
                string szName = objResp.respone.url ?? "";
                szName = szName.Substring(szName.LastIndexOf('/') + 1);
                if (szName == "")
                    szName = CleanName(dataId) + ".mp4";
                outputName = szName;
                videoResp = objResp;
                TraceWarn("GetB642ByteVideo outputName", outputName);
            }
            catch (Exception ex)
            {
                TraceWarn("GetB642ByteVideo exception", ex.ToString());
                videoResp = null;
            }
        }

        /// <summary>
        /// Writes data as &lt;folders...&gt;/&lt;id&gt;.jpg under the image folder through
        /// ProxyCls.SavePhotoByte (an existing file is kept) and returns that relative path.
        /// Empty folder names are left out; an empty id gives the SHA-1 of the bytes.
        /// </summary>
        private string SaveImage(byte[] data, string id, params string[] folders)
        {
            if (data == null || data.Length <= 2)
                return IMG_EXCEPTION + "no image data";
            try
            {
                StringBuilder objPath = new StringBuilder();
                foreach (string szFolder in folders)
                {
                    if (!string.IsNullOrEmpty(szFolder))
                        objPath.Append(CleanName(szFolder)).Append('/');
                }
                string szDir = objPath.ToString();
                string szName = string.IsNullOrEmpty(id) ? HashName(data) : CleanName(id);
                string szRelPath = szDir + szName + IMG_EXT;

                string szRoot = CONF.APP_IMG_PATH ?? "";
                if (szRoot != "" && !szRoot.EndsWith("/"))
                    szRoot += "/";
                Directory.CreateDirectory(szRoot + (szDir == "" ? "." : szDir));

                if (ProxyCls.SavePhotoByte(data, szRoot + szRelPath) != 1)
                    return IMG_EXCEPTION + "could not write " + szRoot + szRelPath;
                TraceWarn("SaveImage", szRoot + szRelPath);
                return szRelPath;
            }
            catch (Exception ex)
            {
                TraceWarn("SaveImage exception", ex.ToString());
                return IMG_EXCEPTION + ex.Message;
            }
        }

        /// <summary>
        /// One path segment: characters other than letters, digits, '-', '_' and '.' become '_',
        /// and leading dots are dropped, so no name can leave the image folder or break the SQL
        /// text the callers build with it.
        /// </summary>
        private static string CleanName(string szName)
        {
            string szClean = Regex.Replace(szName ?? "", "[^A-Za-z0-9_.-]", "_").TrimStart('.');
            return szClean == "" ? "_" : szClean;
        }

        private static string HashName(byte[] data)
        {
            using (SHA1 objSha = SHA1.Create())
            {
                return BitConverter.ToString(objSha.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
            }
        }

        private static bool HasIP(IPServiceResponse ipResp)
        {
            if (ipResp != null && ipResp.RECORDS != null && ipResp.RECORDS.RECORD != null && !string.IsNullOrEmpty(ipResp.RECORDS.RECORD.IP))
                return true;
            TraceWarn("DistIP", "no distributed IP");
            return false;
        }

        private static void TraceWarn(string szCategory, string szMessage)
        {
            if (HttpContext.Current != null)
                HttpContext.Current.Trace.Warn(szCategory, szMessage);
        }
    }
}
