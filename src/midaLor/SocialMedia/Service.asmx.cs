/*
 * Exposes the completion events of a SOAP client proxy; the class derives from
 * SoapHttpClientProtocol. Each event has explicit add and remove accessors that attach or detach
 * handlers on a private delegate field with the same name but a lowercase first letter, so
 * subscribers never touch the field directly. Because the accessors are explicit, the event name
 * cannot be invoked directly, and raising an event means invoking its field. Handlers attached
 * before that invocation are the ones that run.
 */
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;


namespace midaLor.SocialMedia {
    public partial class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Adding the same handler twice puts it in the invocation list twice, so it runs twice
        /// each time the field is invoked; one removal drops only the last matching occurrence.
        /// </summary>
        public event RW_GetFacebookProfileDetailsCompletedEventHandler RW_GetFacebookProfileDetailsCompleted {
            add { rw_GetFacebookProfileDetailsCompleted += value; }
            remove { rw_GetFacebookProfileDetailsCompleted -= value; }
        }
        
        /// <summary>
        /// Removing a handler that was never added leaves the field unchanged instead of throwing,
        /// and adding null leaves the list as it was.
        /// </summary>
        public event RW_GetFacebookAlbumPhotosCompletedEventHandler RW_GetFacebookAlbumPhotosCompleted {
            add { rw_GetFacebookAlbumPhotosCompleted += value; }
            remove { rw_GetFacebookAlbumPhotosCompleted -= value; }
        }
        
        /// <summary>
        /// Once every handler has been removed the field returns to null, so any code invoking it
        /// has to check for null first.
        /// </summary>
        public event GetFacebookLivePostsCompletedEventHandler GetFacebookLivePostsCompleted {
            add { getFacebookLivePostsCompleted += value; }
            remove { getFacebookLivePostsCompleted -= value; }
        }
        
        public event GetFacebookPostCommentsCompletedEventHandler GetFacebookPostCommentsCompleted {
            add { getFacebookPostCommentsCompleted += value; }
            remove { getFacebookPostCommentsCompleted -= value; }
        }
        
        public event GetFacebookProfileInfoCompletedEventHandler GetFacebookProfileInfoCompleted {
            add { getFacebookProfileInfoCompleted += value; }
            remove { getFacebookProfileInfoCompleted -= value; }
        }
        
        public event GetFacebookGroupInfoCompletedEventHandler GetFacebookGroupInfoCompleted {
            add { getFacebookGroupInfoCompleted += value; }
            remove { getFacebookGroupInfoCompleted -= value; }
        }
        
        /// <summary>
        /// The LinkedIn, Bing, news, monitor and group events follow the same pattern, each with
        /// its own field, so a handler runs only when its own event's field is invoked.
        /// </summary>
        public event GetLinkedInProfileCompletedEventHandler GetLinkedInProfileCompleted {
            add { getLinkedInProfileCompleted += value; }
            remove { getLinkedInProfileCompleted -= value; }
        }
        
        public event GetBingSearchDetailsCompletedEventHandler GetBingSearchDetailsCompleted {
            add { getBingSearchDetailsCompleted += value; }
            remove { getBingSearchDetailsCompleted -= value; }
        }
        
        public event GetNewsChannelsCompletedEventHandler GetNewsChannelsCompleted {
            add { getNewsChannelsCompleted += value; }
            remove { getNewsChannelsCompleted -= value; }
        }
        
        public event GetNewsFeedCompletedEventHandler GetNewsFeedCompleted {
            add { getNewsFeedCompleted += value; }
            remove { getNewsFeedCompleted -= value; }
        }
        
        public event GetMonitorNewsFeedCompletedEventHandler GetMonitorNewsFeedCompleted {
            add { getMonitorNewsFeedCompleted += value; }
            remove { getMonitorNewsFeedCompleted -= value; }
        }
        
        public event GetGlobalSearchCompletedEventHandler GetGlobalSearchCompleted {
            add { getGlobalSearchCompleted += value; }
            remove { getGlobalSearchCompleted -= value; }
        }
        
        public event GetGroupNewsFeedCompletedEventHandler GetGroupNewsFeedCompleted {
            add { getGroupNewsFeedCompleted += value; }
            remove { getGroupNewsFeedCompleted -= value; }
        }
        
        public event GetGroupRssLinksCompletedEventHandler GetGroupRssLinksCompleted {
            add { getGroupRssLinksCompleted += value; }
            remove { getGroupRssLinksCompleted -= value; }
        }
        
        /// <summary>
        /// CreateNewsFeedMonitorCompleted and GetMonitorNewsFeedCompleted have similar names but
        /// use separate fields, so a handler on one is not called for the other.
        /// </summary>
        public event CreateNewsFeedMonitorCompletedEventHandler CreateNewsFeedMonitorCompleted {
            add { createNewsFeedMonitorCompleted += value; }
            remove { createNewsFeedMonitorCompleted -= value; }
        }

        /// <summary>
        /// The two YouTube events are also independent: GetYoutubeFeedsCompleted uses
        /// getYoutubeFeedsCompleted and ProcessYoutubeCompleted uses processYoutubeCompleted.
        /// </summary>
        public event GetYoutubeFeedsCompletedEventHandler GetYoutubeFeedsCompleted {
            add { getYoutubeFeedsCompleted += value; }
            remove { getYoutubeFeedsCompleted -= value; }
        }

        public event ProcessYoutubeCompletedEventHandler ProcessYoutubeCompleted {
            add { processYoutubeCompleted += value; }
            remove { processYoutubeCompleted -= value; }
        }

        /// <summary>
        /// Followers and following look alike but use separate fields, getTwitterFollowersCompleted
        /// and getTwitterFollowingCompleted, so a handler on one never receives the other's results.
        /// </summary>
        public event GetTwitterFollowersCompletedEventHandler GetTwitterFollowersCompleted {
            add { getTwitterFollowersCompleted += value; }
            remove { getTwitterFollowersCompleted -= value; }
        }
        
        /// <summary>
        /// Each event has its own delegate type, so a method written for the followers event
        /// attaches here only if its signature also fits GetTwitterFollowingCompletedEventHandler.
        /// </summary>
        public event GetTwitterFollowingCompletedEventHandler GetTwitterFollowingCompleted {
            add { getTwitterFollowingCompleted += value; }
            remove { getTwitterFollowingCompleted -= value; }
        }
        
        /// <summary>
        /// GetFriendsCountCompleted keeps its own field, separate from the followers and following
        /// fields.
        /// </summary>
        public event GetFriendsCountCompletedEventHandler GetFriendsCountCompleted {
            add { getFriendsCountCompleted += value; }
            remove { getFriendsCountCompleted -= value; }
        }
        
        public event GetTwitterSubscribedListsCompletedEventHandler GetTwitterSubscribedListsCompleted {
            add { getTwitterSubscribedListsCompleted += value; }
            remove { getTwitterSubscribedListsCompleted -= value; }
        }
        
        /// <summary>
        /// Owned lists and subscribed lists are stored in separate fields, so code that needs both
        /// results must subscribe to each event.
        /// </summary>
        public event GetTwitterOwnedListsCompletedEventHandler GetTwitterOwnedListsCompleted {
            add { getTwitterOwnedListsCompleted += value; }
            remove { getTwitterOwnedListsCompleted -= value; }
        }
        
        public event GetInstagramUserProfileCompletedEventHandler GetInstagramUserProfileCompleted {
            add { getInstagramUserProfileCompleted += value; }
            remove { getInstagramUserProfileCompleted -= value; }
        }
        
        /// <summary>
        /// The Instagram profile and user search events are likewise independent of each other.
        /// </summary>
        public event GetInstagramUserSearchCompletedEventHandler GetInstagramUserSearchCompleted {
            add { getInstagramUserSearchCompleted += value; }
            remove { getInstagramUserSearchCompleted -= value; }
        }
        
        /// <summary>
        /// GetTwiterUserDetailsCompleted and GetTwitterUserDetailsForIDCompleted are distinct
        /// events with separate fields, getTwiterUserDetailsCompleted and
        /// getTwitterUserDetailsForIDCompleted. Subscribing to one does not cover the other.
        /// </summary>
        public event GetTwiterUserDetailsCompletedEventHandler GetTwiterUserDetailsCompleted {
            add { getTwiterUserDetailsCompleted += value; }
            remove { getTwiterUserDetailsCompleted -= value; }
        }
        
        public event GetTwitterUserDetailsForIDCompletedEventHandler GetTwitterUserDetailsForIDCompleted {
            add { getTwitterUserDetailsForIDCompleted += value; }
            // To detach, pass the same delegate instance or an equal one built from the same
            // method and target; otherwise nothing is removed and the original handler stays
            // attached.
            remove { getTwitterUserDetailsForIDCompleted -= value; }
        }
    }
}
