/*
 * Compile-time settings for Google OAuth sign-in, the user name, the application name and two
 * folder markers; as const values they are copied into callers when those are compiled.
 */
namespace CyneTo.WPApp.Constants
{
    public static class Constants
    {

        /// <summary>
        /// Client id registered to use Google OAuth services.
        /// </summary>
        public const string CLIENT_ID = "YOUR_CLIENT_ID.apps.googleusercontent.com";

        /// <summary>
        /// Client secret for Google OAuth services.
        /// </summary>
        public const string CLIENT_SECRET = "YOUR_CLIENT_SECRET";

        /// <summary>
        /// The current user for google services
        /// </summary>
        public const string USER = "user01";

        /// <summary>
        /// The name of this application.
        /// </summary>
        public const string APP_NAME = "DP Drive - cloud storage";

        public const string SHARED = "Shared";

        /// <summary>
        /// ROOT is null rather than an id, so any code that uses it must handle null.
        /// </summary>
        public const string ROOT = null;
    }
}
