/*
 * Shows the given message in a modal OK dialog with a fixed error caption.
 */
using System.Windows;

namespace CyneTo.WPApp.Logging
{
    public static class Logger
    {
        public static void MessageBoxLog(string message)
        {
            MessageBox.Show(message, "Unhandled Error", MessageBoxButton.OK);
        }
    }
}
