/*
 * Builds one popup dialog with a folder-name field when the command is constructed, and Execute
 * only opens it. OK reads the name. An empty name gets a warning box and the popup closes;
 * otherwise folder creation starts through the Drive service and the popup closes. Cancel just
 * closes. After a successful create, the view model's refresh command reloads the list, and its
 * progress indicator is shown during the request and cleared afterwards.
 */
using CyneTo.WPApp.ViewModel;
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CyneTo.WPApp.Resources;

namespace CyneTo.WPApp.Commands
{
    public class PopupCommand : ICommand
    {
        private readonly DriveItemsViewModel DriveViewModel;
        public event EventHandler CanExecuteChanged;

        public Popup PopupDialog { get; set; }
        public PopUpControl PopUpControl { get; set; }

        void InitializePopUp()
        {
            this.PopupDialog = new Popup();
            this.PopupDialog.VerticalOffset = 100;
            this.PopUpControl = new PopUpControl();
            this.PopupDialog.Child = this.PopUpControl;

            // Handlers are attached once here, so reopening the popup through Execute never adds
            // duplicate click handlers.
            this.PopUpControl.BtnOK.Click += (o, args) =>
            {
                PopupOkClick();
            };

            this.PopUpControl.BtnCancel.Click += (o, args) =>
            {
                PopupDialog.IsOpen = false;
            };
        }

        public PopupCommand(DriveItemsViewModel driveViewModel)
        {
            InitializePopUp();
            DriveViewModel = driveViewModel;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            PopupDialog.IsOpen = true;
        }

        void PopupOkClick()
        {
            var folderName = PopUpControl.TextBoxFolderName.Text;

            if (String.IsNullOrEmpty(folderName))
                System.Windows.MessageBox.Show(AppResources.MesBoxBadFolderName, AppResources.MesBoxBadFolderNameTitle, System.Windows.MessageBoxButton.OK);
            else
                CreateFolder(folderName);

            // Reached on both paths: after the warning box is dismissed, or once CreateFolder
            // reaches its first await, since that async void method is not awaited here.
            PopupDialog.IsOpen = false;
        }

        async void CreateFolder(string folderName)
        {
            Model.Interfaces.IGDriveService driveService = new Model.GDriveService();

            try
            {
                DriveViewModel.SetProgress(AppResources.IndicatorCreatedFolder, true);
                await driveService.CreateFolder(folderName);
                DriveViewModel.RefreshCommand.Execute(null);
            }
            catch (Exception)
            {
                Logging.Logger.MessageBoxLog(AppResources.ErrorCreateFolder);
            }
            finally
            {
                DriveViewModel.SetProgress(String.Empty, false);
            }
        }
    }
}
