namespace midaLor.Classes.XmlObjects.VK
{
    /// <summary>
    /// VK post type 1: the reply of GetVKDetails, &lt;ProfileDetails&gt;&lt;ProfileDetailsObject&gt;...
    /// </summary>
    public class ProfileDetails
    {
        public SingleProfileDetails ProfileDetailsObject { get; set; }
    }

    /// <summary>
    /// One VK profile. AutoId and ScreenName are set by the crawler, not read from the reply.
    /// </summary>
    public class SingleProfileDetails
    {
        public int AutoId { get; set; }
        public string ScreenName { get; set; }
        public string VK_USER_ID { get; set; }
        public string VK_ID { get; set; }
        public string UNIQUE_IDENTIFIER { get; set; }
        public string FIRST_NAME { get; set; }
        public string LAST_NAME { get; set; }
        public string GENDER { get; set; }
        public string DOMAIN { get; set; }
        /// <summary>
        /// As VK gives it (d.m.yyyy or d.m); VkBlo rewrites it before the insert.
        /// </summary>
        public string BIRTH_DATE { get; set; }
        public string CITY { get; set; }
        public string COUNTRY { get; set; }
        public string PHOTO_URL { get; set; }
        public string STATUS { get; set; }
        /// <summary>
        /// Unix time of the last visit.
        /// </summary>
        public long LAST_SEEN_TIME { get; set; }
        public int ALBUMS_COUNT { get; set; }
        public int VIDEOS_COUNT { get; set; }
        public int AUDIOS_COUNT { get; set; }
        public int NOTE_COUNT { get; set; }
        public int PHOTOS_COUNT { get; set; }
        public int GROUPS_COUNT { get; set; }
        public int FOLLOWERS_COUNT { get; set; }
    }
}
