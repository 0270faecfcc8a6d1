/*
 * Defines the request message shapes that a service layer deserializes: each nested class is a
 * data contract whose public properties, all marked DataMember, become its serialized members. The
 * types hold no logic. Every property is a plain get/set over a private backing field, so whatever
 * a client sends is stored exactly as sent, with no validation or conversion. Most contracts
 * repeat a UserID, PassCode and DeviceID set alongside fields for one operation. Two of them nest
 * others: SaveMsgReq carries a list of SaveMsg and SaveTimesheet carries a list of TimesheetLines.
 * Members a client leaves out keep their type defaults: null for strings, arrays and lists, 0 for
 * numbers and false for bools, and consumers see those values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace evmeNia
{
    /// <summary>
    /// Container only: it has no DataContract attribute and no members of its own, so it never goes
    /// on the wire. The nested request types below get their contract names and namespace from the
    /// CLR types, so moving them out of this class or out of namespace evmeNia changes what
    /// clients must send.
    /// </summary>
    public class RequestInfo
    {
        /// <summary>
        /// Does nothing, since RequestInfo has no state. The nested contracts are created on their
        /// own and do not need an instance of RequestInfo.
        /// </summary>
        public RequestInfo() { }

        /// <summary>
        /// Five string members: the UserID, PassCode and DeviceID set that most contracts here
        /// share, plus MainID and DeviceToken. No member is marked required, so a payload without
        /// DeviceToken deserializes with that property null instead of failing. Any check that a
        /// member is present has to happen in the code that receives the request.
        /// </summary>
        [DataContract]
        public class Service
        {
            /// <summary>
            /// The backing fields are not serialized themselves, because DataMember sits on the
            /// properties. Renaming a field is invisible to clients, but renaming a property
            /// renames the member on the wire.
            /// </summary>
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _MainID;
            private string _DeviceToken;

            /// <summary>
            /// The wire name is the property name with its exact casing. A client that sends userId
            /// instead of UserID does not fill this property.
            /// </summary>
            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            /// <summary>
            /// Stored exactly as received. Nothing in this class compares, trims or transforms it.
            /// </summary>
            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string MainID
            {
                get { return _MainID; }
                set { _MainID = value; }
            }

            /// <summary>
            /// Of all the contracts in this class, only Service declares DeviceToken. The others
            /// carry just DeviceID for the device.
            /// </summary>
            [DataMember]
            public string DeviceToken
            {
                get { return _DeviceToken; }
                set { _DeviceToken = value; }
            }

        }

        /// <summary>
        /// Listing request with 17 members: the identity set, four string identifiers (AppId,
        /// SysId, ModuleId, ViewId), free-text Search, an array of Filters, PageNo and PageSize,
        /// PagingMode, an isAdmin flag, and MbrId, ProjNo, RecNo and MainID.
        /// </summary>
        [DataContract]
        public class ListingReq
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _AppId;
            private string _SysId;
            private string _ModuleId;
            private string _ViewId;
            private string _Search;
            /// <summary>
            /// An array member. If it is absent on the wire it stays null, and if it is sent empty
            /// it becomes a zero-length array, so the consumer sees two different states for "no
            /// filters". Elements keep the order in which they were sent.
            /// </summary>
            private string[] _Filters;
            private int _PageNo;
            private int _PageSize;
            private string _PagingMode;
            private bool _isAdmin;
            private string _MbrId;
            private string _ProjNo;
            private string _RecNo;
            /// <summary>
            /// MainID appears in eight of these contracts, including SaveMsg but not its outer
            /// SaveMsgReq. A batch save therefore carries it on each message rather than once per
            /// request.
            /// </summary>
            private string _MainID;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string AppId
            {
                get { return _AppId; }
                set { _AppId = value; }
            }

            [DataMember]
            public string SysId
            {
                get { return _SysId; }
                set { _SysId = value; }
            }

            [DataMember]
            public string ModuleId
            {
                get { return _ModuleId; }
                set { _ModuleId = value; }
            }

            [DataMember]
            public string ViewId
            {
                get { return _ViewId; }
                set { _ViewId = value; }
            }

            /// <summary>
            /// Passed through unchanged. An empty string and an omitted member (null) reach the
            /// consumer as different values.
            /// </summary>
            [DataMember]
            public string Search
            {
                get { return _Search; }
                set { _Search = value; }
            }

            [DataMember]
            public string[] Filters
            {
                get { return _Filters; }
                set { _Filters = value; }
            }

            /// <summary>
            /// An int, so a missing PageNo arrives as 0. A client value above 2,147,483,647 fails
            /// deserialization instead of wrapping. Whether numbering starts at 0 or 1 is left to
            /// the consumer.
            /// </summary>
            [DataMember]
            public int PageNo
            {
                get { return _PageNo; }
                set { _PageNo = value; }
            }

            [DataMember]
            public int PageSize
            {
                get { return _PageSize; }
                set { _PageSize = value; }
            }

            /// <summary>
            /// Free text, with no allowed values listed here. An unexpected mode only shows up in
            /// whatever code reads it.
            /// </summary>
            [DataMember]
            public string PagingMode
            {
                get { return _PagingMode; }
                set { _PagingMode = value; }
            }

            /// <summary>
            /// The only bool in ListingReq. The lower-case wire name isAdmin must be sent exactly,
            /// and if it is omitted the value is false.
            /// </summary>
            [DataMember]
            public bool isAdmin
            {
                get { return _isAdmin; }
                set { _isAdmin = value; }
            }

            [DataMember]
            public string MbrId
            {
                get { return _MbrId; }
                set { _MbrId = value; }
            }

            [DataMember]
            public string ProjNo
            {
                get { return _ProjNo; }
                set { _ProjNo = value; }
            }

            [DataMember]
            public string RecNo
            {
                get { return _RecNo; }
                set { _RecNo = value; }
            }

            [DataMember]
            public string MainID
            {
                get { return _MainID; }
                set { _MainID = value; }
            }
        }

        /// <summary>
        /// Request with the identity set, ProjectNo, GrpId and MbrId, paging members, FormId,
        /// Search, RecNo, MainID and two string flags. It spells the project member ProjectNo,
        /// while ListingReq, SaveMsgReq and AssignMember use ProjNo. A client that reuses one
        /// payload shape for the other loses that value silently.
        /// </summary>
        [DataContract]
        public class ChatReq
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _ProjectNo;
            private string _GrpId;
            private string _MbrId;
            private int _PageNo;
            private int _PageSize;
            private string _PagingMode;
            /// <summary>
            /// isAssignee and IsExact are strings rather than bools, so any text is accepted during
            /// deserialization. Deciding which text counts as yes or no is left to the consumer.
            /// The two wire names also differ in the casing of their first letter.
            /// </summary>
            private string _isAssignee;
            private string _FormId;
            private string _Search;
            private string _RecNo;
            private string _MainID;
            private string _IsExact;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string ProjectNo
            {
                get { return _ProjectNo; }
                set { _ProjectNo = value; }
            }

            [DataMember]
            public string GrpId
            {
                get { return _GrpId; }
                set { _GrpId = value; }
            }

            [DataMember]
            public string MbrId
            {
                get { return _MbrId; }
                set { _MbrId = value; }
            }

            /// <summary>
            /// Same int paging pair as ListingReq, unlike Selector, whose PageNo is Int64. A page
            /// number of 3,000,000,000 fails to deserialize here but is accepted by Selector.
            /// </summary>
            [DataMember]
            public int PageNo
            {
                get { return _PageNo; }
                set { _PageNo = value; }
            }

            [DataMember]
            public int PageSize
            {
                get { return _PageSize; }
                set { _PageSize = value; }
            }

            [DataMember]
            public string PagingMode
            {
                get { return _PagingMode; }
                set { _PagingMode = value; }
            }

            [DataMember]
            public string isAssignee
            {
                get { return _isAssignee; }
                set { _isAssignee = value; }
            }

            [DataMember]
            public string FormId
            {
                get { return _FormId; }
                set { _FormId = value; }
            }

            [DataMember]
            public string Search
            {
                get { return _Search; }
                set { _Search = value; }
            }

            [DataMember]
            public string RecNo
            {
                get { return _RecNo; }
                set { _RecNo = value; }
            }

            [DataMember]
            public string MainID
            {
                get { return _MainID; }
                set { _MainID = value; }
            }

            [DataMember]
            public string IsExact
            {
                get { return _IsExact; }
                set { _IsExact = value; }
            }
        }

        /// <summary>
        /// Carries the identity set plus GrpId, MbrId, MbrName and MainID. The member's id and name
        /// travel side by side, and nothing in this class keeps them consistent with each other.
        /// </summary>
        [DataContract]
        public class AddMember
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _GrpId;
            private string _MbrId;
            private string _MainID;
            private string _MbrName;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string GrpId
            {
                get { return _GrpId; }
                set { _GrpId = value; }
            }

            [DataMember]
            public string MbrId
            {
                get { return _MbrId; }
                set { _MbrId = value; }
            }

            [DataMember]
            public string MainID
            {
                get { return _MainID; }
                set { _MainID = value; }
            }

            [DataMember]
            public string MbrName
            {
                get { return _MbrName; }
                set { _MbrName = value; }
            }
        }

        /// <summary>
        /// A single message entry with no UserID, PassCode or DeviceID of its own. In this class it
        /// is the element type of SaveMsgReq.Msg, whose outer request supplies those members.
        /// </summary>
        [DataContract]
        public class SaveMsg
        {
            private string _MsgId;
            private string _GrpId;
            private string _Desc;
            /// <summary>
            /// The date travels as a string, so no date parsing or time-zone conversion happens
            /// during deserialization. The format is whatever the client sent. The outer SaveMsgReq
            /// carries a separate int TimeZone.
            /// </summary>
            private string _MDate;
            /// <summary>
            /// An int rather than a bool, so any integer is accepted, not just 0 and 1. If omitted,
            /// it reads as 0.
            /// </summary>
            private int _isMedia;
            /// <summary>
            /// Coordinates are strings, so a value such as 12.50 keeps its exact text, but there is
            /// no numeric or range check. SaveMsgReq also has its own Longitude and Latitude, so
            /// one request can hold a pair for each message and another pair for the whole batch.
            /// </summary>
            private string _Longitude;
            private string _Latitude;
            private string _MainID;
            private string _Rate;

            [DataMember]
            public string MsgId
            {
                get { return _MsgId; }
                set { _MsgId = value; }
            }

            [DataMember]
            public string GrpId
            {
                get { return _GrpId; }
                set { _GrpId = value; }
            }

            [DataMember]
            public string Desc
            {
                get { return _Desc; }
                set { _Desc = value; }
            }

            [DataMember]
            public string MDate
            {
                get { return _MDate; }
                set { _MDate = value; }
            }

            [DataMember]
            public int isMedia
            {
                get { return _isMedia; }
                set { _isMedia = value; }
            }

            [DataMember]
            public string Longitude
            {
                get { return _Longitude; }
                set { _Longitude = value; }
            }

            [DataMember]
            public string Latitude
            {
                get { return _Latitude; }
                set { _Latitude = value; }
            }

            [DataMember]
            public string MainID
            {
                get { return _MainID; }
                set { _MainID = value; }
            }

            [DataMember]
            public string Rate
            {
                get { return _Rate; }
                set { _Rate = value; }
            }
        }

        /// <summary>
        /// Batch save request: one identity set, FromID, ProjNo, RecNo, location and TimeZone, with
        /// the messages in Msg. Each list element deserializes as its own SaveMsg, so one element
        /// that lacks MsgId gets null there while its siblings are unaffected.
        /// </summary>
        [DataContract]
        public class SaveMsgReq
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _FromID;
            private string _ProjNo;
            private string _RecNo;
            private string _Longitude;
            private string _Latitude;
            /// <summary>
            /// An int, so a sent 0 and an omitted member look the same. A non-integer value such as
            /// 5.5 makes deserialization of the whole request fail.
            /// </summary>
            private int _TimeZone;
            private List<SaveMsg> _Msg;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string FromID
            {
                get { return _FromID; }
                set { _FromID = value; }
            }

            [DataMember]
            public string ProjNo
            {
                get { return _ProjNo; }
                set { _ProjNo = value; }
            }

            [DataMember]
            public string RecNo
            {
                get { return _RecNo; }
                set { _RecNo = value; }
            }

            [DataMember]
            public string Longitude
            {
                get { return _Longitude; }
                set { _Longitude = value; }
            }

            [DataMember]
            public string Latitude
            {
                get { return _Latitude; }
                set { _Latitude = value; }
            }

            [DataMember]
            public int TimeZone
            {
                get { return _TimeZone; }
                set { _TimeZone = value; }
            }

            /// <summary>
            /// The deserializer builds the list and adds the elements in document order. The list
            /// is null when the member is absent and empty when it is sent empty, so code that
            /// iterates it needs to handle null.
            /// </summary>
            [DataMember]
            public List<SaveMsg> Msg
            {
                get { return _Msg; }
                set { _Msg = value; }
            }
        }

        /// <summary>
        /// Request with the identity set plus EmpNo, GrpId, MId, a string isScreenOn, MainID,
        /// location, an int TimeZone and SessionId. The location and TimeZone members have the same
        /// names and types as in SaveMsgReq.
        /// </summary>
        [DataContract]
        public class GetNewMsg
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            /// <summary>
            /// GetNewMsg identifies the person by EmpNo, as the timesheet contracts do, while the
            /// chat and member contracts use MbrId. These are separate members, and nothing here
            /// maps one onto the other.
            /// </summary>
            private string _EmpNo;
            private string _GrpId;
            private string _MId;
            /// <summary>
            /// A string, not a bool, so any text is stored. Reading it as on or off is up to the
            /// consumer.
            /// </summary>
            private string _isScreenOn;
            private string _MainID;
            private string _Longitude;
            private string _Latitude;
            private int _TimeZone;
            /// <summary>
            /// SessionId appears only here and in Reset.
            /// </summary>
            private string _SessionId;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string EmpNo
            {
                get { return _EmpNo; }
                set { _EmpNo = value; }
            }

            [DataMember]
            public string GrpId
            {
                get { return _GrpId; }
                set { _GrpId = value; }
            }

            [DataMember]
            public string MId
            {
                get { return _MId; }
                set { _MId = value; }
            }

            [DataMember]
            public string isScreenOn
            {
                get { return _isScreenOn; }
                set { _isScreenOn = value; }
            }

            [DataMember]
            public string MainID
            {
                get { return _MainID; }
                set { _MainID = value; }
            }

            [DataMember]
            public string Longitude
            {
                get { return _Longitude; }
                set { _Longitude = value; }
            }

            [DataMember]
            public string Latitude
            {
                get { return _Latitude; }
                set { _Latitude = value; }
            }

            [DataMember]
            public int TimeZone
            {
                get { return _TimeZone; }
                set { _TimeZone = value; }
            }

            [DataMember]
            public string SessionId
            {
                get { return _SessionId; }
                set { _SessionId = value; }
            }
        }

        /// <summary>
        /// Carries the identity set, ProjNo, GrpId, MbrId, FormId, RecNo and MainID, plus two
        /// id/name pairs: AssbyId/AssbyName and AsstoId/AsstoName. Each pair arrives as sent, with
        /// no lookup or consistency check between an id and its name.
        /// </summary>
        [DataContract]
        public class AssignMember
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _ProjNo;
            private string _GrpId;
            private string _MbrId;
            private string _FormId;
            private string _AssbyId;
            private string _AssbyName;
            private string _AsstoId;
            private string _AsstoName;
            private string _RecNo;
            private string _MainID;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string ProjNo
            {
                get { return _ProjNo; }
                set { _ProjNo = value; }
            }

            [DataMember]
            public string GrpId
            {
                get { return _GrpId; }
                set { _GrpId = value; }
            }

            [DataMember]
            public string MbrId
            {
                get { return _MbrId; }
                set { _MbrId = value; }
            }

            [DataMember]
            public string FormId
            {
                get { return _FormId; }
                set { _FormId = value; }
            }

            [DataMember]
            public string AssbyId
            {
                get { return _AssbyId; }
                set { _AssbyId = value; }
            }

            [DataMember]
            public string AssbyName
            {
                get { return _AssbyName; }
                set { _AssbyName = value; }
            }

            [DataMember]
            public string AsstoId
            {
                get { return _AsstoId; }
                set { _AsstoId = value; }
            }

            [DataMember]
            public string AsstoName
            {
                get { return _AsstoName; }
                set { _AsstoName = value; }
            }

            [DataMember]
            public string RecNo
            {
                get { return _RecNo; }
                set { _RecNo = value; }
            }

            [DataMember]
            public string MainID
            {
                get { return _MainID; }
                set { _MainID = value; }
            }
        }

        /// <summary>
        /// MainID, the identity set, MbrId and SessionId. Declaration order does not fix wire
        /// order. With default DataMember settings DataContractSerializer orders members
        /// alphabetically, so in XML the order is DeviceID, MainID, MbrId, PassCode, SessionId,
        /// UserID. MainID comes before MbrId because 'a' sorts before 'b'.
        /// </summary>
        [DataContract]
        public class Reset
        {
            private string _MainID;
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _MbrId;
            private string _SessionId;

            [DataMember]
            public string MainID
            {
                get { return _MainID; }
                set { _MainID = value; }
            }

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string MbrId
            {
                get { return _MbrId; }
                set { _MbrId = value; }
            }

            [DataMember]
            public string SessionId
            {
                get { return _SessionId; }
                set { _SessionId = value; }
            }
        }

        /// <summary>
        /// Has no UserID, PassCode or DeviceID, so it carries no caller identity of its own. It
        /// holds AppId, FormId, ControlId, selID, Search, three filter slots, PageNo and PageSize,
        /// four Subs slots and a SearchFields array.
        /// </summary>
        [DataContract]
        public class Selector
        {
            private string _AppId;
            private string _FormId;
            private string _ControlId;
            private string _selID;
            private string _Search;
            /// <summary>
            /// Three fixed single-string slots, unlike ListingReq, whose Filters is an array. A
            /// fourth slot would need a new member, and so a contract change.
            /// </summary>
            private string _Filter1;
            private string _Filter2;
            private string _Filter3;
            /// <summary>
            /// Int64, unlike the int PageNo of ListingReq and ChatReq, so values past 2,147,483,647
            /// are accepted here. PageSize stays int. In C#, arithmetic that combines the two
            /// widens PageSize and is done in long.
            /// </summary>
            private Int64 _PageNo;
            private int _PageSize;
            /// <summary>
            /// Four separate string slots. Clients bind them by name, so leaving one out just
            /// leaves it null without shifting the others.
            /// </summary>
            private string _Subs1;
            private string _Subs2;
            private string _Subs3;
            private string _Subs4;
            /// <summary>
            /// String array. It is null if omitted, and its elements keep the order in which they
            /// were sent.
            /// </summary>
            private string[] _SearchFields;

            [DataMember]
            public string AppId
            {
                get { return _AppId; }
                set { _AppId = value; }
            }

            [DataMember]
            public string FormId
            {
                get { return _FormId; }
                set { _FormId = value; }
            }

            [DataMember]
            public string ControlId
            {
                get { return _ControlId; }
                set { _ControlId = value; }
            }

            [DataMember]
            public string selID
            {
                get { return _selID; }
                set { _selID = value; }
            }

            [DataMember]
            public string Search
            {
                get { return _Search; }
                set { _Search = value; }
            }

            [DataMember]
            public string Filter1
            {
                get { return _Filter1; }
                set { _Filter1 = value; }
            }

            [DataMember]
            public string Filter2
            {
                get { return _Filter2; }
                set { _Filter2 = value; }
            }

            [DataMember]
            public string Filter3
            {
                get { return _Filter3; }
                set { _Filter3 = value; }
            }

            [DataMember]
            public Int64 PageNo
            {
                get { return _PageNo; }
                set { _PageNo = value; }
            }

            [DataMember]
            public int PageSize
            {
                get { return _PageSize; }
                set { _PageSize = value; }
            }

            [DataMember]
            public string Subs1
            {
                get { return _Subs1; }
                set { _Subs1 = value; }
            }

            [DataMember]
            public string Subs2
            {
                get { return _Subs2; }
                set { _Subs2 = value; }
            }

            [DataMember]
            public string Subs3
            {
                get { return _Subs3; }
                set { _Subs3 = value; }
            }

            [DataMember]
            public string Subs4
            {
                get { return _Subs4; }
                set { _Subs4 = value; }
            }

            [DataMember]
            public string[] SearchFields
            {
                get { return _SearchFields; }
                set { _SearchFields = value; }
            }
        }

        /// <summary>
        /// Carries UserID and DeviceID but no PassCode, plus AppId, ControlId, FormId, DDLID, Lang,
        /// Type, UsedBy and SelectedValue, all strings.
        /// </summary>
        [DataContract]
        public class DropDownList
        {
            private string _UserID;
            private string _DeviceID;
            private string _AppId;
            private string _ControlId;
            private string _FormId;
            private string _DDLID;
            private string _Lang;
            private string _Type;
            private string _UsedBy;
            private string _SelectedValue;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string AppId
            {
                get { return _AppId; }
                set { _AppId = value; }
            }

            [DataMember]
            public string ControlId
            {
                get { return _ControlId; }
                set { _ControlId = value; }
            }

            [DataMember]
            public string FormId
            {
                get { return _FormId; }
                set { _FormId = value; }
            }

            [DataMember]
            public string DDLID
            {
                get { return _DDLID; }
                set { _DDLID = value; }
            }

            [DataMember]
            public string Lang
            {
                get { return _Lang; }
                set { _Lang = value; }
            }

            [DataMember]
            public string Type
            {
                get { return _Type; }
                set { _Type = value; }
            }

            [DataMember]
            public string UsedBy
            {
                get { return _UsedBy; }
                set { _UsedBy = value; }
            }

            [DataMember]
            public string SelectedValue
            {
                get { return _SelectedValue; }
                set { _SelectedValue = value; }
            }

        }

        /// <summary>
        /// The largest contract here, with 21 string members: the identity set, PotentialId,
        /// ProjectNo, CoId, ContactNo, BU, Status, Priority, ActivityNo and ActivityName, Date,
        /// TimeIn and TimeOut, Title, Description, AcctMgr, CreatedBY, Mode and AutoId. None of
        /// them is typed as a number, date or bool.
        /// </summary>
        [DataContract]
        public class PotentialSave
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _PotentialId;
            private string _ProjectNo;
            private string _CoId;
            private string _ContactNo;
            private string _BU;
            private string _Status;
            private string _Priority;
            private string _ActivityNo;
            private string _ActivityName;
            /// <summary>
            /// Date, TimeIn and TimeOut are separate strings. Nothing here checks that the text
            /// parses as a date or time, or that TimeOut falls after TimeIn.
            /// </summary>
            private string _Date;
            private string _TimeIn;
            private string _TimeOut;
            private string _Title;
            private string _Description;
            private string _AcctMgr;
            private string _CreatedBY;
            /// <summary>
            /// Free text, with the same name as SaveTimesheet.Mode. Each contract has its own
            /// member, and the accepted values are decided by whatever reads them.
            /// </summary>
            private string _Mode;
            private string _AutoId;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string PotentialId
            {
                get { return _PotentialId; }
                set { _PotentialId = value; }
            }

            [DataMember]
            public string ProjectNo
            {
                get { return _ProjectNo; }
                set { _ProjectNo = value; }
            }

            [DataMember]
            public string CoId
            {
                get { return _CoId; }
                set { _CoId = value; }
            }

            [DataMember]
            public string ContactNo
            {
                get { return _ContactNo; }
                set { _ContactNo = value; }
            }

            [DataMember]
            public string BU
            {
                get { return _BU; }
                set { _BU = value; }
            }

            [DataMember]
            public string Status
            {
                get { return _Status; }
                set { _Status = value; }
            }

            [DataMember]
            public string Priority
            {
                get { return _Priority; }
                set { _Priority = value; }
            }

            [DataMember]
            public string ActivityNo
            {
                get { return _ActivityNo; }
                set { _ActivityNo = value; }
            }

            [DataMember]
            public string ActivityName
            {
                get { return _ActivityName; }
                set { _ActivityName = value; }
            }

            [DataMember]
            public string Date
            {
                get { return _Date; }
                set { _Date = value; }
            }

            [DataMember]
            public string TimeIn
            {
                get { return _TimeIn; }
                set { _TimeIn = value; }
            }

            [DataMember]
            public string TimeOut
            {
                get { return _TimeOut; }
                set { _TimeOut = value; }
            }

            [DataMember]
            public string Title
            {
                get { return _Title; }
                set { _Title = value; }
            }

            [DataMember]
            public string Description
            {
                get { return _Description; }
                set { _Description = value; }
            }

            [DataMember]
            public string AcctMgr
            {
                get { return _AcctMgr; }
                set { _AcctMgr = value; }
            }

            /// <summary>
            /// The wire name keeps the capital Y, so a client that sends CreatedBy does not fill
            /// this property.
            /// </summary>
            [DataMember]
            public string CreatedBY
            {
                get { return _CreatedBY; }
                set { _CreatedBY = value; }
            }

            [DataMember]
            public string Mode
            {
                get { return _Mode; }
                set { _Mode = value; }
            }

            [DataMember]
            public string AutoId
            {
                get { return _AutoId; }
                set { _AutoId = value; }
            }
        }

        /// <summary>
        /// Four members: the identity set and a PotentialId. That member is a string, like
        /// PotentialSave.PotentialId, so a value taken from one can be sent in the other without
        /// conversion.
        /// </summary>
        [DataContract]
        public class PotentialFetch
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _PotentialId;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string PotentialId
            {
                get { return _PotentialId; }
                set { _PotentialId = value; }
            }
        }

        /// <summary>
        /// Has the same five members as GetTimesheet but is a separate contract. Its contract name
        /// comes from this class name, spelled Timsheet, so where the contract name is part of the
        /// message the two are not interchangeable.
        /// </summary>
        [DataContract]
        public class TimsheetInitial
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _EmpNo;
            /// <summary>
            /// WeekNo is a string here and in SaveTimesheet and GetTimesheet, so no numeric range
            /// is enforced when it is deserialized.
            /// </summary>
            private string _WeekNo;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string EmpNo
            {
                get { return _EmpNo; }
                set { _EmpNo = value; }
            }

            [DataMember]
            public string WeekNo
            {
                get { return _WeekNo; }
                set { _WeekNo = value; }
            }
        }

        /// <summary>
        /// Header plus lines: the identity set, EmpNo, WeekNo, RequestNo, the totals TTL_R_Hrs and
        /// TTL_OT_Hrs, Mode, and objList of TimesheetLines. The totals travel as strings next to
        /// the lines, and this class does not recompute them. For example, lines with RegHrs 8 and
        /// 7.5 alongside a TTL_R_Hrs of 16 are stored as sent.
        /// </summary>
        [DataContract]
        public class SaveTimesheet
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _EmpNo;
            private string _WeekNo;
            private string _RequestNo;
            private string _TTL_R_Hrs;
            private string _TTL_OT_Hrs;
            private string _Mode;
            private List<TimesheetLines> _objList;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string EmpNo
            {
                get { return _EmpNo; }
                set { _EmpNo = value; }
            }

            [DataMember]
            public string WeekNo
            {
                get { return _WeekNo; }
                set { _WeekNo = value; }
            }

            [DataMember]
            public string RequestNo
            {
                get { return _RequestNo; }
                set { _RequestNo = value; }
            }

            [DataMember]
            public string TTL_R_Hrs
            {
                get { return _TTL_R_Hrs; }
                set { _TTL_R_Hrs = value; }
            }

            [DataMember]
            public string TTL_OT_Hrs
            {
                get { return _TTL_OT_Hrs; }
                set { _TTL_OT_Hrs = value; }
            }

            [DataMember]
            public string Mode 
{ 
 get { return _Mode; } 
 set { _Mode = value; } 
} 

/// <summary>
/// The wire name objList starts with a lower-case letter. Each element becomes a TimesheetLines,
/// and a list left out by the client is null rather than empty.
/// </summary>
[DataMember]
public List<TimesheetLines> objList
{
    get { return _objList; }
    set { _objList = value; }
}

        }

        /// <summary>
        /// One timesheet line with no identity members. In this class it is used only as the
        /// element type of SaveTimesheet.objList.
        /// </summary>
        [DataContract]
        public class TimesheetLines
        {
            private string _ProjectNo;
            private string _ActivityNo;
            /// <summary>
            /// Hours are strings, so both 7.5 and 7,5 deserialize unchanged. Parsing them,
            /// including which decimal separator to expect, is left to the consumer.
            /// </summary>
            private string _RegHrs;
            private string _OTHrs;
            private string _Date;
            private string _TDId;
            /// <summary>
            /// A string rather than a bool, so any text is accepted, and a line that omits it has
            /// null rather than false.
            /// </summary>
            private string _Deleted;

            [DataMember]
            public string ProjectNo
            {
                get { return _ProjectNo; }
                set { _ProjectNo = value; }
            }

            [DataMember]
            public string ActivityNo
            {
                get { return _ActivityNo; }
                set { _ActivityNo = value; }
            }

            [DataMember]
            public string RegHrs
            {
                get { return _RegHrs; }
                set { _RegHrs = value; }
            }

            [DataMember]
            public string OTHrs
            {
                get { return _OTHrs; }
                set { _OTHrs = value; }
            }

            [DataMember]
            public string Date
            {
                get { return _Date; }
                set { _Date = value; }
            }

            [DataMember]
            public string TDId
            {
                get { return _TDId; }
                set { _TDId = value; }
            }

            [DataMember]
            public string Deleted
            {
                get { return _Deleted; }
                set { _Deleted = value; }
            }

        }

        /// <summary>
        /// The identity set with EmpNo and WeekNo. It is declared separately from TimsheetInitial
        /// even though the members match, so either contract can change without affecting the
        /// other.
        /// </summary>
        [DataContract]
        public class GetTimesheet
        {
            private string _UserID;
            private string _PassCode;
            private string _DeviceID;
            private string _EmpNo;
            private string _WeekNo;

            [DataMember]
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }

            [DataMember]
            public string PassCode
            {
                get { return _PassCode; }
                set { _PassCode = value; }
            }

            [DataMember]
            public string DeviceID
            {
                get { return _DeviceID; }
                set { _DeviceID = value; }
            }

            [DataMember]
            public string EmpNo
            {
                get { return _EmpNo; }
                set { _EmpNo = value; }
            }

            [DataMember]
            public string WeekNo
            {
                get { return _WeekNo; }
                set { _WeekNo = value; }
            }

        }
    }

}
