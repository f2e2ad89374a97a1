/*
 * Exposes two fixed strings as read-only properties: a Google account logout address and a
 * TokenResponse type name ending in a hyphen.
 */
namespace CyneTo.ModulGDrive
{
    public class LogoutParameters
    {
        public string UrlLogout
        {
            get
            {
                return "http://accounts.google.com/logout";
            }
        }

        public string GooglePath
        {
            get
            {
                return "Google.Apis.Auth.OAuth2.Responses.TokenResponse-";
            }
        }
    }
}
