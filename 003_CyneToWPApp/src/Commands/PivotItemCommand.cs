using System;
using System.Windows.Input;
using CyneTo.WPApp.Resources;
using CyneTo.WPApp.ViewModel;

namespace CyneTo.WPApp.Commands
{
    /// <summary>
    /// Gets the header of the selected pivot item and lists the top of Shared with me for the
    /// "Shared" header, or of My Drive for any other.
    /// </summary>
    public class PivotItemCommand : ICommand
    {
        private readonly DriveItemsViewModel DriveViewModel;

        public PivotItemCommand(DriveItemsViewModel driveViewModel)
        {
            DriveViewModel = driveViewModel;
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
                DriveViewModel.SetProgress(AppResources.IndicatorLoadRoot, true);
                bool isShared = (parameter as string) == Constants.Constants.SHARED;
                DriveViewModel.RefreshItemsCollection(await driveService.GetItems(Constants.Constants.ROOT, isShared));
            }
            catch (Exception)
            {
                Logging.Logger.MessageBoxLog(AppResources.ErrorGetItems);
            }
            finally
            {
                DriveViewModel.SetProgress(String.Empty, false);
            }
        }

        public event EventHandler CanExecuteChanged;
    }
}
