/*
 * Acts on a tapped Drive item. A file with a download URL is downloaded to storage, and a file
 * without one is opened by its alternate link in the web browser. A folder is opened by loading
 * its children into the view model's list. A progress text matching the action is shown and
 * cleared when the work ends, and failures are reported in a message box.
 */
using System;
using System.Windows.Input;
using CyneTo.WPApp.Model;
using CyneTo.WPApp.Resources;
using CyneTo.WPApp.ViewModel;
using Microsoft.Phone.Tasks;

namespace CyneTo.WPApp.Commands
{
    public class SelectedItemCommand : ICommand
    {
        private readonly DriveItemsViewModel DriveViewModel;

        public SelectedItemCommand(DriveItemsViewModel driveViewModel)
        {
            this.DriveViewModel = driveViewModel;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            GDriveItem selectedFile = parameter as GDriveItem;

            // Parameters that are not a GDriveItem are ignored without touching the progress
            // indicator.
            if (selectedFile == null)
                return;

            Model.Interfaces.IGDriveService driveService = new Model.GDriveService();

            try
            {
                if (!selectedFile.IsFolder)
                {
                    if (!String.IsNullOrEmpty(selectedFile.DownloadURL))
                    {
                        DriveViewModel.SetProgress(AppResources.IndicatorDownloadingFile, true);
                        await driveService.DownloadToStorage(selectedFile);
                    }
                    else
                    {
                        DriveViewModel.SetProgress(AppResources.IndicatorLoadingFiles, true);
                        // The browser launch is synchronous, so the finally block clears this
                        // indicator almost at once. A null or malformed AlternateLink makes the
                        // Uri constructor throw, which lands in the catch below.
                        OpenInBrowser(selectedFile);
                    }
                }
                else
                {
                    DriveViewModel.SetProgress(AppResources.IndicatorLoadingFiles, true);

                    // A null IsShared counts as not shared, so GetItems receives false.
                    if (selectedFile.IsShared.HasValue && selectedFile.IsShared.Value)
                    {
                        DriveViewModel.RefreshItemsCollection(await driveService.GetItems(selectedFile.Id, true));
                    }
                    else
                    {
                        DriveViewModel.RefreshItemsCollection(await driveService.GetItems(selectedFile.Id, false));
                    }
                }
            }
            catch (Exception)
            {
                // The progress indicator is still cleared by finally.
                Logging.Logger.MessageBoxLog(AppResources.ErrorSelectedItem);
            }
            finally
            {
                DriveViewModel.SetProgress(String.Empty, false);
            }
        }

        static void OpenInBrowser(GDriveItem selectedFile)
        {
            WebBrowserTask wbt = new WebBrowserTask()
            {
                Uri = new Uri(selectedFile.AlternateLink),
            };

            wbt.Show();
        }
  
        public event EventHandler CanExecuteChanged;
    }
}
