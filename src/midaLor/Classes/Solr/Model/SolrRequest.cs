/*
 * Maps one social media post and its author details to a Solr document through SolrNet attributes.
 * Each property names the Solr field it binds to, and SolrNet uses these names both when reading
 * query results into instances and when sending instances to the index. Most values are kept as
 * strings, including coordinates and several date or number-like fields. Any parsing into numbers
 * or dates is therefore left to the code that reads them.
 */
using SolrNet.Attributes;
using System;
using System.Web;

namespace midaLor.Classes.Solr.Model
{
    public class SolrRequest
    {
        /// <summary>
        /// A long rather than an int, so identifiers beyond the Int32 range still fit.
        /// </summary>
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

        /// <summary>
        /// Kept as raw text, separate from the typed CREATED_AT below, so the two can differ in
        /// format.
        /// </summary>
        [SolrField("SRC_CREATED_AT")]
        public string SRC_CREATED_AT { get; set; }

        /// <summary>
        /// Not nullable, so if the field is missing this stays at DateTime.MinValue rather than
        /// null; the same holds for TIME_STAMP.
        /// </summary>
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

        /// <summary>
        /// Longitude and latitude are strings, so any distance or map use must parse them first and
        /// handle empty or malformed values.
        /// </summary>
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
        /// The unique key SolrNet uses to identify this document, so indexing a second object with
        /// the same UNIQUEID replaces the first.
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

        /// <summary>
        /// Despite their names, COL_DT and COL_INT values are held as plain strings, so callers
        /// convert them themselves.
        /// </summary>
        [SolrField("COL_DT1")]
        public string COL_DT1 { get; set; }

        [SolrField("COL_DT2")]
        public string COL_DT2 { get; set; }

        [SolrField("COL_INT1")]
        public string COL_INT1 { get; set; }

        [SolrField("COL_INT2")]
        public string COL_INT2 { get; set; }

        [SolrField("PIC_URL")]
        public string PIC_URL { get; set; }

        [SolrField("VIDEO_URL")]
        public string VIDEO_URL { get; set; }

        [SolrField("USER_MENTIONS")]
        public string USER_MENTIONS { get; set; }

        [SolrField("URL_MENTIONS")]
        public string URL_MENTIONS { get; set; }

        [SolrField("MEDIA_MENTIONS")]
        public string MEDIA_MENTIONS { get; set; }

        [SolrField("HASHTAG_MENTIONS")]
        public string HASHTAG_MENTIONS { get; set; }

        /// <summary>
        /// An array, so this binds to a multi-valued Solr field, with one entry per stored value.
        /// </summary>
        [SolrField("POST_WORDS")]
        public string[] POST_WORDS { get; set; }

        [SolrField("CREATED_AT_DATE")]
        public string CREATED_AT_DATE { get; set; }

        /// <summary>
        /// Stored as a long number, unlike the string CREATED_AT_DATE above, so it can be compared
        /// numerically.
        /// </summary>
        [SolrField("CREATED_AT_TIME")]
        public long CREATED_AT_TIME { get; set; }
    }
}
