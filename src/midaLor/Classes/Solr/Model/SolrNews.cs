/*
 * Maps one news or document record to a Solr document through SolrNet attributes. Each property
 * carries the Solr field name it binds to, and in this class each field name equals its property
 * name. SolrNet uses these attributes to fill instances from query results and to write them back
 * when indexing.
 */
using SolrNet.Attributes;
using System;
using System.Web;

namespace midaLor.Classes.Solr.Model
{
    public class SolrNews
    {
        [SolrField("ROW_ID")]
        public int ROW_ID { get; set; }

        [SolrField("FIND_SOURCE")]
        public int FIND_SOURCE { get; set; }

        [SolrField("CABINETID")]
        public int CABINETID { get; set; }

        /// <summary>
        /// Typed as a non-generic Array, so the element type is not fixed here and readers must
        /// cast each element themselves.
        /// </summary>
        [SolrField("CABINETNAME")]
        public Array CABINETNAME { get; set; }

        /// <summary>
        /// SolrUniqueKey marks the field SolrNet treats as the document's identity when it adds,
        /// updates or deletes documents.
        /// </summary>
        [SolrUniqueKey("DOCNO")]
        public string DOCNO { get; set; }

        [SolrField("URLVALUE")]
        public string URLVALUE { get; set; }

        [SolrField("CN_L0")]
        public string CN_L0 { get; set; }

        [SolrField("CN_L3")]
        public string CN_L3 { get; set; }

        [SolrField("DOC_CONTENTS")]
        public string DOC_CONTENTS { get; set; }

        [SolrField("TWITTER")]
        public string TWITTER { get; set; }

        [SolrField("FACEBOOK")]
        public string FACEBOOK { get; set; }

        [SolrField("SM_SEARCH")]
        public string SM_SEARCH { get; set; }

        [SolrField("CO_DISPLAY")]
        public string CO_DISPLAY { get; set; }

        [SolrField("IS_PRIVATE")]
        public int IS_PRIVATE { get; set; }

        /// <summary>
        /// Nullable, so a document without this field can carry null instead of the DateTime
        /// default.
        /// </summary>
        [SolrField("DOB")]
        public DateTime? DOB { get; set; }

        [SolrField("GENDER_ID")]
        public int GENDER_ID { get; set; }

        [SolrField("SPOUSE_NAME")]
        public string SPOUSE_NAME { get; set; }

        [SolrField("EMAIL")]
        public string EMAIL { get; set; }

        [SolrUniqueKey("UNIQUE_KEY")]
        public string UNIQUE_KEY { get; set; }
    }
}
