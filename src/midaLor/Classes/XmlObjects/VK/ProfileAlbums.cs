using System;
using System.Collections.Generic;

namespace midaLor.Classes.XmlObjects.VK
{
    /// <summary>
    /// VK post type 7: &lt;ProfileAlbums&gt;&lt;ProfileAlbumsList&gt;&lt;ProfileAlbum&gt;...
    /// </summary>
    public class ProfileAlbums
    {
        public List<ProfileAlbum> ProfileAlbumsList { get; set; } = new List<ProfileAlbum>();
    }

    /// <summary>
    /// One photo album. AutoId and ScreenName are set by the crawler, not read from the reply.
    /// </summary>
    public class ProfileAlbum
    {
        public int AutoId { get; set; }
        public string ScreenName { get; set; }
        public long VK_ID { get; set; }
        public string UNIQUE_IDENTIFIER { get; set; }
        public string ALBUM_ID { get; set; }
        public string ALBUM_NAME { get; set; }
        public string ALBUM_DESCRIPTION { get; set; }
        public int ALBUM_PHOTO_COUNT { get; set; }
        public DateTime CREATED_TIME { get; set; }
        public DateTime UPDATED_TIME { get; set; }
        public string PHOTO_URL { get; set; }
    }
}
