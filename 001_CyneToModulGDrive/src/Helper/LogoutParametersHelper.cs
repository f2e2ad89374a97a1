/*
 * Exposes two fixed strings, a Google accounts logout URL and a name prefix.
 */
namespace CyneTo.ModulGDrive.Helper
{
	public static class LogoutParametersHelper
	{
		public static string UrlLogout { get { return "http://accounts.google.com/logout"; } }
		/// <summary>
		/// The trailing hyphen makes this a prefix for longer names.
		/// </summary>
		public static string GooglePath { get { return "Google.Apis.Auth.OAuth2.Responses.TokenResponse-"; } }
	}
}
