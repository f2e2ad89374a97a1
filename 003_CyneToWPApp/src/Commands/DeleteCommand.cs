/*
 * Deletes the GDriveItem passed as the command parameter once the user answers OK. A parameter
 * that is not a GDriveItem, or any other answer, returns before a service is made. The delete and
 * the reload both run under the progress indicator. A failure in either is caught, shown as one
 * message box and ends with the indicator cleared in finally. Because Execute is async void,
 * nothing outside would see an exception that escaped.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CyneTo.WPApp.Model;
using CyneTo.WPApp.Resources;
using CyneTo.WPApp.ViewModel;

namespace CyneTo.WPApp.Commands
{
    /// <summary>
    /// Deletes the item of the Delete menu for good once the user confirms, then reloads the list.
    /// </summary>
    public class DeleteCommand : ICommand
    {
        private readonly DriveItemsViewModel DriveViewModel;

        public DeleteCommand(DriveItemsViewModel driveViewModel)
        {
            DriveViewModel = driveViewModel;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            GDriveItem item = parameter as GDriveItem;

            if (item == null || MessageBox.Show(AppResources.MesBoxDelete, AppResources.MesBoxTitleDelete, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                return;

            Model.Interfaces.IGDriveService driveService = new Model.GDriveService();

            try
            {
                DriveViewModel.SetProgress(AppResources.IndicatorDelete, true);
                await driveService.DeleteFile(item.Id);
                // RefreshData relists the current folder of the shared module, so the list shown
                // no longer holds the deleted item.
                DriveViewModel.RefreshItemsCollection(await driveService.RefreshData());
            }
            catch (Exception)
            {
                Logging.Logger.MessageBoxLog(AppResources.ErrorDeleteItems);
            }
            finally
            {
                DriveViewModel.SetProgress(String.Empty, false);
            }
        }

        public event EventHandler CanExecuteChanged;
    }
}
