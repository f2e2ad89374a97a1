/*
 * Opens the multi-file picker when executed; the command holds no state and is always executable.
 * A picker failure is shown in a message box and then rethrown.
 */
using System;
using System.Windows.Input;
using CyneTo.WPApp.Resources;
using CyneTo.WPApp.Utils;
using Microsoft.Phone.Tasks;

namespace CyneTo.WPApp.Commands
{
    public class UploadCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            FilePicker filePicker = new FilePicker();

            try
            {
              filePicker.PickMultipleFiles();
            }
            catch (Exception ex)
            {
                Logging.Logger.MessageBoxLog(AppResources.ErrorOpenFilePicker);
                // The new ArgumentException carries only the original message text, not its type
                // or stack trace.
                throw new ArgumentException(ex.Message);
            }
        }

        public event EventHandler CanExecuteChanged;
    }
}
