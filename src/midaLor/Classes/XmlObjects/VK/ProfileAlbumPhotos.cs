using System;
using System.Collections.Generic;

namespace midaLor.Classes.XmlObjects.VK
{
    /// <summary>
    /// VK post type 8, one page: &lt;ProfileAlbumPhotos&gt;&lt;ProfileAlbumPhotosList&gt;&lt;ProfileAlbumPhoto&gt;...
    /// </summary>
    public class ProfileAlbumPhotos
    {
        public List<ProfileAlbumPhoto> ProfileAlbumPhotosList { get; set; } = new List<ProfileAlbumPhoto>();
    }

    /// <summary>
    /// One album photo. AutoId and ScreenName are set by the crawler; IsProc and InternalUrl by
    /// VkBlo.SavePhotoToServer (0 not saved, 1 saved, 2 failed; the saved copy's path, else PHOTO_URL).
    /// </summary>
    public class ProfileAlbumPhoto
    {
        public int AutoId { get; set; }
        public string ScreenName { get; set; }
        public int IsProc { get; set; }
        public string InternalUrl { get; set; }
        public string VK_ID { get; set; }
        public string UNIQUE_IDENTIFIER { get; set; }
        public long ALBUM_ID { get; set; }
        public long PHOTO_ID { get; set; }
        public string PHOTO_URL { get; set; }
        public DateTime CREATED_TIME { get; set; }
        public string TEXT { get; set; }
        public int USER_LIKES { get; set; }
        public int LIKES_COUNT { get; set; }
        public string COMMENTS { get; set; }
        public int COMMENTS_COUNT { get; set; }
    }
}
