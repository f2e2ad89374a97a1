/*
 * Runs live tests of the drive module through the IGDrive interface, sharing one testGDrive field
 * that Initialize fills before each test body runs. Every test starts from GetItems, which takes a
 * parent id (null for the top level) and an optional flag for shared items. TestCreateFolder and
 * TestDeleteItem depend on the same folder title: the first creates it and the second removes it.
 * Where a test finds nothing to work on, it shows a MessageBox and passes without asserting.
 */
namespace CyneTo.ModulGDriveTest
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using TagAttribute = Microsoft.Phone.Testing.TagAttribute;

    using Google.Apis.Drive.v2.Data;
    using File = Google.Apis.Drive.v2.Data.File;

    using CyneTo.ModulGDrive.Interfaces;
    using CyneTo.ModulGDrive.GDrive;

    /// <summary>
    /// Class for test Module Google Drive.
    /// </summary>
    [TestClass]
    public class ModulGDriveTest
    {
        #region GDrive Test configuration
        /// <summary>
        /// TestCreateFolder creates a folder with this title and TestDeleteItem removes it, so
        /// changing it affects both tests.
        /// </summary>
        private string testFolderName = "TestUnit";
        /// <summary>
        /// TestDeleteItem looks up this second title among top-level items and asserts that it is
        /// gone afterwards.
        /// </summary>
        private string testUploadFolder = "TestUploadFolder";
        /// <summary>
        /// These four values go unchanged into the ModulGDrive constructor in Initialize.
        /// </summary>
        private const string CLIENT_ID = "YOUR_CLIENT_ID.apps.googleusercontent.com";
        private const string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
        private const string USER = "testuser";
        private const string APP_NAME = "DP Drive - cloud storage";
        private const string ROOT = null;
        #endregion

        /// <summary>
        /// Object GDrive for test
        /// </summary>
        private IGDrive testGDrive;

        /// <summary>
        /// Iniatilize test directive
        /// </summary>
        /// <returns>Initialize Task.</returns>
        [TestInitialize]
        public async Task Initialize()
        {
            // Builds the module only while the field is still null, so an instance that already
            // exists is reused.
            if (testGDrive == null)
            {
                testGDrive = new ModulGDrive(CLIENT_ID, CLIENT_SECRET, USER, APP_NAME);
            }
        }

        /// <summary>
        /// Test init connection.
        /// </summary>
        [TestMethod]
        [Description(@"Test initialize connection to Google Disk")]
        public void InitializeConnection()
        {
            // Initialize assigns the field before any test body runs, so this assertion checks
            // only that construction returned an object.
            Assert.IsNotNull(testGDrive);
        }

        /// <summary>
        /// Test gets root files.
        /// </summary>
        /// <returns> TestGetRootFiles Task. </returns>
        [TestMethod]
        [Tag("Root")]
        [Description(@"Test gets root files.")]
        public async Task TestGetRootFiles()
        {
            try
            {
                // A null parent id asks for the top-level listing, and the test checks only that a
                // list came back, not what it contains.
                List<File> files = await testGDrive.GetItems(null);
                Assert.IsNotNull(files);
            }
            catch (AssertFailedException e)
            {
                throw new AssertFailedException(e.Message);
            }
        }

        /// <summary>
        /// Test gets root shared files.
        /// </summary>
        /// <returns> TestGetRootSharedFiles Task. </returns>
        [TestMethod]
        [Description(@"Test gets root shared files.")]
        public async Task TestGetRootSharedFiles()
        {
            try
            {
                // Passing true as the second argument requests shared items, while
                // TestCreateFolder passes false for the account's own items.
                List<File> files = await testGDrive.GetItems(null, true);
                Assert.IsNotNull(files);
            }
            catch (FaultException fe)
            {
                // Turns a service fault into an assertion failure, so the test is reported as
                // failed with the service's message.
                throw new AssertFailedException(fe.Message);
            }
        }

        /// <summary>
        /// Test create folder.
        /// </summary>
        /// <returns> TestCreateFolder Task. </returns>
        [TestMethod]
        [Tag("CreateFolder")]
        [Description(@"Test create folder.")]
        public async Task TestCreateFolder()
        {
            try
            {
                // If creation raises a FaultException, its message is shown and the test
                // continues, so the listing below alone decides the result.
                await testGDrive.CreateFolder(this.testFolderName);
            }
            catch (FaultException fe)
            {
                MessageBox.Show(fe.Message);
            }
            // With ConfigureAwait(false) the rest of the method may run off the UI thread, so no
            // later line here may touch UI.
            List<File> files = await testGDrive.GetItems(null, false).ConfigureAwait(false);
            // Any top-level item whose Title matches passes, so a folder left over from an earlier
            // run satisfies this too.
            Assert.IsTrue(files.Exists((f) => f.Title == testFolderName));
        }

        /// <summary>
        /// Test gets items in the folder.
        /// </summary>
        /// <returns> TestGetItems Task. </returns>
        [TestMethod]
        [Tag("GetItems")]
        [Description(@"Test gets items in the folder.")]
        public async Task TestGetItems()
        {
            // A folder with this title must already exist at the top level and contain at least
            // one item.
            string realTestFolderName = "INOS1";
            try
            {
                List<File> files = await testGDrive.GetItems(null);
                File parent = null;
                if (files != null)
                {
                    // Matches by exact title and takes the first hit, so if several items share
                    // the title, only the first is searched.
                    parent = files.FirstOrDefault((f) => f.Title == realTestFolderName);
                }
                
                if (parent != null)
                {
                    List<File> filesInTestFolder = await testGDrive.GetItems(parent.Id);
                    Assert.IsNotNull(filesInTestFolder);
                    // An empty folder fails here even though the listing call succeeded.
                    Assert.IsTrue(filesInTestFolder.Count > 0);
                }
                else
                {
                    // When the folder is missing, the test shows a message and passes with no
                    // assertion.
                    MessageBox.Show("Tests folder not exist.");
                }
            }
            catch (AssertFailedException e)
            {
                throw new AssertFailedException(e.Message);
            }
        }

        /// <summary>
        /// Test upload file.
        /// </summary>
        /// <returns> TestUpload Task.</returns>
        [TestMethod]
        [Tag("Upload")]
        [Description(@"Test upload file.")]
        public async Task TestUpload()
        {
            List<File> files = await testGDrive.GetItems(null);
        }

        /// <summary>
        /// Test download file from cloud.
        /// </summary>
        /// <returns> TestDownload Task. </returns>
        [TestMethod]
        [Tag("Download")]
        [Description(@"Test download file from cloud.")]
        public async Task TestDownload()
        {            
            List<File> files = await testGDrive.GetItems(null);
            // Items without a download URL are skipped, so the first top-level item that has one
            // is tested.
            File file = files.FirstOrDefault((i) => !string.IsNullOrEmpty(i.DownloadUrl));
            if (file != null)
            {
                // Only checks that a stream came back; its content is never read.
                using (Stream stream = await testGDrive.DownloadedItem(file.DownloadUrl))
                {
                    Assert.IsNotNull(stream);
                }
            }
            else
            {
                // When no item has a download URL, the test shows a message and passes.
                MessageBox.Show("Download test file not exist.");
            }
        }

        /// <summary>
        /// Test delete item.
        /// </summary>
        /// <returns> TestDeleteItem Task. </returns>
        [TestMethod]
        [Tag("Delete")]
        [Description(@"Test delete item.")]
        public async Task TestDeleteItem()
        {
            List<File> files = await testGDrive.GetItems(null);
            try
            {
                // Both predicates compare the full Title exactly, matching the check in
                // TestCreateFolder.
                Predicate<File> folderPredicated = (f) => f.Title == testFolderName;
                Predicate<File> filePredicated = (f) => f.Title == testUploadFolder;
                // A title that no earlier test left behind has nothing to delete.
                File file = files.Find(folderPredicated);
                if (file != null)
                    await testGDrive.DeleteFile(file.Id);
                File upFile = files.Find(filePredicated);
                if (upFile != null)
                    await testGDrive.DeleteFile(upFile.Id);
            }
            catch (AssertFailedException e)
            {
                MessageBox.Show(e.Message);
            }

            // A fresh listing taken after the deletes; both titles must now be absent for the test
            // to pass.
            List<File> newFiles = await testGDrive.GetItems(null, false);
            Assert.IsTrue(!newFiles.Exists((f) => f.Title == testFolderName));
            Assert.IsTrue(!newFiles.Exists((f) => f.Title == testUploadFolder));
        }

        /// <summary>
        /// Test cleanup
        /// </summary>
        [TestCleanup]
        public void CleanUp()
        {
        }
    }
}
