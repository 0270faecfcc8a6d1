/*
 * Plain data classes that XmlSerializer maps to and from XML: an anchor element with two
 * attributes and inner text, a coordinates block, a place block, a URL entity, and a wide RECORD
 * element of user and status fields. RECORD is the largest type and nests StatusCoordinates and
 * StatusPlace, plus StatusSource and UrlEntities, as child elements. Every leaf value is held as a
 * raw string, so numbers, flags and dates are never parsed or checked here, and callers must
 * convert them. No method has logic beyond storing and returning its backing field.
 */
using System;
using System.Xml.Serialization;

namespace midaLor.Classes.XmlObjects.Twitter
{
    /// <summary>
    /// Maps an element named "a": its href and rel attributes become properties, and its character
    /// content becomes Text. The XmlRoot name only applies when this class is the root type given
    /// to the serializer. When it is nested, the element name comes from the owning property's
    /// attribute.
    /// </summary>
    [XmlRoot(ElementName = "a")]
    public class A
    {
        /// <summary>
        /// Backing fields start as null. Any attribute or text absent from the input leaves its
        /// property null after deserialization.
        /// </summary>
        private string _href;
        private string _rel;
        private string _text;

        /// <summary>
        /// Read from an attribute, not a child element. A child element named href would not
        /// populate this property.
        /// </summary>
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get => _href;
            set => _href = value;
        }

        [XmlAttribute(AttributeName = "rel")]
        public string Rel
        {
            get => _rel;
            set => _rel = value;
        }

        /// <summary>
        /// XmlText binds the element's character content. For a plain anchor this is the link's
        /// visible text. An empty element gives an empty string, while a missing element leaves
        /// null.
        /// </summary>
        [XmlText]
        public string Text
        {
            get => _text;
            set => _text = value;
        }
    }


    /// <summary>
    /// Groups the three coordinate values as child elements. They stay text, so a value like "51.5"
    /// must still be parsed by the caller before any arithmetic.
    /// </summary>
    [XmlRoot(ElementName="StatusCoordinates")]
public class StatusCoordinates { 
	    private string _Latitude;
	    private string _Longitude;
	    private string _Type;

        /// <summary>
        /// XmlSerializer matches element names case-sensitively. An input element named "latitude"
        /// would be ignored and leave this null.
        /// </summary>
        [XmlElement(ElementName="Latitude")]
	    public string Latitude {
		    get => _Latitude;
		    set => _Latitude = value;
	    }

        [XmlElement(ElementName="Longitude")]
	    public string Longitude {
		    get => _Longitude;
		    set => _Longitude = value;
	    }

        /// <summary>
        /// Inside this class the name Type refers to this string property. Code added here that
        /// needs System.Type must qualify it fully.
        /// </summary>
        [XmlElement(ElementName="Type")]
	    public string Type {
		    get => _Type;
		    set => _Type = value;
	    }
    }

/// <summary>
/// Seven place fields, each a child element of the same name. None is required, and any missing
/// element stays null.
/// </summary>
[XmlRoot(ElementName="StatusPlace")]
public class StatusPlace { 
	    private string _Country;
	    private string _CountryCode;
	    private string _FullName;
	    private string _Name;
	    private string _PlaceType;
	    /// <summary>
	    /// On serialization, a null string property produces no element at all rather than an empty
	    /// one. A round trip of a partly filled place therefore drops the unset fields.
	    /// </summary>
	    private string _Url;
	    private string _ID;

        [XmlElement(ElementName="Country")]
	    public string Country {
		    get => _Country;
		    set => _Country = value;
	    }

        [XmlElement(ElementName="CountryCode")]
	    public string CountryCode {
		    get => _CountryCode;
		    set => _CountryCode = value;
	    }

        [XmlElement(ElementName="FullName")]
	    public string FullName {
		    get => _FullName;
		    set => _FullName = value;
	    }

        [XmlElement(ElementName="Name")]
	    public string Name {
		    get => _Name;
		    set => _Name = value;
	    }

        [XmlElement(ElementName="PlaceType")]
	    public string PlaceType {
		    get => _PlaceType;
		    set => _PlaceType = value;
	    }

        [XmlElement(ElementName="Url")]
	    public string Url {
		    get => _Url;
		    set => _Url = value;
	    }

        /// <summary>
        /// The element name is exactly "ID". A source that writes "Id" or "id" would not bind here.
        /// </summary>
        [XmlElement(ElementName="ID")]
	    public string ID {
		    get => _ID;
		    set => _ID = value;
	    }
    }

/// <summary>
/// One URL entity with its short, display and expanded forms plus Start and End values, all as
/// text.
/// </summary>
[XmlRoot(ElementName="UrlEntity")]
public class UrlEntity { 
	    private string _Url;
	    private string _DisplayUrl;
	    private string _ExpandedUrl;
	    private string _Start;
	    private string _End;

        [XmlElement(ElementName="Url")]
	    public string Url {
		    get => _Url;
		    set => _Url = value;
	    }

        [XmlElement(ElementName="DisplayUrl")]
	    public string DisplayUrl {
		    get => _DisplayUrl;
		    set => _DisplayUrl = value;
	    }

        [XmlElement(ElementName="ExpandedUrl")]
	    public string ExpandedUrl {
		    get => _ExpandedUrl;
		    set => _ExpandedUrl = value;
	    }

        /// <summary>
        /// Start and End are strings, so ordering or range checks need an explicit parse first. For
        /// example, comparing "9" and "10" as strings puts "10" first.
        /// </summary>
        [XmlElement(ElementName="Start")]
	    public string Start {
		    get => _Start;
		    set => _Start = value;
	    }

        [XmlElement(ElementName="End")]
	    public string End {
		    get => _End;
		    set => _End = value;
	    }
    }

/// <summary>
/// Maps a RECORD element that flattens user-profile fields and the fields of one status into a
/// single object. It also embeds four nested types as child elements. The serializer needs the
/// implicit public parameterless constructor this class has, because no other constructor is
/// declared.
/// </summary>
[XmlRoot(ElementName="RECORD")]
public class RECORD { 
	    private string _ID;
	    private string _UserID;
	    private string _Name;
	    private string _ScreenName;
	    private string _Location;
	    private string _Description;
	    private string _Url;
	    /// <summary>
	    /// Flag-like fields such as this one keep whatever text the input held. Values like "true",
	    /// "True" or "" are all stored unchanged, with no normalization.
	    /// </summary>
	    private string _Protected;
	    private string _FollowersCount;
	    private string _FriendsCount;
	    private string _ListedCount;
	    private string _CreatedAt;
	    private string _FavoritesCount;
	    private string _UtcOffset;
	    private string _TimeZone;
	    private string _GeoEnabled;
	    private string _Verified;
	    private string _StatusesCount;
	    private string _Lang;
	    private string _StatusCreatedAt;
	    private string _StatusID;
	    private string _StatusText;
	    private string _StatusTruncated;
	    /// <summary>
	    /// Four fields hold nested objects rather than strings. When their elements are absent they
	    /// stay null, so callers must null-check before reading members through them.
	    /// </summary>
	    private StatusSource _StatusSource;
	    private string _InReplyToStatusID;
	    private string _InReplyToStatusIDStr;
	    private string _InReplyToUserID;
	    private string _InReplyToUserIDStr;
	    private string _InReplyToScreenName;
	    private StatusCoordinates _StatusCoordinates;
	    private StatusPlace _StatusPlace;
	    private string _Contributors;
	    private string _RetweetedStatusCount;
	    private string _StatusFavoriteCount;
	    private string _StatusFavorited;
	    private string _StatusRetweeted;
	    private string _StatusLang;
	    private string _ContributorsEnabled;
	    private string _IsTranslator;
	    private string _IsTranslationEnabled;
	    private string _ProfileBackgroundColor;
	    private string _ProfileBackgroundImageUrl;
	    private string _ProfileBackgroundImageUrlHttps;
	    private string _ProfileBackgroundTile;
	    private string _ProfileImageUrl;
	    private string _ProfileImageUrlHttps;
	    private string _ProfileBannerUrl;
	    private string _ProfileLinkColor;
	    private string _ProfileSidebarBorderColor;
	    private string _ProfileSidebarFillColor;
	    private string _ProfileTextColor;
	    private string _ProfileUseBackgroundImage;
	    private string _DefaultProfile;
	    private string _DefaultProfileImage;
	    private string _Following;
	    private string _FollowRequestSent;
	    private string _Notifications;
	    /// <summary>
	    /// Last backing field. Each field pairs with exactly one public property below, and only
	    /// those public read-write properties are serialized.
	    /// </summary>
	    private UrlEntities _UrlEntities;

        /// <summary>
        /// ID and UserID are separate elements and separate values. Binding one never fills the
        /// other.
        /// </summary>
        [XmlElement(ElementName="ID")]
	    public string ID {
		    get => _ID;
		    set => _ID = value;
	    }

        [XmlElement(ElementName="UserID")]
	    public string UserID {
		    get => _UserID;
		    set => _UserID = value;
	    }

        [XmlElement(ElementName="Name")]
	    public string Name {
		    get => _Name;
		    set => _Name = value;
	    }

        [XmlElement(ElementName="ScreenName")]
	    public string ScreenName {
		    get => _ScreenName;
		    set => _ScreenName = value;
	    }

        [XmlElement(ElementName="Location")]
	    public string Location {
		    get => _Location;
		    set => _Location = value;
	    }

        [XmlElement(ElementName="Description")]
	    public string Description {
		    get => _Description;
		    set => _Description = value;
	    }

        [XmlElement(ElementName="Url")]
	    public string Url {
		    get => _Url;
		    set => _Url = value;
	    }

        [XmlElement(ElementName="Protected")]
	    public string Protected {
		    get => _Protected;
		    set => _Protected = value;
	    }

        /// <summary>
        /// The count fields are strings, so summing or sorting them requires parsing. A missing
        /// element gives null, not zero.
        /// </summary>
        [XmlElement(ElementName="FollowersCount")]
	    public string FollowersCount {
		    get => _FollowersCount;
		    set => _FollowersCount = value;
	    }

        [XmlElement(ElementName="FriendsCount")]
	    public string FriendsCount {
		    get => _FriendsCount;
		    set => _FriendsCount = value;
	    }

        [XmlElement(ElementName="ListedCount")]
	    public string ListedCount {
		    get => _ListedCount;
		    set => _ListedCount = value;
	    }

        [XmlElement(ElementName="CreatedAt")]
	    public string CreatedAt {
		    get => _CreatedAt;
		    set => _CreatedAt = value;
	    }

        [XmlElement(ElementName="FavoritesCount")]
	    public string FavoritesCount {
		    get => _FavoritesCount;
		    set => _FavoritesCount = value;
	    }

        /// <summary>
        /// Stored as the raw text of the element. Any conversion to a numeric offset happens
        /// outside this class.
        /// </summary>
        [XmlElement(ElementName="UtcOffset")]
	    public string UtcOffset {
		    get => _UtcOffset;
		    set => _UtcOffset = value;
	    }

        [XmlElement(ElementName="TimeZone")]
	    public string TimeZone {
		    get => _TimeZone;
		    set => _TimeZone = value;
	    }

        [XmlElement(ElementName="GeoEnabled")]
	    public string GeoEnabled {
		    get => _GeoEnabled;
		    set => _GeoEnabled = value;
	    }

        [XmlElement(ElementName="Verified")]
	    public string Verified {
		    get => _Verified;
		    set => _Verified = value;
	    }

        [XmlElement(ElementName="StatusesCount")]
	    public string StatusesCount {
		    get => _StatusesCount;
		    set => _StatusesCount = value;
	    }

        [XmlElement(ElementName="Lang")]
	    public string Lang {
		    get => _Lang;
		    set => _Lang = value;
	    }

        [XmlElement(ElementName="StatusCreatedAt")]
	    public string StatusCreatedAt {
		    get => _StatusCreatedAt;
		    set => _StatusCreatedAt = value;
	    }

        [XmlElement(ElementName="StatusID")]
	    public string StatusID {
		    get => _StatusID;
		    set => _StatusID = value;
	    }

        [XmlElement(ElementName="StatusText")]
	    public string StatusText {
		    get => _StatusText;
		    set => _StatusText = value;
	    }

        [XmlElement(ElementName="StatusTruncated")]
	    public string StatusTruncated {
		    get => _StatusTruncated;
		    set => _StatusTruncated = value;
	    }

        /// <summary>
        /// The nested object is filled from the StatusSource child element's content, using the
        /// mappings declared on its own type.
        /// </summary>
        [XmlElement(ElementName="StatusSource")]
	    public StatusSource StatusSource {
		    get => _StatusSource;
		    set => _StatusSource = value;
	    }

        [XmlElement(ElementName="InReplyToStatusID")]
	    public string InReplyToStatusID {
		    get => _InReplyToStatusID;
		    set => _InReplyToStatusID = value;
	    }

        /// <summary>
        /// The plain and Str variants are bound from two distinct elements. Nothing here keeps them
        /// in sync, so they can differ if the input differs.
        /// </summary>
        [XmlElement(ElementName="InReplyToStatusIDStr")]
	    public string InReplyToStatusIDStr {
		    get => _InReplyToStatusIDStr;
		    set => _InReplyToStatusIDStr = value;
	    }

        [XmlElement(ElementName="InReplyToUserID")]
	    public string InReplyToUserID {
		    get => _InReplyToUserID;
		    set => _InReplyToUserID = value;
	    }

        [XmlElement(ElementName="InReplyToUserIDStr")]
	    public string InReplyToUserIDStr {
		    get => _InReplyToUserIDStr;
		    set => _InReplyToUserIDStr = value;
	    }

        [XmlElement(ElementName="InReplyToScreenName")]
	    public string InReplyToScreenName {
		    get => _InReplyToScreenName;
		    set => _InReplyToScreenName = value;
	    }

        /// <summary>
        /// Nested element: its Latitude, Longitude and Type children bind through the
        /// StatusCoordinates mappings. The XmlRoot on that type plays no part here.
        /// </summary>
        [XmlElement(ElementName="StatusCoordinates")]
	    public StatusCoordinates StatusCoordinates {
		    get => _StatusCoordinates;
		    set => _StatusCoordinates = value;
	    }

        /// <summary>
        /// Nested place. Absence of the StatusPlace element leaves this property null rather than
        /// an empty StatusPlace.
        /// </summary>
        [XmlElement(ElementName="StatusPlace")]
	    public StatusPlace StatusPlace {
		    get => _StatusPlace;
		    set => _StatusPlace = value;
	    }

        [XmlElement(ElementName="Contributors")]
	    public string Contributors {
		    get => _Contributors;
		    set => _Contributors = value;
	    }

        [XmlElement(ElementName="RetweetedStatusCount")]
	    public string RetweetedStatusCount {
		    get => _RetweetedStatusCount;
		    set => _RetweetedStatusCount = value;
	    }

        [XmlElement(ElementName="StatusFavoriteCount")]
	    public string StatusFavoriteCount {
		    get => _StatusFavoriteCount;
		    set => _StatusFavoriteCount = value;
	    }

        [XmlElement(ElementName="StatusFavorited")]
	    public string StatusFavorited {
		    get => _StatusFavorited;
		    set => _StatusFavorited = value;
	    }

        [XmlElement(ElementName="StatusRetweeted")]
	    public string StatusRetweeted {
		    get => _StatusRetweeted;
		    set => _StatusRetweeted = value;
	    }

        [XmlElement(ElementName="StatusLang")]
	    public string StatusLang {
		    get => _StatusLang;
		    set => _StatusLang = value;
	    }

        [XmlElement(ElementName="ContributorsEnabled")]
	    public string ContributorsEnabled {
		    get => _ContributorsEnabled;
		    set => _ContributorsEnabled = value;
	    }

        [XmlElement(ElementName="IsTranslator")]
	    public string IsTranslator {
		    get => _IsTranslator;
		    set => _IsTranslator = value;
	    }

        [XmlElement(ElementName="IsTranslationEnabled")]
	    public string IsTranslationEnabled {
		    get => _IsTranslationEnabled;
		    set => _IsTranslationEnabled = value;
	    }

        /// <summary>
        /// Color and image fields are text only, with no validation of format or URL shape.
        /// </summary>
        [XmlElement(ElementName="ProfileBackgroundColor")]
	    public string ProfileBackgroundColor {
		    get => _ProfileBackgroundColor;
		    set => _ProfileBackgroundColor = value;
	    }

        [XmlElement(ElementName="ProfileBackgroundImageUrl")]
	    public string ProfileBackgroundImageUrl {
		    get => _ProfileBackgroundImageUrl;
		    set => _ProfileBackgroundImageUrl = value;
	    }

        [XmlElement(ElementName="ProfileBackgroundImageUrlHttps")]
	    public string ProfileBackgroundImageUrlHttps {
		    get => _ProfileBackgroundImageUrlHttps;
		    set => _ProfileBackgroundImageUrlHttps = value;
	    }

        [XmlElement(ElementName="ProfileBackgroundTile")]
	    public string ProfileBackgroundTile {
		    get => _ProfileBackgroundTile;
		    set => _ProfileBackgroundTile = value;
	    }

        [XmlElement(ElementName="ProfileImageUrl")]
	    public string ProfileImageUrl {
		    get => _ProfileImageUrl;
		    set => _ProfileImageUrl = value;
	    }

        [XmlElement(ElementName="ProfileImageUrlHttps")]
	    public string ProfileImageUrlHttps {
		    get => _ProfileImageUrlHttps;
		    set => _ProfileImageUrlHttps = value;
	    }

        [XmlElement(ElementName="ProfileBannerUrl")]
	    public string ProfileBannerUrl {
		    get => _ProfileBannerUrl;
		    set => _ProfileBannerUrl = value;
	    }

        [XmlElement(ElementName="ProfileLinkColor")]
	    public string ProfileLinkColor {
		    get => _ProfileLinkColor;
		    set => _ProfileLinkColor = value;
	    }

        [XmlElement(ElementName="ProfileSidebarBorderColor")]
	    public string ProfileSidebarBorderColor {
		    get => _ProfileSidebarBorderColor;
		    set => _ProfileSidebarBorderColor = value;
	    }

        [XmlElement(ElementName="ProfileSidebarFillColor")]
	    public string ProfileSidebarFillColor {
		    get => _ProfileSidebarFillColor;
		    set => _ProfileSidebarFillColor = value;
	    }

        [XmlElement(ElementName="ProfileTextColor")]
	    public string ProfileTextColor {
		    get => _ProfileTextColor;
		    set => _ProfileTextColor = value;
	    }

        [XmlElement(ElementName="ProfileUseBackgroundImage")]
	    public string ProfileUseBackgroundImage {
		    get => _ProfileUseBackgroundImage;
		    set => _ProfileUseBackgroundImage = value;
	    }

        [XmlElement(ElementName="DefaultProfile")]
	    public string DefaultProfile {
		    get => _DefaultProfile;
		    set => _DefaultProfile = value;
	    }

        [XmlElement(ElementName="DefaultProfileImage")]
	    public string DefaultProfileImage {
		    get => _DefaultProfileImage;
		    set => _DefaultProfileImage = value;
	    }

        /// <summary>
        /// Following, FollowRequestSent and Notifications are independent string fields, each bound
        /// from its own element.
        /// </summary>
        [XmlElement(ElementName="Following")]
	    public string Following {
		    get => _Following;
		    set => _Following = value;
	    }

        [XmlElement(ElementName="FollowRequestSent")]
	    public string FollowRequestSent {
		    get => _FollowRequestSent;
		    set => _FollowRequestSent = value;
	    }

        [XmlElement(ElementName="Notifications")]
	    public string Notifications {
		    get => _Notifications;
		    set => _Notifications = value;
	    }

        /// <summary>
        /// The final nested child element. Its content binds through the UrlEntities type's own
        /// mappings, and a missing element leaves this null.
        /// </summary>
        [XmlElement(ElementName="UrlEntities")]
	    public UrlEntities UrlEntities {
		    get => _UrlEntities;
		    set => _UrlEntities = value;
	    }
    }


}
