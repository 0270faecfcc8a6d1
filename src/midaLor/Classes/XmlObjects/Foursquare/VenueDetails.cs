namespace midaLor.Classes.XmlObjects.Foursquare
{
    /// <Summary>
    /// Representation of a Foursquare venue.
    /// </Summary>
    public class VenueDetails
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
        /// <summary>
        /// Gets or Sets the Value of ReceivedId. Unlike the int FoursquareId below, it is a string,
        /// so it holds any text as given with no numeric conversion. It stays null until assigned,
        /// while the int fields start at zero.
        /// </summary>
        public string ReceivedId { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of FoursquareId.
        /// </Summary>
        public int FoursquareId { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Contact.
        /// </Summary>
        public string Contact { get; set; }
      
        /// <Summary>
        /// Gets or Sets the Value of Latitude.
        /// </Summary>
        public double Latitude { get; set; }
      
        /// <Summary>
        /// Gets or Sets the Value of Longitude.
        /// </Summary>
        public double Longitude { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Country.
        /// </Summary>
        public string Country { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CountryCode.
        /// </Summary>
        public string CountryCode { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of State.
        /// </Summary>
        public string State { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of City.
        /// </Summary>
        public string City { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of FormattedAddress.
        /// </Summary>
        public string FormattedAddress { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of Url.
        /// </Summary>
        public string Url { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of CategoryId.
        /// </Summary>
        public string CategoriesId { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CategoryName.
        /// </Summary>
        public string CategoriesName { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CategoryPluralName.
        /// </Summary>
        public string CategoriesPluralName { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CategoryShortName.
        /// </Summary>
        public string CategoriesShortName { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CategoriesIcon.
        /// </Summary>
        public string CategoriesIcon { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of Verified.
        /// </Summary>
        public bool Verified { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of CheckinsCount.
        /// </Summary>
        public int CheckinsCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of UserCount.
        /// </Summary>
        public int UserCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of TipCount.
        /// </Summary>
        public int TipCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of VisitsCount.
        /// </Summary>
        public int VisitsCount { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of WebsiteUrl.
        /// </Summary>
        public string WebsiteUrl { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of Hours.
        /// </Summary>
        public string Hours { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of Popular.
        /// </Summary>
        public string Popular { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of PriceTier.
        /// </Summary>
        public int PriceTier { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of PriceMessage.
        /// </Summary>
        public string PriceMessage { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of PriceCurrency.
        /// </Summary>
        public string PriceCurrency { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Rating.
        /// </Summary>
        public double Rating { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of BeenHereCount.
        /// </Summary>
        public int BeenHereCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of SpecialsCount.
        /// </Summary>
        public int SpecialsCount { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of HereNowCount.
        /// </Summary>
        public int HereNowCount { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of CreatedAt.
        /// </Summary>
        public string CreatedAt { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of TipsCount.
        /// </Summary>
        public int TipsCount { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of ListedCount.
        /// </Summary>
        public int ListedCount { get; set; }
      
        /// <Summary>
        /// Gets or Sets the Value of Tags.
        /// </Summary>
        public string Tags { get; set; }
        
        /// <Summary>
        /// Gets or Sets the Value of ShortUrl.
        /// </Summary>
        public string ShortUrl { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of PhotosCount.
        /// </Summary>
        public int PhotosCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of LikesCount.
        /// </Summary>
        public int LikesCount { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Like.
        /// </Summary>
        public bool VenueLike { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Dislike.
        /// </Summary>
        public bool VenueDislike { get; set; }

        /// <Summary>
        /// Gets or Sets the Value of Flags.
        /// </Summary>
        public bool Flags { get; set; }
        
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
