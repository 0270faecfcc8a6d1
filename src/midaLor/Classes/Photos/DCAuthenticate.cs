/*
 * Carries username, password, IP address, device, browser, remark, resource, admin flag and user
 * type as plain settable properties with no logic of their own.
 */
namespace midaLor.Classes.Photos
{
    public class DCAuthenticate
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string IpAddress { get; set; }
        public string DeviceId { get; set; }
        public string Browser { get; set; }
        public string Remark { get; set; }
        public string Resource { get; set; }
        public bool IsAdmin { get; set; }
        public string UserType { get; set; }
        public DCAuthenticate() { }
    }
}
