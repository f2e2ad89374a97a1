/*
 * Reloads the Drive listing. Each execution creates a fresh Drive service, shows the update
 * indicator and replaces the view model's items with the result of RefreshData. Any failure is
 * reported in a message box, and the indicator is cleared in every case. The command is always
 * executable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CyneTo.WPApp.Model;
using CyneTo.WPApp.Resources;
using CyneTo.WPApp.ViewModel;

namespace CyneTo.WPApp.Commands
{
    public class RefreshCommand : ICommand
    {
        private readonly DriveItemsViewModel DriveItemsViewModel;

        public RefreshCommand(DriveItemsViewModel driveItemsViewModel)
        {
            DriveItemsViewModel = driveItemsViewModel;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            Model.Interfaces.IGDriveService driveService = new Model.GDriveService();

            try
            {   
                DriveItemsViewModel.SetProgress(AppResources.IndicatorUpdate, true);
                // RefreshData is awaited before RefreshItemsCollection runs, so the collection is
                // replaced only after a successful fetch.
                DriveItemsViewModel.RefreshItemsCollection(await driveService.RefreshData());
            }
            catch (Exception)
            {
                Logging.Logger.MessageBoxLog(AppResources.ErrorRefreshItems);
            }
            finally
            {
                DriveItemsViewModel.SetProgress(String.Empty, false);
            }
        }

        public event EventHandler CanExecuteChanged;
    }
}
