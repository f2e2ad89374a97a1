/*
 * Code-behind for the Drive items page. It builds the application bar menu from the view model's
 * commands, resumes a pending file-open pick on navigation, forwards the back key and reports
 * pivot changes to the view model. The view model is whatever the DataContext holds, so it must be
 * set by the time InitializeComponent returns. While the Shared pivot is selected, the add-folder
 * and upload entries are disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using CyneTo.WPApp.Resources;
using CyneTo.WPApp.Utils;
using CyneTo.WPApp.ViewModel;
using CyneTo.WPApp.Logging;

namespace CyneTo.WPApp
{
    public partial class DriveItemsPage : PhoneApplicationPage
    {
        public DriveItemsViewModel ViewModel
        {
            get
            {
                return this.DataContext as DriveItemsViewModel;
            }
        }

        public DriveItemsPage()
        {
            InitializeComponent();

            // The ApplicationBar can't bind, so its menu items get their texts and commands here.
            string[] texts = { AppResources.AppBarRefresh, AppResources.AppBarAddFolder, AppResources.AppBarUpload, AppResources.AppBarLogout };
            // Texts and commands are paired by index, so both arrays must keep the same order and
            // length.
            ICommand[] commands = { ViewModel.RefreshCommand, ViewModel.ShowPopupCommand, ViewModel.FilePickerCommand, ViewModel.LogoutCommand };
            for (int i = 0; i < texts.Length; i++)
            {
                var menuItem = new ApplicationBarMenuItem(texts[i]);
                // Copying into a loop-local variable gives each lambda its own command. Capturing
                // i instead would leave every handler reading the final value of i, which is past
                // the array's end.
                ICommand command = commands[i];
                menuItem.Click += (sender, e) => command.Execute(null);
                ApplicationBar.MenuItems.Add(menuItem);
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            App currentApp = Application.Current as App;

            if (currentApp != null && currentApp.FileOpenPickerContinuationArgs != null)
            {
                try
                {
                    FilePicker filePicker = new FilePicker();
                    filePicker.ContinueFileOpenPicker(currentApp.FileOpenPickerContinuationArgs);
                    // Cleared only after a successful continuation, so a later navigation to the
                    // page does not process the same picked files again.
                    currentApp.FileOpenPickerContinuationArgs = null;
                }
                catch (Exception ex)
                {
                    Logger.MessageBoxLog(ex.Message);
                    throw;
                }
            }
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The CancelEventArgs is passed as the parameter, giving the command access to
            // e.Cancel for the back navigation.
            this.ViewModel.BackKeyCommand.Execute(e);
        }

        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var pivot = sender as Pivot;

            if (pivot != null)
            {
                var selectedItem = pivot.SelectedItem as PivotItem;

                if (selectedItem != null)
                {
                    if (selectedItem.Header.ToString() == "Shared")
                    {
                        foreach (var item in ApplicationBar.MenuItems)
                        {
                            var menuItem = (ApplicationBarMenuItem)item;

                            // Items are matched by their displayed text, so these resource strings
                            // must differ from each other.
                            if ((menuItem.Text == AppResources.AppBarAddFolder) || (menuItem.Text == AppResources.AppBarUpload))
                            {
                                menuItem.IsEnabled = false;
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in ApplicationBar.MenuItems)
                        {
                            var menuItem = (ApplicationBarMenuItem)item;
                            menuItem.IsEnabled = true;
                        }
                    }

                    ViewModel.PivotChangedCommand.Execute(selectedItem.Header.ToString());
                }
            }
        }
    }
}
