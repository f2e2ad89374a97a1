/*
 * Wraps the Google Drive v2 API as a folder browser that remembers the path from the top level to
 * the folder now shown. The constructor starts OAuth sign-in and stores the pending DriveService
 * task, which every call awaits before it sends a request. A stack of folder ids holds the
 * browsing state: GetRootFiles clears it and seeds it, GetItems pushes each newly opened folder,
 * GoToBack pops one, and CreateFolder, DeleteFile and Refresh relist the folder on top. Listings
 * go through RemoveTrashedFiles, which follows every result page and drops trashed items. A
 * top-level listing must come first, because creating, uploading, refreshing and going back read
 * the top of the stack, and Peek on an empty stack throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using CyneTo.ModulGDrive.Interfaces;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Download;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Upload;
using File = Google.Apis.Drive.v2.Data.File;

namespace CyneTo.ModulGDrive
{
    public class ModulGDrive : IGDrive
    {
        #region Const

        /// <summary>
        /// Drive stores folders as files with this MIME type; CreateFolder uses it, and
        /// FolderMimeType exposes it so callers can tell folders from files in a listing.
        /// </summary>
        private const string FOLDER_MIME_TYPE = "application/vnd.google-apps.folder";
        /// <summary>
        /// Plays two roles: it is the whole query string for the Shared with me listing, and it is
        /// the stack entry that marks that listing as the bottom level.
        /// </summary>
        private const string SHARED = "sharedWithMe";

        #endregion

        #region Attributes

        /// <summary>
        /// Created lazily by StackParents. The top entry is the id of the folder now listed, and
        /// the bottom entry is the root folder id, the literal root, or the shared marker.
        /// </summary>
        private Stack<string> stackParents;

        public UserCredential UserCredential { get; set; }

        private Stack<string> StackParents
        {
            get
            {
                if (stackParents == null)
                    stackParents = new Stack<string>();

                return stackParents;
            }
        }

        /// <summary>
        /// Holds the sign-in task started in the constructor, so every method awaits the same task
        /// and sign-in runs only once; a sign-in failure surfaces at the first await.
        /// </summary>
        private Task<DriveService> driveService;

        private Task<DriveService> Service
        {
            get
            {
                if (driveService == null)
                    throw new NullReferenceException("driveService");

                return driveService;
            }
            set
            {
                driveService = value;
            }
        }

        #endregion Attributes

        #region Constructor
        public ModulGDrive(string clientId, string clientSecret, string user, string applicationName)
        {
            Service = Sign(clientId, clientSecret, user, applicationName);
        }

        #endregion

        #region Sign

        /// <summary>
        /// AuthorizeAsync asks for the full Drive scope for the given user key. The resulting
        /// credential then serves as the HTTP client initializer, so every request from the
        /// returned service is sent with that user's token.
        /// </summary>
        private async Task<DriveService> Sign(string clientId, string clientSecret, string user, string applicationName)
        {
            try
            {
                ClientSecrets clientSecrets = new ClientSecrets
                {
                    ClientId = clientId,
                    ClientSecret = clientSecret
                };

                UserCredential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                                    clientSecrets,
                                    new[] { DriveService.Scope.Drive },
                                    user,
                                    System.Threading.CancellationToken.None);
            }
            catch (Exception ex)
            {
                // Only the message is carried over, so callers see a plain Exception whatever the
                // library threw.
                throw new Exception(ex.Message);
            }

            BaseClientService.Initializer initializer = new BaseClientService.Initializer()
            {
                HttpClientInitializer = UserCredential,
                ApplicationName = applicationName,
            };

            return new DriveService(initializer);
        }

        #endregion

        #region IGDrive

        #region Attributes

        public string FolderMimeType
        {
            get
            {
                return FOLDER_MIME_TYPE;
            }
        }

        private LogoutParameters logoutParameters;

        public LogoutParameters LogoutParameters
        {
            get
            {
                if (logoutParameters == null)
                {
                    logoutParameters = new LogoutParameters();
                }
                return logoutParameters;
            }
        }

        #endregion

        #region Methods

        public async Task<List<File>> GetRootFiles(bool getSharedFiles)
        {
            // A top-level listing starts the history again, so any earlier path is discarded.
            StackParents.Clear();
            string q = "'root' in parents";

            DriveService driveService = await Service;

            FilesResource.ListRequest request;
            List<File> lstFiles;
            try
            {
                request = driveService.Files.List();

                if (getSharedFiles)
                    request.Q = SHARED;
                else
                    request.Q = q;

                lstFiles = await RemoveTrashedFiles(request);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            if (!getSharedFiles)
            {
                // When the list has entries, the first file's first parent is the real id of the
                // root folder, and that id is pushed in place of the alias. With an empty root,
                // the literal root is pushed; it is the same alias the query uses.
                StackParents.Push(lstFiles.Count > 0 ? lstFiles[0].Parents[0].Id : "root");
            }
            else
            {
                StackParents.Push(SHARED);
            }
            return lstFiles;
        }

        /// <summary>
        /// Each ExecuteAsync fetches one page. A file is kept only when its Trashed label is false,
        /// and the order in which Drive returns files is kept. The request object is changed by
        /// this method, since its PageToken is left at the last token.
        /// </summary>
        private async Task<List<File>> RemoveTrashedFiles(FilesResource.ListRequest request)
        {
            List<File> list = new List<File>();
            do
            {
                FileList items = await request.ExecuteAsync();
                foreach (File item in items.Items)
                {
                    if (item.Labels.Trashed == false)
                        list.Add(item);
                }
                // The loop ends when Drive returns no further token, so a folder with three pages
                // costs three requests.
                request.PageToken = items.NextPageToken;
            } while (!String.IsNullOrEmpty(request.PageToken));
            return list;
        }         

        public async Task CreateFolder(string folderName)
        {
            DriveService driveService = await Service;
            try
            {
                // The new folder goes inside the folder now shown, which is the top of the stack.
                string idFolderPadre = StackParents.Peek();
                File f = new File
                {
                    Title = folderName,
                    MimeType = FOLDER_MIME_TYPE,
                    Parents = new List<ParentReference>()
                    {
                        new ParentReference { Id = idFolderPadre }
                    }
                };
                FilesResource.InsertRequest createRequest = driveService.Files.Insert(f);
                await createRequest.ExecuteAsync();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // GetItems pushes no id that is already on top, so reloading the current folder keeps
            // the stack depth unchanged.
            await GetItems(StackParents.Peek());
        }

        public async Task UploadFiles(string name, string contentType, Stream stream)
        {
            // The file is placed in the folder on top of the stack; unlike CreateFolder and
            // DeleteFile, no relisting follows the upload.
            string idFolderPadre = StackParents.Peek();
            DriveService driveService = await Service;
            File fichero = new File
            {
                Title = name,
                MimeType = contentType,
                Parents = new List<ParentReference>()
                {
                    new ParentReference { Id = idFolderPadre }
                }
            };

            try
            {
                FilesResource.InsertMediaUpload request = driveService.Files.Insert(fichero, stream, contentType);

                await request.UploadAsync();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public Task<List<File>> Refresh()
        {
            // The current folder stays on top, so the history depth stays the same, also when the
            // reload fails.
            return GetItems(StackParents.Peek());
        }

        public async Task<List<File>> GetItems(string folderId, bool isShared = false)
        {
            // A null id means the top level, where isShared chooses Shared with me.
            if (folderId == null)
                return await GetRootFiles(isShared);

            DriveService driveService = await Service;

            FilesResource.ListRequest request = driveService.Files.List();
            // The shared marker is passed as the query unchanged, while any other id becomes a
            // parents filter, for example abc becomes 'abc' in parents.
            if (folderId == SHARED)
                request.Q = string.Format("{0}", folderId);
            else
                request.Q = string.Format("'{0}' in parents", folderId);            

            List<File> lstFiles = await RemoveTrashedFiles(request);

            // Pushing only when the id differs from the top lets the current folder be relisted
            // without the stack growing, while opening a subfolder adds one level.
            if (StackParents.Count == 0 || StackParents.Peek() != folderId)
                StackParents.Push(folderId);
            return lstFiles;
        }

        public async Task DeleteFile(string fileId)
        {
            try
            {
                DriveService driveService = await Service;
                FilesResource.DeleteRequest deleteRequest = driveService.Files.Delete(fileId);
                await deleteRequest.ExecuteAsync();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // The deleted item's folder is still on top, so this relists it without pushing.
            await GetItems(StackParents.Peek());
        }

        public bool IsRoot()
        {
            // A count of one means only the top-level entry is left, so GoToBack would have no
            // parent to show.
            return StackParents.Count == 1;
        }

        /// <summary>
        /// The top of the stack is the folder now shown, so it is popped first; the parent below
        /// it is listed and stays on top. If that fails the popped folder is pushed back. With only
        /// one entry Peek throws InvalidOperationException, so callers check IsRoot first.
        /// </summary>
        public async Task<List<File>> GoToBack()
        {
            string current = StackParents.Pop();
            try
            {
                return await GetItems(StackParents.Peek());
            }
            catch (Exception)
            {
                StackParents.Push(current);
                throw;
            }
        }

        /// <summary>
        /// Uses the service's own HttpClient, so the download request carries the same OAuth
        /// credential as the API calls; the caller owns the returned stream.
        /// </summary>
        public async Task<Stream> DownloadedItem(string downloadUrl)
        {
            DriveService driveService = await Service;
            return await driveService.HttpClient.GetStreamAsync(downloadUrl);
        }

        #endregion
        #endregion IGDrive
    }
}
