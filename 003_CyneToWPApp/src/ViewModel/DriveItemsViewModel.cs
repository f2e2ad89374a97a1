/*
 * Holds the state the drive page binds to: the listed drive items, a progress flag and message,
 * and the commands the page invokes. Most commands get this view model in their constructors so
 * they can update it, through RefreshItemsCollection for new listings and SetProgress for status.
 * The logout and upload commands get no reference to it. Each setter raises PropertyChanged so the
 * bound page redraws.
 */
using CyneTo.WPApp.Commands;
using CyneTo.WPApp.Model;
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;


namespace CyneTo.WPApp.ViewModel
{
    public class DriveItemsViewModel : ViewModelBase
    {
        #region Properties

        private bool isProgressVisible;

        private string progressTxt;

        public bool IsProgressVisible
        {
            get { return isProgressVisible; }
            // There is no equality check, so assigning the same value still notifies the view.
            set 
            {
                isProgressVisible = value;
                this.RaisePropertyChanged("IsProgressVisible");
            }

        }

        public string ProgressText
        {
            get { return progressTxt; }
            set
            {
                progressTxt = value;
                this.RaisePropertyChanged("ProgressText");
            }
        }

        private ObservableCollection<GDriveItem> driveItems;

        /// <summary>
        /// Drive items
        /// </summary>
        public ObservableCollection<GDriveItem> DriveItems
        {
            get
            {
                // The collection is created on first read, so the getter never returns null,
                // either before any listing arrives or after null is assigned through the setter.
                return driveItems ?? (driveItems = new ObservableCollection<GDriveItem>()); 
            }
            set
            {
                driveItems = value;
                this.RaisePropertyChanged("DriveItems");
            }
        }
        

        /// <summary>
        /// Command for selecting item on list
        /// </summary>
        public ICommand SelectedItemCommand {get;private set;}


        /// <summary>
        ///  Command for back button hardware key
        /// </summary>
        public ICommand BackKeyCommand { get; private set; }

        /// <summary>
        /// Command refresh current files
        /// </summary>
        public ICommand RefreshCommand { get; private set; }

        /// <summary>
        /// Command logout google drive account
        /// </summary>
        public ICommand LogoutCommand { get; private set; }

        /// <summary>
        /// Command delete file or folder
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Command for switch pivot item
        /// </summary>
        public ICommand PivotChangedCommand {get; private set;}

        /// <summary>
        /// Command for filePicker
        /// </summary>
        public ICommand FilePickerCommand { get; private set; }


        /// <summary>
        /// Command for popup
        /// </summary>
        public ICommand ShowPopupCommand { get; private set; }
        #endregion // Properties

        /// <summary>
        /// Unlike the properties above, PivotTitle raises no change notification, so the view sees
        /// only the value it held when the binding was made.
        /// </summary>
        public string PivotTitle { get; set; }

        #region Constructors
        public DriveItemsViewModel()
        {
            // The commands are built once here, and their private setters keep the page's bindings
            // pointing at these same instances.
            SelectedItemCommand = new SelectedItemCommand(this);
            BackKeyCommand = new BackKeyCommand(this);
            RefreshCommand = new RefreshCommand(this);
            LogoutCommand = new LogoutCommand();
            DeleteCommand = new DeleteCommand(this);
            PivotChangedCommand = new PivotItemCommand(this);
            FilePickerCommand = new UploadCommand();
            ShowPopupCommand = new PopupCommand(this);
        }

        /// <summary>
        /// Add google drive items to collection
        /// </summary>
        /// <param name="gDriveItems">List of Google drive items</param>
        public void RefreshItemsCollection(List<GDriveItem> gDriveItems)
        {
            // The existing collection is cleared and refilled rather than replaced, so the view
            // keeps its binding and receives Reset and Add notifications instead of a DriveItems
            // change. A null list throws in the loop after the clear, which leaves the view empty.
            DriveItems.Clear();

            foreach (var item in gDriveItems)
            {
                DriveItems.Add(item);
            }          
        }

        /// <summary>
        /// Set progress indicator visability and text
        /// </summary>
        /// <param name="text">Text of progress indicator</param>
        /// <param name="isVisible">Visability of indicator</param>
        public void SetProgress(string text, bool isVisible)
        {
            this.IsProgressVisible = isVisible;
            this.ProgressText = text;
        }
        #endregion // Constructors
    }
}
