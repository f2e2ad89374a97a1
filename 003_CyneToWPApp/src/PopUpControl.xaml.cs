/*
 * Code-behind for a popup whose markup holds a name text box, a label and OK and Cancel buttons;
 * InitializeComponent builds that element tree.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Shell;

using CyneTo.WPApp.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using CyneTo.WPApp.Resources;
using GalaSoft.MvvmLight.Command;

namespace CyneTo.WPApp
{
    public partial class PopUpControl : UserControl
    {
        public string FolderTitle { get; set; }

        public PopUpControl()
        {
            InitializeComponent();
        }
    }
}
