using CyneTo.WPApp.Resources;

namespace CyneTo.WPApp
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings
    {
        /// <summary>
        /// One AppResources instance is shared by all LocalizedStrings instances created by XAML
        /// bindings.
        /// </summary>
        private static AppResources _localizedResources = new AppResources();

        public AppResources LocalizedResources { get { return _localizedResources; } }
    }
}
