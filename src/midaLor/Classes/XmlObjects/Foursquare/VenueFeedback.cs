namespace midaLor.Classes.XmlObjects.Foursquare
{
    /// <Summary>
    /// Representation of feedback left on a Foursquare venue.
    /// </Summary>
    public class VenueFeedback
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
        /// Gets or Sets the Value of FoursquareId.
        /// </Summary>
        public int FoursquareId { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of FeedbackId.
        /// </Summary>
        public string FeedbackId { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CreatedAt.
        /// </Summary>
        public string CreatedAt { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Description.
        /// </Summary>
        public string Description { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Type.
        /// </Summary>
        public string Type { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of CanonicalUrl.
        /// </Summary>
        public string CanonicalUrl { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of LikesCount.
        /// </Summary>
        public int LikesCount { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of FoursquareLike.
        /// </Summary>
        public bool FoursquareLike { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of LogView.
        /// </Summary>
        public bool LogView { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Agree.
        /// </Summary>
        public int AgreeCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Disagree.
        /// </Summary>
        public int DisagreeCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Todo.
        /// </Summary>
        public int TodoCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of FoursquareUserId.
        /// </Summary>
        public string FoursquareUserId { get; set; }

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
        /// Gets or Sets the Value of UserProfileUrl.
        /// </Summary>
        public string UserProfileUrl { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of AuthorInteractionType.
        /// </Summary>
        public string AuthorInteractionType { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of IsDeleted.
        /// </Summary>
        public bool IsDeleted { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of TimeStamp.
        /// </Summary>
        public System.DateTime TimeStamp { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of UniqueKey.
        /// </Summary>
        public string UniqueKey { get; set; }
    }
}
