/*
 * Supplies the main page's title, set once in the constructor; PageTitle raises no change
 * notification afterwards.
 */
using GalaSoft.MvvmLight;

namespace CyneTo.WPApp.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        public string PageTitle { get; set; }

        #region Constructors

        public MainViewModel()
        {
              PageTitle = "DP Cloud Storage";
        }
        #endregion // Constructors
    }
}
