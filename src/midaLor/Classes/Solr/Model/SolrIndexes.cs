/*
 * Plain settings record with get/set properties and no logic: an index keyed by INDEX_ID and
 * SITE_ID, its URLs and directory paths, a long MAX_ID, several int-typed switches, and a group of
 * OpenSSH_-prefixed host, user, password, port and storage-path values.
 */
namespace midaLor.Classes.Solr.Model
{
    public class SolrIndexes
    {
        public int INDEX_ID { get; set; }
        public string DESCRIPTION { get; set; }
        public string INDEX_URL { get; set; }
        public int SITE_ID { get; set; }
        public string SPOOL_DIR_PATH { get; set; }
        public string INDEX_NAME { get; set; }
        /// <summary>
        /// Typed as long, so values above Int32.MaxValue fit without overflow.
        /// </summary>
        public long MAX_ID { get; set; }
        /// <summary>
        /// Like OpenSSH_Delete_CSV, MERGE_FILES and PUSH_THRU_MODE, this is an int rather than a
        /// bool, so readers must compare it against a number.
        /// </summary>
        public int ENABLE_PUSH { get; set; }
        public string OpenSSH_Host { get; set; }
        public string OpenSSH_User { get; set; }
        public string OpenSSH_Pswd { get; set; }
        public int OpenSSH_Port { get; set; }
        public string OpenSSH_CSV_StoragePath { get; set; }
        public int OpenSSH_Delete_CSV { get; set; }
        public string SHARED_PREFIX { get; set; }
        public string TABLE_NAME { get; set; }
        public int MERGE_FILES { get; set; }
        public int PUSH_THRU_MODE { get; set; }
        public string BACKUP_DATA_PATH { get; set; }
        public string EMAIL_SOURCES_INDEX_URL { get; set; }
    }
}
