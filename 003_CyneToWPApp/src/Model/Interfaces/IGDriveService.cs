/*
 * Contract for the drive operations the app uses: listing a folder or shared items, going up to
 * the parent, refreshing, uploading a stream, creating folders, deleting by id, downloading and
 * clearing state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using System.IO;

namespace CyneTo.WPApp.Model.Interfaces
{
    public interface IGDriveService
    {
        Task<List<GDriveItem>> GetItems(string folderId, bool isShared);

        Task DownloadToStorage(GDriveItem selectedFile);

        Task<List<GDriveItem>> GetParentItems();

        bool IsRoot();

        Task<List<GDriveItem>> RefreshData();

        Task UploadFiles(string name, string contentType, Stream streamOfFile);

        Task CreateFolder(string folderTitle);

        Task DeleteFile(string id);

        void Clean();

    }
}
