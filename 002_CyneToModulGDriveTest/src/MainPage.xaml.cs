/*
 * Shows the unit test runner as the main phone page instead of its own XAML content.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Testing;
using System.Windows;
using System.Windows.Controls;

namespace CyneTo.ModulGDriveTest
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the test page replaces the content built from the
            // XAML.
            this.Content = UnitTestSystem.CreateTestPage();
        }
    }
}
