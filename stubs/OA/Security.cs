// Stand-in for the maker's private OA library (OA.Security, OA.NOTIFICATION): only the members the tree calls.
using System;
using System.Text;

namespace OA.Security
{
    public class ACLMain : IDisposable
    {
        // The maker's cipher is not to be had; the stand-in sends the value Base64-encoded.
        public string ACL_EncryptData(string szData)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(szData ?? ""));
        }

        public void Dispose() { }
    }
}

namespace OA.NOTIFICATION
{
    public class Notification
    {
    }
}
