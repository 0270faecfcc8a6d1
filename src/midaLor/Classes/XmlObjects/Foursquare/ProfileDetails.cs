namespace midaLor.Classes.XmlObjects.Foursquare
{
    /// <Summary>
    /// Representation of a Foursquare user profile.
    /// </Summary>
    public class ProfileDetails
    {
        /// <Summary>
        /// Gets or Sets the Value of Id.
        /// </Summary>
        public int Id { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Unique AutoId.
        /// </Summary>
        public string AutoId { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of ScreenName.
        /// </Summary>
        public string ScreenName { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of FourSquareId.
        /// </Summary>
        public int FourSquareId { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of FourSquareUserId.
        /// </Summary>
        public int FourSquareUserId { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of FirstName.
        /// </Summary>
        public string FirstName { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of LastName.
        /// </Summary>
        public string LastName { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Gender.
        /// </Summary>
        public string Gender { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CanonicalUrl.
        /// </Summary>
        public string CanonicalUrl { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of PhotoUrl.
        /// </Summary>
        public string PhotoUrl { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of FriendsCount.
        /// </Summary>
        public int FriendsCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of TipsCount.
        /// </Summary>
        public int TipsCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of HomeCity.
        /// </Summary>
        public string HomeCity { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Biography.
        /// </Summary>
        public string Biography { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CheckinPings.
        /// </Summary>
        public string CheckinPings { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Pings.
        /// </Summary>
        public bool Pings { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of FoursquareType.
        /// </Summary>
        public string FoursquareType { get; set; }
       
        /// <Summary>
        /// Gets or Sets the Value of MayorshipsCount.
        /// </Summary>
        public int MayorshipsCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of PhotosCount.
        /// </Summary>
        public int PhotosCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CheckinsCount.
        /// </Summary>
        public int CheckinsCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of ListsCount.
        /// </Summary>
        public int ListsCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of FollowersCount.
        /// </Summary>
        public int FollowersCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of FollowingCount.
        /// </Summary>
        public int FollowingCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of IsDeleted.
        /// </Summary>
        public bool IsDeleted { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of TimeStamp.
        /// </Summary>
        public System.DateTime TimeStamp { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of UniqueId.
        /// </Summary>
        public string UniqueId { get; set; }
    }
}
