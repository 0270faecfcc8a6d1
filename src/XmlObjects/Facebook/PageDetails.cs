/*
 * Flat XmlSerializer contract for one page record, usually read as the single child of
 * FacebookDetails. Each property maps to one child element of the same upper-case name and is
 * typed as string. So counts, flags, coordinates and times arrive as raw text, and parsing them is
 * left to the caller. An element missing from the input leaves its property null, while an empty
 * element yields an empty string.
 */
using System.Xml.Serialization;

namespace XmlObjects.Facebook {
    /// <summary>
    /// This root name applies only when PageDetails is serialized on its own; nested under
    /// FacebookDetails, the XmlElement attribute on that property sets the element name instead.
    /// </summary>
    [XmlRoot(ElementName="PageDetails")]
    public class PageDetails {
		/// <summary>
		/// Element names are matched case-sensitively and must match the input exactly as spelled
		/// here, including AFFILATION. Renaming any of them silently drops that value on read,
		/// because XmlSerializer ignores unknown elements by default.
		/// </summary>
		[XmlElement(ElementName="FACEBOOK_ID")]
		public string FACEBOOK_ID { get; set; }
		[XmlElement(ElementName="DATA_ID")]
		public string DATA_ID { get; set; }
		[XmlElement(ElementName="PAGE_ID")]
		public string PAGE_ID { get; set; }
		[XmlElement(ElementName="BAND_MEMBERS")]
		public string BAND_MEMBERS { get; set; }
		[XmlElement(ElementName="BAND_INTEREST")]
		public string BAND_INTEREST { get; set; }
		[XmlElement(ElementName="PERSONAL_INTEREST")]
		public string PERSONAL_INTEREST { get; set; }
		[XmlElement(ElementName="AFFILATION")]
		public string AFFILATION { get; set; }
		[XmlElement(ElementName="INFLUENCES")]
		public string INFLUENCES { get; set; }
		/// <summary>
		/// Kept as text, so leading zeros, plus signs and separators survive a round trip
		/// unchanged.
		/// </summary>
		[XmlElement(ElementName="PHONE")]
		public string PHONE { get; set; }
		[XmlElement(ElementName="FOUNDED")]
		public string FOUNDED { get; set; }
		[XmlElement(ElementName="RELIGION")]
		public string RELIGION { get; set; }
		[XmlElement(ElementName="RELATIONSHIP_STATUS")]
		public string RELATIONSHIP_STATUS { get; set; }
		[XmlElement(ElementName="EMAIL")]
		public string EMAIL { get; set; }
		[XmlElement(ElementName="TIMEZONE")]
		public string TIMEZONE { get; set; }
		[XmlElement(ElementName="ARTISTS_WE_LIKE")]
		public string ARTISTS_WE_LIKE { get; set; }
		[XmlElement(ElementName="BOOKING_AGENT")]
		public string BOOKING_AGENT { get; set; }
		[XmlElement(ElementName="LOCALE")]
		public string LOCALE { get; set; }
		[XmlElement(ElementName="INSTALL_TYPE")]
		public string INSTALL_TYPE { get; set; }
		[XmlElement(ElementName="NAME_FORMAT")]
		public string NAME_FORMAT { get; set; }
		[XmlElement(ElementName="GENDER")]
		public string GENDER { get; set; }
		/// <summary>
		/// No date conversion happens here, so whatever format the source writes is what callers
		/// receive.
		/// </summary>
		[XmlElement(ElementName="UPDATED_TIME")]
		public string UPDATED_TIME { get; set; }
		[XmlElement(ElementName="FIRST_NAME")]
		public string FIRST_NAME { get; set; }
		[XmlElement(ElementName="LAST_NAME")]
		public string LAST_NAME { get; set; }
		[XmlElement(ElementName="MIDDLE_NAME")]
		public string MIDDLE_NAME { get; set; }
		/// <summary>
		/// Flag-like fields such as this one hold the literal element text, so comparisons must
		/// account for the source's spelling of true and false.
		/// </summary>
		[XmlElement(ElementName="IS_SILHOUETTE")]
		public string IS_SILHOUETTE { get; set; }
		[XmlElement(ElementName="CATEGORY")]
		public string CATEGORY { get; set; }
		[XmlElement(ElementName="PRESENT_CONTACT")]
		public string PRESENT_CONTACT { get; set; }
		[XmlElement(ElementName="ZIP")]
		public string ZIP { get; set; }
		[XmlElement(ElementName="ABOUT")]
		public string ABOUT { get; set; }
		[XmlElement(ElementName="APP_ID")]
		public string APP_ID { get; set; }
		[XmlElement(ElementName="BIO")]
		public string BIO { get; set; }
		[XmlElement(ElementName="BIRTH_DATE")]
		public string BIRTH_DATE { get; set; }
		/// <summary>
		/// Counts stay strings, so a non-numeric value deserializes without error and only fails
		/// when a caller parses it.
		/// </summary>
		[XmlElement(ElementName="CHECKINS")]
		public string CHECKINS { get; set; }
		[XmlElement(ElementName="CAN_POST")]
		public string CAN_POST { get; set; }
		[XmlElement(ElementName="COVER_ID")]
		public string COVER_ID { get; set; }
		[XmlElement(ElementName="COVER_SOURCE")]
		public string COVER_SOURCE { get; set; }
		[XmlElement(ElementName="COVER_OFFSET_Y")]
		public string COVER_OFFSET_Y { get; set; }
		[XmlElement(ElementName="COVER_OFFSET_X")]
		public string COVER_OFFSET_X { get; set; }
		[XmlElement(ElementName="COUNTRY")]
		public string COUNTRY { get; set; }
		[XmlElement(ElementName="CITY")]
		public string CITY { get; set; }
		[XmlElement(ElementName="STATE")]
		public string STATE { get; set; }
		[XmlElement(ElementName="PERSONAL_INFO")]
		public string PERSONAL_INFO { get; set; }
		[XmlElement(ElementName="DESCRIPTION")]
		public string DESCRIPTION { get; set; }
		[XmlElement(ElementName="GENRE")]
		public string GENRE { get; set; }
		[XmlElement(ElementName="HAS_ADDED_APP")]
		public string HAS_ADDED_APP { get; set; }
		[XmlElement(ElementName="IS_COMMUNITY_PAGE")]
		public string IS_COMMUNITY_PAGE { get; set; }
		[XmlElement(ElementName="IS_PUBLISHED")]
		public string IS_PUBLISHED { get; set; }
		[XmlElement(ElementName="LIKES")]
		public string LIKES { get; set; }
		[XmlElement(ElementName="LINK")]
		public string LINK { get; set; }
		[XmlElement(ElementName="STREET")]
		public string STREET { get; set; }
		/// <summary>
		/// Coordinates are not parsed, which avoids culture-dependent decimal separators during
		/// deserialization but pushes that concern to consumers.
		/// </summary>
		[XmlElement(ElementName="LATITUDE")]
		public string LATITUDE { get; set; }
		[XmlElement(ElementName="LONGITUDE")]
		public string LONGITUDE { get; set; }
		[XmlElement(ElementName="NAME")]
		public string NAME { get; set; }
		[XmlElement(ElementName="RECORD_LABEL")]
		public string RECORD_LABEL { get; set; }
		[XmlElement(ElementName="TALKING_ABOUT_COUNT")]
		public string TALKING_ABOUT_COUNT { get; set; }
		[XmlElement(ElementName="USERNAME")]
		public string USERNAME { get; set; }
		[XmlElement(ElementName="WEBSITE")]
		public string WEBSITE { get; set; }
		[XmlElement(ElementName="WERE_HERE_COUNT")]
		public string WERE_HERE_COUNT { get; set; }
		[XmlElement(ElementName="HOME_TOWN")]
		public string HOME_TOWN { get; set; }
		[XmlElement(ElementName="GENERAL_MANAGER")]
		public string GENERAL_MANAGER { get; set; }
		[XmlElement(ElementName="CURRENT_LOCATION")]
		public string CURRENT_LOCATION { get; set; }
		[XmlElement(ElementName="IS_DELETED")]
		public string IS_DELETED { get; set; }
		[XmlElement(ElementName="USER_ID")]
		public string USER_ID { get; set; }
		[XmlElement(ElementName="IP")]
		public string IP { get; set; }
		/// <summary>
		/// Stored verbatim. Nothing in this type computes or checks it against the other fields.
		/// </summary>
		[XmlElement(ElementName="CHECK_SUM")]
		public string CHECK_SUM { get; set; }
		[XmlElement(ElementName="TIME_STAMP")]
		public string TIME_STAMP { get; set; }
		[XmlElement(ElementName="SITE_ID")]
		public string SITE_ID { get; set; }
		[XmlElement(ElementName="SYSTEM_ID")]
		public string SYSTEM_ID { get; set; }
		[XmlElement(ElementName="PICTURE")]
		public string PICTURE { get; set; }
		/// <summary>
		/// On serialization, properties are written in declaration order and null ones are omitted,
		/// so an unset property produces no element at all.
		/// </summary>
		[XmlElement(ElementName="AWARDS")]
		public string AWARDS { get; set; }
    }
}
