/*
 * Defines a wrapper that holds a list of person records, plus the record type itself, a flat set
 * of public properties for identifiers, names, contact and social handles, privacy, birth date,
 * gender and spouse. The wrapper's list starts null, so a caller must assign a list before adding
 * to it.
 */
using System;
using System.Collections.Generic;

namespace midaLor.Classes.Solr.Model
{
    public class People_Searchs
    {
        private List<PeopleSRC> _People_SRC = null;

        public List<PeopleSRC> PeopleSRC
        {
            get { return _People_SRC; }
            set { _People_SRC = value; }
        }
    }

    public class PeopleSRC
    {
        public int AUTO_ID { get; set; }

        public int SRC { get; set; }

        public int AUTO_ID1 { get; set; }

        public string DISPLAY { get; set; }

        public int AUTO_ID2 { get; set; }

        public string IMAGE_URL { get; set; }

        public string NAME { get; set; }

        public string CN1 { get; set; }

        public string CN { get; set; }

        public string TWITTER { get; set; }

        public string FACEBOOK { get; set; }

        public string EMAIL { get; set; }

        public string SM_SEARCH { get; set; }

        public string CO_DISPLAY { get; set; }

        public int IS_PRIVATE { get; set; }

        /// <summary>
        /// Nullable, so a person with no known birth date can be held as null instead of the
        /// DateTime default.
        /// </summary>
        public DateTime? DOB { get; set; }

        public int GENDER_ID { get; set; }

        public string SPOUSE_NAME { get; set; }
    }
}
