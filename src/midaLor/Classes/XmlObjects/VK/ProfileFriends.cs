using System.Collections.Generic;

namespace midaLor.Classes.XmlObjects.VK
{
    /// <summary>
    /// VK post types 3, 4 and 5 (friends, followers, community users):
    /// &lt;ProfileFriends&gt;&lt;ProfileFriendsList&gt;&lt;VKFriend&gt;...
    /// </summary>
    public class ProfileFriends
    {
        public List<VKFriend> ProfileFriendsList { get; set; } = new List<VKFriend>();
    }

    /// <summary>
    /// One friend, follower or community user. AutoId, ScreenName and FRIEND_TYPE (the post type)
    /// are set by the crawler, not read from the reply.
    /// </summary>
    public class VKFriend
    {
        public int AutoId { get; set; }
        public string ScreenName { get; set; }
        public string VK_FRIEND_ID { get; set; }
        public string VK_ID { get; set; }
        public int FRIEND_TYPE { get; set; }
        public string DESCRIPTION { get; set; }
    }
}
