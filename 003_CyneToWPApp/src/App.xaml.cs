using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Windows.ApplicationModel.Activation;
using CyneTo.WPApp.Resources;
using CyneTo.WPApp.ViewModel;

namespace CyneTo.WPApp
{
    public partial class App : Application
    {
        /// <summary>
        /// The files picked after FilePicker.PickMultipleFilesAndContinue, brought back when the app
        /// is activated again; DriveItemsPage uploads them and clears this.
        /// </summary>
        public FileOpenPickerContinuationEventArgs FileOpenPickerContinuationArgs { get; set; }

        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();

            // The frame shows the first page of the manifest, MainPage, once it has navigated.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.Language = XmlLanguage.GetLanguage(AppResources.ResourceLanguage);
            RootFrame.FlowDirection = (FlowDirection)Enum.Parse(typeof(FlowDirection), AppResources.ResourceFlowDirection, false);

            PhoneApplicationService.Current.ContractActivated += Application_ContractActivated;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            RootVisual = RootFrame;
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        private void Application_ContractActivated(object sender, IActivatedEventArgs e)
        {
            FileOpenPickerContinuationArgs = e as FileOpenPickerContinuationEventArgs;
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            ViewModelLocator.Cleanup();
        }
    }
}
