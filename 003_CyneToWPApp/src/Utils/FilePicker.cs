/*
 * Lets the user pick several files on the phone and uploads each one to the drive. The constructor
 * sets up one picker. PickMultipleFilesAndContinue hands control to the system picker. The chosen
 * files come back later in FileOpenPickerContinuationEventArgs, and ContinueFileOpenPicker reads
 * and uploads them one at a time.
 */
using System;
using System.Collections.Generic;

using Windows.ApplicationModel.Activation;
using Windows.Storage;
using Windows.Storage.Pickers;
using CyneTo.WPApp.Model;

using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;


namespace CyneTo.WPApp.Utils
{
    public class FilePicker
    {
        FileOpenPicker openPicker;

        public FilePicker()
        {
            openPicker = new FileOpenPicker();
            openPicker.ViewMode = PickerViewMode.List;
            openPicker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            // Only these eight extensions show in the picker, so allowing another file type means
            // adding it here.
            openPicker.FileTypeFilter.Add(".jpg");
            openPicker.FileTypeFilter.Add(".png");
            openPicker.FileTypeFilter.Add(".docx");
            openPicker.FileTypeFilter.Add(".doc");
            openPicker.FileTypeFilter.Add(".xls");
            openPicker.FileTypeFilter.Add(".xlsx");
            openPicker.FileTypeFilter.Add(".pdf");
            openPicker.FileTypeFilter.Add(".mp3");
        }

        public async void ContinueFileOpenPicker(FileOpenPickerContinuationEventArgs args)
        {
            GDriveService service = new GDriveService();

            try
            {
                if (args.Files != null)  // User has selected files and hit Open
                    foreach (StorageFile file in args.Files)
                    {
                        // Each stream is disposed only after its upload finishes, and the next
                        // file is not opened until then, so uploads never overlap.
                        using (Stream fileStream =  await file.OpenStreamForReadAsync())
                        {
                            await service.UploadFiles(file.Name, file.ContentType, fileStream);
                        }
                    }
            }
            catch (Exception ex) { Logging.Logger.MessageBoxLog(ex.Message); }
        }

        public void PickMultipleFiles()
        {
            openPicker.PickMultipleFilesAndContinue();
        }
    }
}
