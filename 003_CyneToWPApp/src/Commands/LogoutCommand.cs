/*
 * Signs out through a new GDriveService, whose Clean deletes the stored tokens and drops the
 * shared module, then steps the root frame back a page. A failure shows a message box and is
 * thrown again as an ArgumentException that wraps the first exception.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CyneTo.WPApp.Resources;
using Microsoft.Phone.Controls;

namespace CyneTo.WPApp.Commands
{
    /// <summary>
    /// Signs out of Google Drive and goes back to the main page.
    /// </summary>
    public class LogoutCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            try
            {
                new Model.GDriveService().Clean();
                ((PhoneApplicationFrame)Application.Current.RootVisual).GoBack();
            }
            catch (Exception ex)
            {
                Logging.Logger.MessageBoxLog(AppResources.ErrorLogout);
                throw new ArgumentException(ex.Message, ex);
            }
        }

        public event EventHandler CanExecuteChanged;
    }
}
