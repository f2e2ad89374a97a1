/*
 * Start page, whose connect button navigates to DriveItemsPage by a relative URI that must match
 * that page's XAML path.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace CyneTo.WPApp
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        private void BtnConnectGDrive_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/DriveItemsPage.xaml", UriKind.Relative));
        }
    }
}
