using System.Collections.Generic;

namespace midaLor.Classes.XmlObjects.VK
{
    /// <summary>
    /// VK post type 6: &lt;CommunityWallPosts&gt;&lt;CommunityWallPostsList&gt;&lt;CommunityWall&gt;...
    /// </summary>
    public class CommunityWallPosts
    {
        public List<CommunityWall> CommunityWallPostsList { get; set; } = new List<CommunityWall>();
    }

    /// <summary>
    /// One post of a community wall: the same fields as a profile wall post.
    /// </summary>
    public class CommunityWall : ProfileWall
    {
    }
}
