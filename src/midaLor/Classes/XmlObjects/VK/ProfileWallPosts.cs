/*
 * Shapes the XML of VK wall posts for deserialization: ProfileWallPosts wraps a list of
 * ProfileWall entries, and CommunityWall (post type 6) inherits ProfileWall, so changing a
 * property here changes both reply shapes.
 */
using System;
using System.Collections.Generic;

namespace midaLor.Classes.XmlObjects.VK
{
    /// <summary>
    /// VK post type 2: &lt;ProfileWallPosts&gt;&lt;ProfileWallPostsList&gt;&lt;ProfileWall&gt;...
    /// </summary>
    public class ProfileWallPosts
    {
        /// <summary>
        /// A new object starts with an empty list, so code reading it need not test for null.
        /// </summary>
        public List<ProfileWall> ProfileWallPostsList { get; set; } = new List<ProfileWall>();
    }

    /// <summary>
    /// One wall post. AutoId and ScreenName are set by the crawler, not read from the reply.
    /// </summary>
    public class ProfileWall
    {
        public int AutoId { get; set; }
        public string ScreenName { get; set; }
        public string VK_WALL_ID { get; set; }
        public string VK_ID { get; set; }
        /// <summary>
        /// Kept as text, unlike the int counts below.
        /// </summary>
        public string TOTAL_POST { get; set; }
        public string FROM_ID { get; set; }
        public string TO_ID { get; set; }
        /// <summary>
        /// Not nullable: when left unset it stays DateTime.MinValue.
        /// </summary>
        public DateTime CREATED_DATE { get; set; }
        public string WALL_TEXT { get; set; }
        public string COMMENTS { get; set; }
        public int TOTAL_LIKES { get; set; }
        public int TOTAL_REPOSTS { get; set; }
        public string FIRST_NAME { get; set; }
        public string LAST_NAME { get; set; }
        public string PHOTO_URL { get; set; }
        public string WALL_POST_TYPE { get; set; }
        public string WALL_POST_URL { get; set; }
        public string URL { get; set; }
        public string TITLE { get; set; }
        public string DESCRIPTION { get; set; }
    }
}
