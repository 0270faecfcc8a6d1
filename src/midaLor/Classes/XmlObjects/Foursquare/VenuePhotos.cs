/*
 * Holds one photo record as plain mutable data: identifiers, source and photo URLs, visibility,
 * the poster's name, gender and profile URL, a deletion flag, a timestamp and a unique key. Each
 * property reads and writes only its own private field, with no validation, conversion or
 * cross-field checks, so callers can set any value, including null strings, in any order.
 */
using System;

namespace midaLor.Classes.XmlObjects.Foursquare
{
    public class VenuePhotos
    {
        /// <summary>
        /// Until set, the int fields are 0, the string fields are null and the bool is false, so an
        /// unset record cannot be told apart from one set to those values.
        /// </summary>
        private int _id;
        private string _autoId;
        private string _screenname;
        private int _isproc;
        private string _internalurl;
        private int _foursquareid;
        private string _venuephotoid;
        private string _createdat;
        private string _sourcename;
        private string _sourceurl;
        private string _photourl;
        private string _visibility;
        private string _foursquareuserid;
        private string _firstname;
        private string _lastname;
        private string _gender;
        private string _userprofileurl;
        private bool _isdeleted;
        private DateTime _timestamp;
        private string _uniquekey;

        public int Id { get => _id; set => _id = value; }
        public string AutoId { get => _autoId; set => _autoId = value; }
        public string ScreenName { get => _screenname; set => _screenname = value; }
        public int IsProc { get => _isproc; set => _isproc = value; }
        public string InternalUrl { get => _internalurl; set => _internalurl = value; }
        public int FoursquareId { get => _foursquareid; set => _foursquareid = value; }
        public string VenuePhotoId { get => _venuephotoid; set => _venuephotoid = value; }
        /// <summary>
        /// Kept as raw text and never parsed, unlike TimeStamp, so its format is whatever the
        /// caller stored.
        /// </summary>
        public string CreatedAt { get => _createdat; set => _createdat = value; }
        public string SourceName { get => _sourcename; set => _sourcename = value; }
        public string SourceUrl { get => _sourceurl; set => _sourceurl = value; }
        public string PhotoUrl { get => _photourl; set => _photourl = value; }
        public string Visibility { get => _visibility; set => _visibility = value; }
        public string FoursquareUserId { get => _foursquareuserid; set => _foursquareuserid = value; }
        public string FirstName { get => _firstname; set => _firstname = value; }
        public string LastName { get => _lastname; set => _lastname = value; }
        public string Gender { get => _gender; set => _gender = value; }
        public string UserProfileUrl { get => _userprofileurl; set => _userprofileurl = value; }
        public bool IsDeleted { get => _isdeleted; set => _isdeleted = value; }
        /// <summary>
        /// DateTime is a value type, so an unset TimeStamp reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime TimeStamp { get => _timestamp; set => _timestamp = value; }
        public string UniqueKey { get => _uniquekey; set => _uniquekey = value; }
    }
}
