/*
 * Creates the app's two view models and hands them out through the MVVM Light container. The
 * constructor points the common service locator at SimpleIoc.Default and registers both types.
 * Each property resolves its instance on every read, and Cleanup discards the instances so that
 * later reads build new ones.
 */
using Microsoft.Practices.ServiceLocation;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;


namespace CyneTo.WPApp.ViewModel
{
    /// <summary>
    /// Provides static access to view models via Dependency Injection and maintains their lifetime.
    /// </summary>
    public class ViewModelLocator
    {
        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="ViewModelLocator"/> instance.
        /// </summary>
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Registered without a key, each type resolves to one shared instance, so every page
            // bound to the same property sees the same view model.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<DriveItemsViewModel>();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Main property which provides access to the main view model.
        /// </summary>
        public MainViewModel Main
        {
            get { return ServiceLocator.Current.GetInstance<MainViewModel>(); }
        }

        /// <summary>
        /// Gets the DriveViewModel property which provides access to the drive view model.
        /// </summary>
        public DriveItemsViewModel DriveViewModel
        {
            get { return ServiceLocator.Current.GetInstance<DriveItemsViewModel>(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Cleans up this instance, and properly disposes child ViewModels.
        /// </summary>
        public static void Cleanup()
        {
            ViewModelLocator locator = System.Windows.Application.Current.Resources["Locator"] as ViewModelLocator;
            if (locator != null)
            {
                // These Cleanup calls must run before Reset, because the properties read the
                // current instances from the container.
                locator.Main.Cleanup();
                locator.DriveViewModel.Cleanup();

                //Drops registered instances
                SimpleIoc.Default.Reset();
                SimpleIoc.Default.Register<MainViewModel>();
                SimpleIoc.Default.Register<DriveItemsViewModel>();
            }

            // This runs even when no locator resource is found, so all Messenger registrations are
            // dropped either way.
            Messenger.Reset();
        }

        #endregion

    }
}
