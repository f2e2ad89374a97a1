/*
 * The app's drive service, handing each call on to the drive module and mapping its files to
 * GDriveItem. Every command makes its own instance while the folder stack lives in the module, so
 * all instances share one module, made on first use from the Constants.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using CyneTo.ModulGDrive.Helper;
using CyneTo.ModulGDrive.Interfaces;
using CyneTo.WPApp.Helper;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;

namespace CyneTo.WPApp.Model
{
    public class GDriveService : Interfaces.IGDriveService
    {
        private static IGDrive gDrive;

        private static IGDrive Drive
        {
            get
            {
                return gDrive ?? (gDrive = new ModulGDrive.GDrive.ModulGDrive(Constants.Constants.CLIENT_ID,
                    Constants.Constants.CLIENT_SECRET, Constants.Constants.USER, Constants.Constants.APP_NAME));
            }
        }

        public async Task<List<GDriveItem>> GetItems(string folderId, bool isShared)
        {
            return Mapper.ConvertList(await Drive.GetItems(folderId, isShared));
        }

        /// <summary>
        /// Saves the item's download under its Title in the app's isolated storage.
        /// </summary>
        public async Task DownloadToStorage(GDriveItem selectedFile)
        {
            using (Stream download = await Drive.DownloadedItem(selectedFile.DownloadURL))
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream file = storage.CreateFile(selectedFile.Title))
            {
                await download.CopyToAsync(file);
            }
        }

        public async Task<List<GDriveItem>> GetParentItems()
        {
            return Mapper.ConvertList(await Drive.GoToBack());
        }

        public bool IsRoot()
        {
            return Drive.IsRoot();
        }

        public async Task<List<GDriveItem>> RefreshData()
        {
            return Mapper.ConvertList(await Drive.Refresh());
        }

        public Task UploadFiles(string name, string contentType, Stream streamOfFile)
        {
            return Drive.UploadFiles(name, contentType, streamOfFile);
        }

        public Task CreateFolder(string folderTitle)
        {
            return Drive.CreateFolder(folderTitle);
        }

        public Task DeleteFile(string id)
        {
            return Drive.DeleteFile(id);
        }

        /// <summary>
        /// Signs out: deletes the stored tokens from the sign-in broker's store and drops the shared
        /// module, so that the next call signs in again.
        /// </summary>
        public void Clean()
        {
            string tokenStore = new FileDataStore(GoogleWebAuthorizationBroker.Folder).FolderPath;
            foreach (string token in Directory.GetFiles(tokenStore, LogoutParametersHelper.GooglePath + "*"))
                File.Delete(token);

            gDrive = null;
        }
    }
}
