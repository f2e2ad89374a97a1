/*
 * Tests GDriveService against the file-backed drive, each test starting from DriveTest's empty
 * store and signed-in user. Items are seeded straight into the store and the service's listings
 * are checked by title and order. A new service is made for every step, so the navigation tests
 * show that the folder stack outlives any one instance. The other tests cover refresh, folder
 * creation, upload, download to isolated storage, deletion, and sign-out by deleting token files.
 * A theory checks the size or folder text that GDriveItem.ItemInfo starts with.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading.Tasks;
using CyneTo.ModulGDrive.Helper;
using CyneTo.WPApp.Model;
using CyneTo.WPApp.Model.Interfaces;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using Xunit;
using File = Google.Apis.Drive.v2.Data.File;
using WPConstants = CyneTo.WPApp.Constants.Constants;

namespace CyneTo.Tests
{
    /// <summary>
    /// Each step makes its own GDriveService, as the app's commands do.
    /// </summary>
    public class GDriveServiceTests : DriveTest
    {
        private static IGDriveService Service()
        {
            return new GDriveService();
        }

        private static string[] Titles(List<GDriveItem> items)
        {
            return items.Select(i => i.Title).ToArray();
        }

        [Fact]
        public async Task BrowsesMyDriveFoldersFirst()
        {
            Seed("a.txt");
            Seed("zeta", mimeType: FOLDER);
            Seed("shared.txt", "someone-elses-folder", shared: true);

            List<GDriveItem> items = await Service().GetItems(WPConstants.ROOT, false);

            // The store lists by title, a.txt before zeta, so zeta coming first shows that the
            // service puts folders ahead of files. The shared item is left out because its parent
            // is not root.
            Assert.Equal(new[] { "zeta", "a.txt" }, Titles(items));
            Assert.True(items[0].IsFolder);
        }

        [Fact]
        public async Task BrowsesSharedWithMe()
        {
            Seed("a.txt");
            Seed("shared.txt", "someone-elses-folder", shared: true);

            // Shared with me ignores the parent, so shared.txt is found in another folder, and
            // a.txt, which is not shared, is left out.
            Assert.Equal(new[] { "shared.txt" }, Titles(await Service().GetItems(WPConstants.ROOT, true)));
        }

        [Fact]
        public async Task OpensFolderAndGoesBack()
        {
            File folder = Seed("A", mimeType: FOLDER);
            Seed("inner.txt", folder.Id);
            // Listing the top first puts My Drive at the bottom of the folder stack, which is
            // where GetParentItems returns to.
            await Service().GetItems(WPConstants.ROOT, false);

            Assert.Equal(new[] { "inner.txt" }, Titles(await Service().GetItems(folder.Id, false)));
            Assert.False(Service().IsRoot());
            // Going back from A relists My Drive and leaves the stack at its top, so a later
            // IsRoot on a new instance is true.
            Assert.Equal(new[] { "A" }, Titles(await Service().GetParentItems()));
            Assert.True(Service().IsRoot());
        }

        [Fact]
        public async Task Refreshes()
        {
            await Service().GetItems(WPConstants.ROOT, false);
            // The item is seeded after the listing, so finding it shows that RefreshData re-reads
            // the store for the current folder.
            Seed("a.txt");

            Assert.Equal(new[] { "a.txt" }, Titles(await Service().RefreshData()));
        }

        [Fact]
        public async Task CreatesFolder()
        {
            await Service().GetItems(WPConstants.ROOT, false);

            await Service().CreateFolder("New");

            Assert.True(Assert.Single(await Service().RefreshData()).IsFolder);
        }

        [Fact]
        public async Task Uploads()
        {
            await Service().GetItems(WPConstants.ROOT, false);

            await Service().UploadFiles("up.bin", "application/octet-stream", new MemoryStream(new byte[] { 7, 8, 9 }));

            GDriveItem uploaded = Assert.Single(await Service().RefreshData());
            // The Size of 3 is the length of the three bytes uploaded.
            Assert.Equal(new object[] { "up.bin", 3L }, new object[] { uploaded.Title, uploaded.Size });
        }

        [Fact]
        public async Task DownloadsToStorage()
        {
            byte[] content = { 7, 8, 9 };
            // With content, the stored item gets a download URL that the drive answers from the
            // store.
            Seed("down.bin", content: content);
            GDriveItem item = Assert.Single(await Service().GetItems(WPConstants.ROOT, false));

            // The file is saved under the item's Title in isolated storage, which lives under the
            // run's data folder.
            await Service().DownloadToStorage(item);

            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stored = storage.OpenFile("down.bin", FileMode.Open))
            {
                var copy = new MemoryStream();
                stored.CopyTo(copy);
                Assert.Equal(content, copy.ToArray());
            }
        }

        [Fact]
        public async Task DeletesItem()
        {
            File folder = Seed("A", mimeType: FOLDER);
            Seed("a.txt");
            await Service().GetItems(WPConstants.ROOT, false);

            await Service().DeleteFile(folder.Id);

            // The deleted folder is gone from the top, and the other item stays.
            Assert.Equal(new[] { "a.txt" }, Titles(await Service().RefreshData()));
        }

        [Fact]
        public async Task SignsOutByDeletingTheToken()
        {
            await Service().GetItems(WPConstants.ROOT, false);
            string tokenStore = new FileDataStore(GoogleWebAuthorizationBroker.Folder).FolderPath;
            // The token saved by DriveTest's constructor is present before the sign-out.
            Assert.NotEmpty(Directory.GetFiles(tokenStore, LogoutParametersHelper.GooglePath + "*"));

            Service().Clean();

            Assert.Empty(Directory.GetFiles(tokenStore, LogoutParametersHelper.GooglePath + "*"));
        }

        /// <summary>
        /// Sizes are in powers of 1024, for example 5242880 = 5 × 1024 × 1024 gives "5 MB". A null
        /// size shows "---", and a folder shows "Folder" whatever its size. The modified date
        /// follows, so only the start is compared.
        /// </summary>
        [Theory]
        [InlineData(2048L, false, "Size: 2 kB")]
        [InlineData(5242880L, false, "Size: 5 MB")]
        [InlineData(3221225472L, false, "Size: 3 GB")]
        [InlineData(null, false, "Size: --- B")]
        [InlineData(null, true, "Folder\nModified: ")]
        public void ItemInfoShowsSizeOrFolder(long? size, bool isFolder, string expected)
        {
            var item = new GDriveItem { Size = size, IsFolder = isFolder };

            Assert.StartsWith(expected, item.ItemInfo);
        }
    }
}
