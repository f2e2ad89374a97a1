/*
 * Tests two IGDrive implementations, GDrive.ModulGDrive and ModulGDrive.ModulGDrive, against files
 * seeded through the DriveTest base class, covering listing, navigation, folder creation, upload,
 * download and deletion. Navigation is stateful: GetItems(null) lists the top level, GetItems(id)
 * opens a folder one level deeper, GoToBack returns to and relists the parent, Refresh relists the
 * current level, and IsRoot reports whether the top level is current. Most tests therefore call
 * GetItems(null) before opening a folder, so that there is a level to go back to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CyneTo.ModulGDrive.Interfaces;
using Xunit;
using File = Google.Apis.Drive.v2.Data.File;
using WPConstants = CyneTo.WPApp.Constants.Constants;

namespace CyneTo.Tests
{
    /// <summary>
    /// Seed and FOLDER are used unqualified, so they come from DriveTest.
    /// </summary>
    public class ModulGDriveTests : DriveTest
    {
        /// <summary>
        /// xUnit builds a new instance of this class for every test, so each test starts from a
        /// fresh navigation state.
        /// </summary>
        private readonly IGDrive drive;

        public ModulGDriveTests()
        {
            drive = new ModulGDrive.GDrive.ModulGDrive(WPConstants.CLIENT_ID, WPConstants.CLIENT_SECRET, WPConstants.USER, WPConstants.APP_NAME);
        }

        /// <summary>
        /// Sorting makes the assertions independent of listing order, for example ["b.txt", "A"]
        /// becomes ["A", "b.txt"].
        /// </summary>
        private static string[] Titles(List<File> files)
        {
            return files.Select(f => f.Title).OrderBy(t => t).ToArray();
        }

        [Fact]
        public async Task ListsTopOfMyDriveWithoutTrashed()
        {
            File folder = Seed("A", mimeType: FOLDER);
            Seed("b.txt");
            Seed("old.txt", trashed: true);
            Seed("inner.txt", folder.Id);

            // The trashed old.txt and inner.txt, which sits inside A, must both be left out of the
            // top listing.
            Assert.Equal(new[] { "A", "b.txt" }, Titles(await drive.GetItems(null)));
            Assert.True(drive.IsRoot());
        }

        [Fact]
        public async Task ListsSharedWithMe()
        {
            Seed("mine.txt");
            Seed("theirs.txt", "someone-elses-folder", shared: true);

            // The second argument selects the shared-with-me listing, so mine.txt is excluded.
            Assert.Equal(new[] { "theirs.txt" }, Titles(await drive.GetItems(null, true)));
        }

        [Fact]
        public async Task OpensFolder()
        {
            File folder = Seed("A", mimeType: FOLDER);
            Seed("inner.txt", folder.Id);
            await drive.GetItems(null);

            Assert.Equal(new[] { "inner.txt" }, Titles(await drive.GetItems(folder.Id)));
            Assert.False(drive.IsRoot());
        }

        [Fact]
        public async Task GoesBackOneFolderAtATime()
        {
            File a = Seed("A", mimeType: FOLDER);
            File b = Seed("B", a.Id, FOLDER);
            await drive.GetItems(null);
            await drive.GetItems(a.Id);
            await drive.GetItems(b.Id);

            // GoToBack returns the parent's listing, which is why going back from B yields A's
            // contents ["B"] and then the top listing ["A"].
            Assert.Equal(new[] { "B" }, Titles(await drive.GoToBack()));
            Assert.False(drive.IsRoot());
            Assert.Equal(new[] { "A" }, Titles(await drive.GoToBack()));
            Assert.True(drive.IsRoot());
        }

        [Fact]
        public async Task GoesBackFromSharedFolderToSharedWithMe()
        {
            File shared = Seed("S", "someone-elses-folder", FOLDER, shared: true);
            Seed("inner.txt", shared.Id);
            await drive.GetItems(null, true);
            await drive.GetItems(shared.Id, true);

            // A shared folder's parent here is the shared-with-me listing, which counts as root.
            Assert.Equal(new[] { "S" }, Titles(await drive.GoToBack()));
            Assert.True(drive.IsRoot());
        }

        [Fact]
        public async Task RefreshesCurrentFolderAtSameDepth()
        {
            File folder = Seed("A", mimeType: FOLDER);
            await drive.GetItems(null);
            await drive.GetItems(folder.Id);
            // The file is seeded after the folder is opened, so only a fresh listing from Refresh
            // can contain it; the single GoToBack afterwards proves Refresh did not add a level.
            Seed("new.txt", folder.Id);

            Assert.Equal(new[] { "new.txt" }, Titles(await drive.Refresh()));
            Assert.False(drive.IsRoot());
            await drive.GoToBack();
            Assert.True(drive.IsRoot());
        }

        [Fact]
        public async Task KeepsCurrentFolderWhenListingFails()
        {
            File folder = Seed("A", mimeType: FOLDER);
            string store = Environment.GetEnvironmentVariable("CYNETO_DRIVE_STORE");
            IGDrive other = new ModulGDrive.ModulGDrive(WPConstants.CLIENT_ID, WPConstants.CLIENT_SECRET, WPConstants.USER, WPConstants.APP_NAME);
            // The same failure sequence is run against both implementations.
            foreach (IGDrive each in new[] { drive, other })
            {
                await each.GetItems(null);
                await each.GetItems(folder.Id);
                // Moving the store directory away makes both calls throw; once it is restored, the
                // drive must still be inside A, not at root and not one level further back.
                Directory.Move(store, store + ".off");
                await Assert.ThrowsAnyAsync<Exception>(() => each.Refresh());
                await Assert.ThrowsAnyAsync<Exception>(() => each.GoToBack());
                Directory.Move(store + ".off", store);

                Assert.False(each.IsRoot());
                Assert.Equal(new[] { "A" }, Titles(await each.GoToBack()));
            }
        }

        [Fact]
        public async Task CreatesFolderInCurrentFolder()
        {
            File folder = Seed("A", mimeType: FOLDER);
            await drive.GetItems(null);
            await drive.GetItems(folder.Id);

            await drive.CreateFolder("New");

            // The new folder must land in A, the current folder, so refreshing A yields exactly
            // that one item.
            File created = Assert.Single(await drive.Refresh());
            Assert.Equal(new[] { "New", FOLDER }, new[] { created.Title, created.MimeType });
            Assert.Equal(new[] { "A" }, Titles(await drive.GoToBack()));
            Assert.True(drive.IsRoot());
        }

        [Fact]
        public async Task UploadsIntoCurrentFolder()
        {
            File folder = Seed("A", mimeType: FOLDER);
            await drive.GetItems(null);
            await drive.GetItems(folder.Id);

            await drive.UploadFiles("hello.txt", "text/plain", new MemoryStream(new byte[] { 1, 2, 3 }));

            File uploaded = Assert.Single(await drive.Refresh());
            // FileSize is compared as a long, so the three uploaded bytes must match 3L; the
            // object arrays let a string and a long sit in one assertion.
            Assert.Equal(new object[] { "hello.txt", 3L }, new object[] { uploaded.Title, uploaded.FileSize });
        }

        [Fact]
        public async Task DownloadsSameBytes()
        {
            byte[] content = Encoding.UTF8.GetBytes("hello drive");
            File file = Seed("hello.txt", content: content);
            await drive.GetItems(null);

            var copy = new MemoryStream();
            // The DownloadUrl comes from the seeded record, and the returned stream is copied out
            // to compare its bytes.
            await (await drive.DownloadedItem(file.DownloadUrl)).CopyToAsync(copy);

            Assert.Equal(content, copy.ToArray());
        }

        [Fact]
        public async Task DeletesFile()
        {
            File folder = Seed("A", mimeType: FOLDER);
            Seed("b.txt");
            await drive.GetItems(null);

            // Deleting folder A leaves only b.txt at the top level.
            await drive.DeleteFile(folder.Id);

            Assert.Equal(new[] { "b.txt" }, Titles(await drive.GetItems(null)));
        }

        [Fact]
        public async Task GathersEveryPageOfLongListing()
        {
            File folder = Seed("A", mimeType: FOLDER);
            // The 250 children are checked by distinct ids, so a dropped or repeated page of
            // results would change the count.
            for (int i = 0; i < 250; i++)
                Seed("f" + i, folder.Id);

            List<File> files = await drive.GetItems(folder.Id);

            Assert.Equal(250, files.Select(f => f.Id).Distinct().Count());
        }

        [Fact]
        public async Task OtherVersionListsTopWithNullAndDownloads()
        {
            IGDrive other = new ModulGDrive.ModulGDrive(WPConstants.CLIENT_ID, WPConstants.CLIENT_SECRET, WPConstants.USER, WPConstants.APP_NAME);
            Seed("A", mimeType: FOLDER);
            // The upload goes into the top level, so the following Refresh must list it beside A.
            await other.GetItems(null);
            await other.UploadFiles("hello.txt", "text/plain", new MemoryStream(new byte[] { 1, 2, 3 }));

            List<File> files = await other.Refresh();

            Assert.Equal(new[] { "A", "hello.txt" }, Titles(files));
            var copy = new MemoryStream();
            await (await other.DownloadedItem(files.Single(f => f.Title == "hello.txt").DownloadUrl)).CopyToAsync(copy);
            Assert.Equal(new byte[] { 1, 2, 3 }, copy.ToArray());
        }
    }
}
