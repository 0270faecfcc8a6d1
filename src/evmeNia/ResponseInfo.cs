/*
 * Holds the shapes of service responses as nested property-bag classes inside ResponseInfo, and
 * none of them has logic beyond reading and writing a private field. Each top-level response type
 * (UserInfo, ListingResp, ChatResp, SaveInfo, EmpDetail, MsgStatusResp) pairs its payload with an
 * ErrorDetails outcome, which ServiceHelper.SetErrorDetails or SetDefaultErrorDetails builds.
 * GrpMbr and MsgStatus appear only as list items. Property names, not field names, are the
 * serialized keys, so renaming a property changes what clients receive. No field has an
 * initializer, so strings, lists and ErrorDetails start null, bools start false and ints start at
 * 0 until a caller sets them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web;


namespace evmeNia
{
    /// <summary>
    /// Acts only as a container that groups the nested types under one name, so callers write
    /// ResponseInfo.UserInfo and the like; it declares no members of its own.
    /// </summary>
    public class ResponseInfo
    {
        /// <summary>
        /// Outcome record shared by every response type. SetDefaultErrorDetails fills it with code
        /// 0, type 0 and the text Success, so in the shown code a zero code marks success.
        /// SetErrorDetails copies any three values in unchanged, with no range check.
        /// </summary>
        public class ErrorDetails
        {
            int nErrorCode;
            int nErrType;
            string strErrorDesc;

            public int ErrorCode
            {
                set { nErrorCode = value; }
                get { return nErrorCode; }
            }

            /// <summary>
            /// The public name keeps the n prefix, so clients read a key named nErrorType.
            /// ServiceHelper's object initializers assign through this exact name, so renaming it
            /// means changing them too.
            /// </summary>
            public int nErrorType
            {
                set { nErrType = value; }
                get { return nErrType; }
            }

            public string ErrorDesc
            {
                set { strErrorDesc = value; }
                get { return strErrorDesc; }
            }
        }
        /// <summary>
        /// Profile of one employee with organisation fields, four flags, language and session id,
        /// plus the outcome. Several names come in pairs, one with an AR suffix and one without.
        /// Each is set on its own and nothing here fills one from the other, so a caller that sets
        /// only one leaves its partner null.
        /// </summary>
        [DataContract()]//Needed for JSON Serialization to work...
        public class UserInfo
        {
            string strEmpIntls;
            string strFullNameAR;
            /// <summary>
            /// Backs the FullName property, so serialized output uses the key FullName and not this
            /// field's name; EmpDetail uses the same pairing.
            /// </summary>
            string strEmpFullName;
            string strEmpNo;
            string strDeptNo;
            string strDeptNameAR;
            string strDeptName;
            string strMgrNo;
            string strBranchNo;
            string strBranchNameAR;
            string strBranchName;
            string strBusnsUnitNo;
            string strBusnsUnitNameAR;
            string strBusnsUnitName;
            /// <summary>
            /// The four bool fields of this class have no initializer, so a flag nobody set reads
            /// false and cannot be told apart from one set to false on purpose.
            /// </summary>
            bool bIsManager;
            bool bIsAlternate;
            bool bIsSeceratry;
            string strLang;
            string strSessionId;
            bool bIsAdmin;
            ErrorDetails errorDetails;

            [DataMember()]
            public string EmpIntls
            {
                set { strEmpIntls = value; }
                get { return strEmpIntls; }
            }

            [DataMember()]
            public string FullNameAR
            {
                set { strFullNameAR = value; }
                get { return strFullNameAR; }
            }

            [DataMember()]
            public string FullName
            {
                set { strEmpFullName = value; }
                get { return strEmpFullName; }
            }

            [DataMember()]
            public string EmpNo
            {
                set { strEmpNo = value; }
                get { return strEmpNo; }
            }

            [DataMember()]
            public string DeptNo
            {
                set { strDeptNo = value; }
                get { return strDeptNo; }
            }

            [DataMember()]
            public string DeptNameAR
            {
                set { strDeptNameAR = value; }
                get { return strDeptNameAR; }
            }

            [DataMember()]
            public string DeptName
            {
                set { strDeptName = value; }
                get { return strDeptName; }
            }

            [DataMember()]
            public string MgrNo
            {
                set { strMgrNo = value; }
                get { return strMgrNo; }
            }

            [DataMember()]
            public string BranchNo
            {
                set { strBranchNo = value; }
                get { return strBranchNo; }
            }

            [DataMember()]
            public string BranchNameAR
            {
                set { strBranchNameAR = value; }
                get { return strBranchNameAR; }
            }

            [DataMember()]
            public string BranchName
            {
                set { strBranchName = value; }
                get { return strBranchName; }
            }

            [DataMember()]
            public string BusnsUnitNo
            {
                set { strBusnsUnitNo = value; }
                get { return strBusnsUnitNo; }
            }

            [DataMember()]
            public string BusnsUnitNameAR
            {
                set { strBusnsUnitNameAR = value; }
                get { return strBusnsUnitNameAR; }
            }

            [DataMember()]
            public string BusnsUnitName
            {
                set { strBusnsUnitName = value; }
                get { return strBusnsUnitName; }
            }

            [DataMember()]
            public bool IsManager
            {
                set { bIsManager = value; }
                get { return bIsManager; }
            }

            [DataMember()]
            public bool IsAlternate
            {
                set { bIsAlternate = value; }
                get { return bIsAlternate; }
            }

            /// <summary>
            /// Serialized under this exact name, as is every DataMember here that has no Name
            /// argument; renaming the property renames the key in the output.
            /// </summary>
            [DataMember()]
            public bool IsSeceratry
            {
                set { bIsSeceratry = value; }
                get { return bIsSeceratry; }
            }

            [DataMember()]
            public string Lang
            {
                set { strLang = value; }
                get { return strLang; }
            }

            [DataMember()]
            public string SessionId
            {
                set { strSessionId = value; }
                get { return strSessionId; }
            }

            /// <summary>
            /// Begins lowercase, unlike the other flags, and the serialized key keeps that casing.
            /// </summary>
            [DataMember()]
            public bool isAdmin
            {
                set { bIsAdmin = value; }
                get { return bIsAdmin; }
            }

            /// <summary>
            /// Null until set, in which case the serialized response carries a null outcome.
            /// ServiceHelper's SetDefaultErrorDetails and SetErrorDetails return objects of the
            /// type this property takes.
            /// </summary>
            [DataMember()]
            public ErrorDetails ErrorDetail
            {
                set { errorDetails = value; }
                get { return errorDetails; }
            }
        }

        /// <summary>
        /// Carries one string payload with the outcome. The string's format is not defined here, so
        /// any structure it holds is up to the code that fills and reads it.
        /// </summary>
        [DataContract()]//Needed for JSON Serialization to work...
        public class ListingResp
        {
            string strResponse;
            ErrorDetails errorDetails;

            [DataMember()]
            public string Response
            {
                set { strResponse = value; }
                get { return strResponse; }
            }

            [DataMember()]
            public ErrorDetails ErrorDetail
            {
                set { errorDetails = value; }
                get { return errorDetails; }
            }
        }

        /// <summary>
        /// One entry in ChatResp.ListMbrs holding an id and a name. Both are free-form strings with
        /// no format or uniqueness enforced, so two entries may share an id.
        /// </summary>
        [DataContract()]//Needed for JSON Serialization to work...
        public class GrpMbr
        {
            string strId,
                strName;
            [DataMember()]
            public string Id
            {
                set { strId = value; }
                get { return strId; }
            }

            [DataMember()]
            public string Name
            {
                set { strName = value; }
                get { return strName; }
            }
        }

        /// <summary>
        /// Group reply with an id, a record count and the member list. RecordsCount is a string set
        /// independently of ListMbrs, so nothing keeps it equal to the list's Count. For a list of
        /// 3 members the caller has to set "3" itself, and leaving it unset sends null.
        /// </summary>
        [DataContract()]//Needed for JSON Serialization to work...
        public class ChatResp
        {
            string strGrpID,
                strRecordsCount;
            /// <summary>
            /// Null until assigned, and a null list serializes as null, not as an empty array.
            /// </summary>
            List<GrpMbr> lstMbrs;
            ErrorDetails errorDetails;

            [DataMember()]
            public string GrpID
            {
                set { strGrpID = value; }
                get { return strGrpID; }
            }

            [DataMember()]
            public string RecordsCount
            {
                set { strRecordsCount = value; }
                get { return strRecordsCount; }
            }

            [DataMember()]
            public List<GrpMbr> ListMbrs
            {
                set { lstMbrs = value; }
                get { return lstMbrs; }
            }

            [DataMember()]
            public ErrorDetails ErrorDetail
            {
                set { errorDetails = value; }
                get { return errorDetails; }
            }
        }

        /// <summary>
        /// Reply for operations whose only result is the outcome, so ErrorDetail is the whole
        /// payload.
        /// </summary>
        [DataContract()]//Needed for JSON Serialization to work...
        public class SaveInfo
        {
            ErrorDetails errorDetails;

            [DataMember()]
            public ErrorDetails ErrorDetail
            {
                set { errorDetails = value; }
                get { return errorDetails; }
            }
        }

        /// <summary>
        /// Fuller employee record: the identity and organisation fields of UserInfo plus hire date,
        /// title number and descriptions, YOS and Pic, but without the flags, language or session
        /// id. The two classes share no base type, so a field added to one is not added to the
        /// other. Every value, dates and numbers included, is kept as a string, so nothing here
        /// parses or formats them.
        /// </summary>
        [DataContract()]//Needed for JSON Serialization to work...
        public class EmpDetail
        {
            string strEmpIntls;
            string strFullNameAR;
            string strEmpFullName;
            string strEmpNo;
            string strDeptNo;
            string strDeptNameAR;
            string strDeptName;
            string strMgrNo;
            string strBranchNo;
            string strBranchNameAR;
            string strBranchName;
            string strBusnsUnitNo;
            string strBusnsUnitNameAR;
            string strBusnsUnitName;
            /// <summary>
            /// Stored as given; the class applies no date format, so clients see exactly the text
            /// the caller set.
            /// </summary>
            string strHireDate;
            string strTitleNo;
            string strTitleDescEN;
            string strTitleDescAR;
            string strYOS;
            string strPic;
            ErrorDetails errorDetails;


            [DataMember()]
            public string EmpIntls
            {
                set { strEmpIntls = value; }
                get { return strEmpIntls; }
            }

            [DataMember()]
            public string FullNameAR
            {
                set { strFullNameAR = value; }
                get { return strFullNameAR; }
            }

            [DataMember()]
            public string FullName
            {
                set { strEmpFullName = value; }
                get { return strEmpFullName; }
            }

            [DataMember()]
            public string EmpNo
            {
                set { strEmpNo = value; }
                get { return strEmpNo; }
            }

            [DataMember()]
            public string DeptNo
            {
                set { strDeptNo = value; }
                get { return strDeptNo; }
            }

            [DataMember()]
            public string DeptNameAR
            {
                set { strDeptNameAR = value; }
                get { return strDeptNameAR; }
            }

            [DataMember()]
            public string DeptName
            {
                set { strDeptName = value; }
                get { return strDeptName; }
            }

            [DataMember()]
            public string MgrNo
            {
                set { strMgrNo = value; }
                get { return strMgrNo; }
            }

            [DataMember()]
            public string BranchNo
            {
                set { strBranchNo = value; }
                get { return strBranchNo; }
            }

            [DataMember()]
            public string BranchNameAR
            {
                set { strBranchNameAR = value; }
                get { return strBranchNameAR; }
            }

            [DataMember()]
            public string BranchName
            {
                set { strBranchName = value; }
                get { return strBranchName; }
            }

            [DataMember()]
            public string BusnsUnitNo
            {
                set { strBusnsUnitNo = value; }
                get { return strBusnsUnitNo; }
            }

            [DataMember()]
            public string BusnsUnitNameAR
            {
                set { strBusnsUnitNameAR = value; }
                get { return strBusnsUnitNameAR; }
            }

            [DataMember()]
            public string BusnsUnitName
            {
                set { strBusnsUnitName = value; }
                get { return strBusnsUnitName; }
            }

            [DataMember()]
            public string HireDate
            {
                set { strHireDate = value; }
                get { return strHireDate; }
            }

            [DataMember()]
            public string TitleNo
            {
                set { strTitleNo = value; }
                get { return strTitleNo; }
            }

            [DataMember()]
            public string TitleDescEN
            {
                set { strTitleDescEN = value; }
                get { return strTitleDescEN; }
            }

            [DataMember()]
            public string TitleDescAR
            {
                set { strTitleDescAR = value; }
                get { return strTitleDescAR; }
            }

            [DataMember()]
            public string YOS
            {
                set { strYOS = value; }
                get { return strYOS; }
            }

            [DataMember()]
            public string Pic
            {
                set { strPic = value; }
                get { return strPic; }
            }

            [DataMember()]
            public ErrorDetails ErrorDetail
            {
                set { errorDetails = value; }
                get { return errorDetails; }
            }
        }

        /// <summary>
        /// State of one message for one recipient, identified by ToId and ToName, used as an item
        /// of MsgStatusResp.Msg. Delivered, Read and both dates are strings, so this class does not
        /// interpret them as flags or dates; their values are whatever the caller supplies.
        /// </summary>
        public class MsgStatus
        {
            string strMsgId,
                strToId,
                strToName,
                strDelivered,
                strDeliveryDate,
                strRead,
                strReadDate;

            [DataMember()]
            public string MsgId
            {
                set { strMsgId = value; }
                get { return strMsgId; }
            }

            [DataMember()]
            public string ToId
            {
                set { strToId = value; }
                get { return strToId; }
            }

            [DataMember()]
            public string ToName
            {
                set { strToName = value; }
                get { return strToName; }
            }

            [DataMember()]
            public string Delivered
            {
                set { strDelivered = value; }
                get { return strDelivered; }
            }

            [DataMember()]
            public string DeliveryDate
            {
                set { strDeliveryDate = value; }
                get { return strDeliveryDate; }
            }

            [DataMember()]
            public string Read
            {
                set { strRead = value; }
                get { return strRead; }
            }

            [DataMember()]
            public string ReadDate
            {
                set { strReadDate = value; }
                get { return strReadDate; }
            }
        }

        /// <summary>
        /// Message status list with a count and the outcome. MsgCount is a separate int, not
        /// derived from Msg, so a caller filling 5 entries must also set MsgCount to 5. If left
        /// alone it stays 0 even when Msg has entries, and Msg itself stays null until assigned.
        /// </summary>
        [DataContract()]//Needed for JSON Serialization to work...   
        public class MsgStatusResp
        {
            int nMsgCount;
            List<MsgStatus> lstMsgs;
            ErrorDetails errorDetails;

            [DataMember()]
            public int MsgCount
            {
                set { nMsgCount = value; }
                get { return nMsgCount; }
            }

            [DataMember()]
            public List<MsgStatus> Msg
            {
                set { lstMsgs = value; }
                get { return lstMsgs; }
            }

            [DataMember()]
            public ErrorDetails ErrorDetail
            {
                set { errorDetails = value; }
                get { return errorDetails; }
            }
        }
    }
}
