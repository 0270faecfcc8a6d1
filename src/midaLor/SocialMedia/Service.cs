namespace midaLor.SocialMedia {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SystemColumns))]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://tempuri.org/")]
    public partial class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private AuthHeader authHeaderValueField;
        
        private System.Threading.SendOrPostCallback GetDnsDbDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetContentDBDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllGroupsInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGroupMonitorsInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGroupMonitorsDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateAppUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateCDWithLoginCodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisterInstagramDeviceOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetAvatarInstagramPostConfirmationOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInstagramPostInProgressOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDeviceDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendAvatarInstagram_GCM_notificationOperationCompleted;
        
        private System.Threading.SendOrPostCallback ObtainInstagramUserMediaCommentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsEmailExistOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEmailDetailInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFourSquareUserDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFourSquareVenuesPhotosOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFourSquareVenuesFeedbackOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFourSquareVenuesDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwiterUserDetailsExOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetKuwaitMortaitiesDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUSTreasuryDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ACL_EncryptDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDistibutedServiceURLOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSitesListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOnlineTweetsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOfflineTweetsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOnlineTweetsExOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTweetStatisticsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTweetsWithEntitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback TwitterKeywordSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback TwitterKeywordSearchExOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwitterUserMentionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwitterUserMentionsExOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOnlineFacebookPostsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFacebookGroupPostsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RW_GetFacebookPostsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RW_GetFacebookProfileDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback RW_GetFacebookAlbumPhotosOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFacebookLivePostsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFacebookPostCommentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFacebookProfileInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFacebookGroupInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLinkedInProfileOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBingSearchDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetNewsChannelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetNewsFeedOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMonitorNewsFeedOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGlobalSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGroupNewsFeedOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGroupRssLinksOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateNewsFeedMonitorOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetYoutubeFeedsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProcessYoutubeOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwitterFollowersOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwitterFollowingOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFriendsCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwitterSubscribedListsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwitterOwnedListsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInstagramUserProfileOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInstagramUserSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwiterUserDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwitterUserDetailsForIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReTweetsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTwitterFriendIdsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProcessTwitterFriendIdsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGooglePlusPublicPostOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProcessGooglePlusOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDeepWebDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWebsitesListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWebsiteMonitorDetailsContentOperationCompleted;
        
        private System.Threading.SendOrPostCallback QueryWebsitesOperationCompleted;
        
        private System.Threading.SendOrPostCallback CrawlWebsiteOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateWebsitesMonitorOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProcessMonitorsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProcessTwitterOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProcessTwitterUserDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ParallelProcessTwitterOperationCompleted;
        
        private System.Threading.SendOrPostCallback ProcessTwitterFavoritesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWikiDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWikiHackingTeamEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWikiTgifEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendXMLOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFlickrPhotosOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFlickrProfileInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTopHashTagsByLocationOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReTweetInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCountryListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCountryMonSourceListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCountryMonContentOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCountryMonCountryListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCountryMonCountryFlagOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTumblrPostsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVKDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGooglePlusUserProfileInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTweetsByTweetIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback SkypeResolverOperationCompleted;
        
        private System.Threading.SendOrPostCallback ObtainInstagramPopularMediaOperationCompleted;
        
        private System.Threading.SendOrPostCallback ObtainInstagramUserMediaOperationCompleted;
        
        private System.Threading.SendOrPostCallback ObtainInstagramUserSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback ObtainInstagramUserDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ObtainInstagramPrivateUserDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddUpdateSentimentalDictionaryOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddUpdatePhraseIgnoreListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEmailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEmailDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEmailDetailsExOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public Service() {
            this.Url = global::midaLor.Properties.Settings.Default.midaLor_SocialMedia_Service;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public AuthHeader AuthHeaderValue {
            get {
                return this.authHeaderValueField;
            }
            set {
                this.authHeaderValueField = value;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event GetDnsDbDetailsCompletedEventHandler GetDnsDbDetailsCompleted;
        
        public event GetContentDBDetailsCompletedEventHandler GetContentDBDetailsCompleted;
        
        public event GetAllGroupsInfoCompletedEventHandler GetAllGroupsInfoCompleted;
        
        public event GetGroupMonitorsInfoCompletedEventHandler GetGroupMonitorsInfoCompleted;
        
        public event GetGroupMonitorsDetailsCompletedEventHandler GetGroupMonitorsDetailsCompleted;
        
        public event ValidateAppUserCompletedEventHandler ValidateAppUserCompleted;
        
        public event UpdateCDWithLoginCodeCompletedEventHandler UpdateCDWithLoginCodeCompleted;
        
        public event RegisterInstagramDeviceCompletedEventHandler RegisterInstagramDeviceCompleted;
        
        public event SetAvatarInstagramPostConfirmationCompletedEventHandler SetAvatarInstagramPostConfirmationCompleted;
        
        public event GetInstagramPostInProgressCompletedEventHandler GetInstagramPostInProgressCompleted;
        
        public event GetDeviceDetailsCompletedEventHandler GetDeviceDetailsCompleted;
    }
}
