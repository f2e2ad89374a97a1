using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using File = Google.Apis.Drive.v2.Data.File;

namespace CyneTo.ModulGDrive.Interfaces
{
    /// <summary>
    /// The drive operations that the apps call. The implementation keeps the stack of visited
    /// folders, so GetItems, Refresh and GoToBack move through it and IsRoot reads it.
    /// </summary>
    public interface IGDrive
    {
        /// <summary>
        /// A null folder id lists the top level: My Drive, or Shared with me when isShared is set.
        /// </summary>
        Task<List<File>> GetItems(String folderId, Boolean isShared = false);

        Task CreateFolder(String folderName);

        Task UploadFiles(String name, String contentType, Stream stream);

        Task<List<File>> Refresh();

        Task DeleteFile(String fileId);

        Boolean IsRoot();

        Task<List<File>> GoToBack();

        Task<Stream> DownloadedItem(String downloadUrl);
    }
}
