/*
 * Wraps the Google Drive v2 API as a folder browser that remembers the navigation path as a stack
 * of folder ids. The constructor starts OAuth2 sign-in and keeps the pending task, and each Drive
 * call awaits it first. GetItems lists the non-trashed children of a folder page by page and
 * pushes that folder's id when it is not already on top; a null id clears the path and starts
 * again at the root or the shared view. CreateFolder and UploadFiles put new items under the id on
 * top of the stack, so a listing has to come first. GoToBack pops one level and reloads the
 * parent, and IsRoot reports whether only the starting entry is left.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using CyneTo.ModulGDrive.Interfaces;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Services;
using File = Google.Apis.Drive.v2.Data.File;

#endregion

namespace CyneTo.ModulGDrive.GDrive
{
    public class ModulGDrive : IGDrive
    {
 #region const variables
        private const string FOLDER_MIME_TYPE = "application/vnd.google-apps.folder";
        /// <summary>
        /// Serves both as the query text sent to Files.List for shared items and as a marker id
        /// kept on the stack in place of a real folder id.
        /// </summary>
        private const string SHARED = "sharedWithMe";
 #endregion

 #region stack variables
        /// <summary>
        /// The top is the folder being shown and the bottom is the root id or the shared marker;
        /// the StackParents property creates it on first use.
        /// </summary>
        private Stack<string> stackParents;
 #endregion


        public ModulGDrive(String clientId, String clientSecret, String user, String applicationName)
        {
            // Sign is not awaited here, so sign-in runs in the background and any failure only
            // shows when an operation awaits Service.
            Service = Sign(clientId, clientSecret, user, applicationName);
        }

 #region private Properties
        private Stack<String> StackParents { get { return stackParents ?? (stackParents = new Stack<String>()); } }

        private Task<DriveService> driveService = null;
        private Task<DriveService> Service
        {
            get
            {
                if (driveService == null)
                    throw new NullReferenceException("driveService");

                return driveService;
            }
            set { driveService = value; }
        }
 #endregion

 #region oauth2 using google
        private async Task<DriveService> Sign(String clientId, String clientSecret, String user, String applicationName)
        {
            UserCredential credential;

            try
            {
                var secrets = new ClientSecrets { ClientId = clientId, ClientSecret = clientSecret };
                string[] scopes = { DriveService.Scope.Drive };
                // The user string is the key the broker uses to store and find the credential it
                // gets back.
                credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(secrets, scopes,user, System.Threading.CancellationToken.None);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            var initializer = new BaseClientService.Initializer()
            {
                HttpClientInitializer = credential,
                ApplicationName = applicationName
            };

            return new DriveService(initializer);
        }

        private async Task<List<File>> GetRootFiles(Boolean getSharedFiles)
        {
            // Clearing first makes every root listing start a new path of depth one, which is what
            // IsRoot checks.
            StackParents.Clear();
            
            var driveService = await Service;
            List<File> files;

            // retrieving items.
            try
            {
                var request = driveService.Files.List();
                if (getSharedFiles)
                    request.Q = SHARED;
                else
                    request.Q = "'root' in parents";

                files = await RemoveTrashedFiles(request);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            if (getSharedFiles)
                StackParents.Push(SHARED);
            else
                StackParents.Push(files.Count > 0 ? files[0].Parents[0].Id : "root");

            return files;
        }

        private async Task<List<File>> RemoveTrashedFiles(FilesResource.ListRequest request)
        {
            var files = new List<File>();

            try
            {
                do
                {
                    var result = await request.ExecuteAsync();
                    foreach (var file in result.Items)
                    {
                        // Trashed is nullable, so this also skips items whose trashed flag is
                        // null, not only those that are true.
                        if (file.Labels.Trashed != false) continue;
                        files.Add(file);
                    }
                    // The same request is reused with the next page token; the loop ends when
                    // Drive returns no token. For example, three pages give three calls, and the
                    // results are joined in order.
                    request.PageToken = result.NextPageToken;
                } while (!string.IsNullOrEmpty(request.PageToken));
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return files;
        }


        public async Task CreateFolder(String folderName)
        {
            var driveService = await Service;

            try
            {
                var folder = new File { Title = folderName, MimeType = FOLDER_MIME_TYPE };

                // Peek throws on an empty stack, so GetItems or Refresh must have run before a
                // folder can be created.
                var parents = new List<ParentReference> { new ParentReference { Id = StackParents.Peek() } };
                folder.Parents = parents;

                var request = driveService.Files.Insert(folder);

                await request.ExecuteAsync();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            // The current folder is reloaded in place: GetItems pushes no id that is already on
            // top, so the stack depth stays unchanged and the new folder shows up.
            await GetItems(StackParents.Peek()); // To mantain the state.
        }

        public async Task UploadFiles(String name, String contentType, Stream stream)
        {
            // Read before awaiting the service, so the upload targets the folder on top when the
            // call starts; unlike CreateFolder, no reload follows.
            string idParent = StackParents.Peek();
            var driveService = await Service;

            File file = new File();
            file.Title = name;
            file.MimeType = contentType;
            List<ParentReference> parents = new List<ParentReference>();
            parents.Add(new ParentReference() { Id = idParent });
            file.Parents = parents;

            try
            {
                var request = driveService.Files.Insert(
                    file,
                    stream,
                    contentType);

                await request.UploadAsync();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        public Task<List<File>> Refresh()
        {
            // Reloads the current id, which stays on top, also when the reload fails. On an empty
            // stack, Peek throws.
            return GetItems(StackParents.Peek(), false);
        }

        public async Task<List<File>> GetItems(String folderId, Boolean isShared = false)
        {
            // isShared only matters on this path; later calls tell the shared view apart by the
            // SHARED id itself.
            if (folderId == null)
                return await GetRootFiles(isShared);

            var driveService = await Service;

            var request = driveService.Files.List();
            // The shared marker is sent as a bare query term, while real ids are quoted, for
            // example "abc" becomes "'abc' in parents".
            if (folderId == SHARED)
                request.Q = String.Format("{0}", folderId);
            else
                request.Q = String.Format("'{0}' in parents", folderId);

            var files = await RemoveTrashedFiles(request);

            // Listing is done before the push, so a failed request leaves the stack as it was.
            // With [root, A], GetItems("B") gives [root, A, B], and calling it again for B leaves
            // the stack unchanged.
            if (StackParents.Count == 0 || StackParents.Peek() != folderId)
                StackParents.Push(folderId);

            return files;
        }


        public async Task DeleteFile(String fileId)
        {
            // FILE TO BE DELETED (Permanently)
            try
            {
                var driveService = await Service;
                var request = driveService.Files.Delete(fileId);
                // FIX (SEE BELOW)
                await request.ExecuteAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Las llamadas asincronas te devuelven el control despues de retornar el resultado
            // este tiene que ser accedido en el thread principal. SOLO POR ESO... EL RESTO DE 
            // LLAMADAS NO HACE FALTA PONER ConfigureAwait(continueOnCapturedContext: false)
        }

        public Boolean IsRoot()
        {
            // A depth of one means only the root id or the shared marker is left, so GoToBack
            // would have no parent to show.
            return StackParents.Count == 1;
        }
        public async Task<List<File>> GoToBack()
        {
            string current = StackParents.Pop();  // Me desentiendo del actual
            // Popping once leaves the parent on top, and the reload keeps it there. With a stack
            // of [root, A, B] this reloads A and leaves [root, A]. At the root there is nothing
            // below to peek at. If the reload fails, the current folder goes back on top.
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


        public async Task<Stream> DownloadedItem(String downloadUrl)
        {
            var driveService = await Service;
            // The service's HttpClient is the one set up with the OAuth credential, so the request
            // is authorized; the caller owns the returned stream and must dispose it.
            return await driveService.HttpClient.GetStreamAsync(downloadUrl);
        }
 #endregion
    }
}
