using OA.DB;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using evmeNia.Classes;

namespace midaLor.Classes.XmlObjects.Twitter
{
    /// <summary>
    /// The user element of TwitterUserDetails: the same fields as a RECORD of the EX reply.
    /// </summary>
    [XmlRoot(ElementName = "UserInfo")]
    public class UserInfo : RECORD
    {
    }

    /// <summary>
    /// Saves the details of one Twitter user for the account of the Media, through TWDTLPostEX.
    /// </summary>
    public class TWDTLPost
    {
        private UserInfo objUserInfo;
        private DBAccess objDA;
        private Media objMedia;

        public TWDTLPost(UserInfo objUserInfo, DBAccess objDA, Media objMedia)
        {
            this.objUserInfo = objUserInfo;
            this.objDA = objDA;
            this.objMedia = objMedia;
        }

        // "" when saved; otherwise the screen name the details belong to, which is not the account's.
        public string Save()
        {
            if (objUserInfo == null)
                return "no user details";
            if (!string.Equals(objUserInfo.ScreenName, objMedia.Screen_Name, StringComparison.OrdinalIgnoreCase))
                return objUserInfo.ScreenName;
            new TWDTLPostEX(new List<RECORD> { objUserInfo }, objDA, objMedia).Save(1);
            return "";
        }
    }
}
