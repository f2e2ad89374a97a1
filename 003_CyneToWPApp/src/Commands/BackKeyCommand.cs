using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CyneTo.WPApp.Resources;
using CyneTo.WPApp.ViewModel;

namespace CyneTo.WPApp.Commands
{
    /// <summary>
    /// Handles the hardware back key with the page's CancelEventArgs: below the top it stays on the
    /// page and shows the parent folder; at the top it asks whether to close the app.
    /// </summary>
    public class BackKeyCommand : ICommand
    {
        private readonly DriveItemsViewModel DriveViewModel;

        public BackKeyCommand(DriveItemsViewModel driveViewModel)
        {
            DriveViewModel = driveViewModel;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            CancelEventArgs args = (CancelEventArgs)parameter;
            Model.Interfaces.IGDriveService driveService = new Model.GDriveService();

            if (!driveService.IsRoot())
            {
                // Cancelled before the first await, while the page still reads it.
                args.Cancel = true;

                try
                {
                    DriveViewModel.SetProgress(AppResources.IndicatorBack, true);
                    DriveViewModel.RefreshItemsCollection(await driveService.GetParentItems());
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
            else if (MessageBox.Show(AppResources.MesBoxClose, AppResources.MesBoxTitleClose, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                Application.Current.Terminate();
            else
                args.Cancel = true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
