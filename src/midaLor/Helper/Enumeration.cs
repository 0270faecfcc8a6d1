/*
 * Maps eight named members to the fixed codes 1 to 8; default(vkPostType) is 0, which matches no
 * member.
 */
namespace midaLor.Helper
{
    public class Enumeration
    {
        public enum vkPostType
        {
            User = 1,
            Wall = 2,
            Friends = 3,
            Followers = 4,
            CommunityUsers = 5,
            CommunityWall = 6,
            Albums = 7,
            AlbumPhotos = 8
        }
    }
}
