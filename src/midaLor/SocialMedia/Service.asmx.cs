using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;


namespace midaLor.SocialMedia {
    public partial class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Each event keeps its subscribers in its own delegate field, and its add and remove
        /// accessors must name the same field. If they pointed at different fields, handlers would
        /// hear another request's completion, or could never be removed.
        /// </summary>
        public event RW_GetFacebookProfileDetailsCompletedEventHandler RW_GetFacebookProfileDetailsCompleted {
            // Delegates are immutable, so += builds a new invocation list. A null field simply
            // becomes the single handler. Adding the same handler twice makes it run twice per
            // completion.
            add { aux += value; }
            // Removing a handler that was never added leaves the list unchanged. If a handler was
            // added more than once, only its last occurrence is dropped. Removing the final
            // handler sets the field back to null.
            remove { aux -= value; }
        }
        
        public event RW_GetFacebookAlbumPhotosCompletedEventHandler RW_GetFacebookAlbumPhotosCompleted {
            add { auy += value; }
            remove { auy -= value; }
        }
        
        public event GetFacebookLivePostsCompletedEventHandler GetFacebookLivePostsCompleted {
            add { auz += value; }
            remove { auz -= value; }
        }
        
        public event GetFacebookPostCommentsCompletedEventHandler GetFacebookPostCommentsCompleted {
            add { ava += value; }
            remove { ava -= value; }
        }
        
        public event GetFacebookProfileInfoCompletedEventHandler GetFacebookProfileInfoCompleted {
            add { avb += value; }
            remove { avb -= value; }
        }
        
        public event GetFacebookGroupInfoCompletedEventHandler GetFacebookGroupInfoCompleted {
            add { avc += value; }
            remove { avc -= value; }
        }
        
        public event GetLinkedInProfileCompletedEventHandler GetLinkedInProfileCompleted {
            add { avd += value; }
            remove { avd -= value; }
        }
        
        public event GetBingSearchDetailsCompletedEventHandler GetBingSearchDetailsCompleted {
            add { ave += value; }
            remove { ave -= value; }
        }
        
        public event GetNewsChannelsCompletedEventHandler GetNewsChannelsCompleted {
            add { avf += value; }
            remove { avf -= value; }
        }
        
        public event GetNewsFeedCompletedEventHandler GetNewsFeedCompleted {
            add { avg += value; }
            remove { avg -= value; }
        }
        
        public event GetMonitorNewsFeedCompletedEventHandler GetMonitorNewsFeedCompleted {
            add { avh += value; }
            remove { avh -= value; }
        }
        
        public event GetGlobalSearchCompletedEventHandler GetGlobalSearchCompleted {
            add { avi += value; }
            remove { avi -= value; }
        }
        
        public event GetGroupNewsFeedCompletedEventHandler GetGroupNewsFeedCompleted {
            add { avj += value; }
            remove { avj -= value; }
        }
        
        public event GetGroupRssLinksCompletedEventHandler GetGroupRssLinksCompleted {
            add { avk += value; }
            remove { avk -= value; }
        }
        
        public event CreateNewsFeedMonitorCompletedEventHandler CreateNewsFeedMonitorCompleted {
            add { avl += value; }
            remove { avl -= value; }
        }

        public event GetYoutubeFeedsCompletedEventHandler GetYoutubeFeedsCompleted {
            add { avm += value; }
            remove { avm -= value; }
        }

        public event ProcessYoutubeCompletedEventHandler ProcessYoutubeCompleted {
            add { avn += value; }
            remove { avn -= value; }
        }

        /// <summary>
        /// Followers and following look alike but use separate fields, avo and avp, so a handler on
        /// one never receives the other's results.
        /// </summary>
        public event GetTwitterFollowersCompletedEventHandler GetTwitterFollowersCompleted {
            add { avo += value; }
            remove { avo -= value; }
        }
        
        public event GetTwitterFollowingCompletedEventHandler GetTwitterFollowingCompleted {
            add { avp += value; }
            remove { avp -= value; }
        }
        
        public event GetFriendsCountCompletedEventHandler GetFriendsCountCompleted {
            add { avq += value; }
            remove { avq -= value; }
        }
        
        public event GetTwitterSubscribedListsCompletedEventHandler GetTwitterSubscribedListsCompleted {
            add { avr += value; }
            remove { avr -= value; }
        }
        
        public event GetTwitterOwnedListsCompletedEventHandler GetTwitterOwnedListsCompleted {
            add { avs += value; }
            remove { avs -= value; }
        }
        
        public event GetInstagramUserProfileCompletedEventHandler GetInstagramUserProfileCompleted {
            add { avt += value; }
            remove { avt -= value; }
        }
        
        public event GetInstagramUserSearchCompletedEventHandler GetInstagramUserSearchCompleted {
            add { avu += value; }
            remove { avu -= value; }
        }
        
        /// <summary>
        /// GetTwiterUserDetailsCompleted and GetTwitterUserDetailsForIDCompleted are distinct
        /// events with separate fields, avv and avw. Subscribing to one does not cover the other.
        /// </summary>
        public event GetTwiterUserDetailsCompletedEventHandler GetTwiterUserDetailsCompleted {
            add { avv += value; }
            remove { avv -= value; }
        }
        
        public event GetTwitterUserDetailsForIDCompletedEventHandler GetTwitterUserDetailsForIDCompleted {
            add { avw += value; }
            remove { avw -= value; }
        }
    }
}
