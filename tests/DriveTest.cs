/*
 * Base of the test classes, giving each test its own empty drive store and a signed-in
 * Constants.USER. The static constructor points XDG_DATA_HOME, once per run, at a new temp folder;
 * on Unix .NET takes LocalApplicationData from it, so the token store and isolated storage land
 * there. Each test's constructor points CYNETO_DRIVE_STORE at a new folder that Dispose deletes.
 * It then signs out and stores a token, so no browser sign-in is needed. Tests run one at a time
 * because they share these environment variables and the static drive module.
 */
using System;
using System.IO;
using CyneTo.WPApp.Model;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Xunit;
using File = Google.Apis.Drive.v2.Data.File;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyneTo.Tests
{
    /// <summary>
    /// Gives each test an empty drive store and a signed-in Constants.USER, with tokens and isolated
    /// storage kept under a data folder of the test run.
    /// </summary>
    public abstract class DriveTest : IDisposable
    {
        protected const string FOLDER = "application/vnd.google-apps.folder";

        static DriveTest()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
        }

        private readonly string store = NewFolder();

        protected DriveTest()
        {
            Environment.SetEnvironmentVariable("CYNETO_DRIVE_STORE", store);
            // Clean drops the previous test's module, so the next call builds one on the new
            // store, and deletes earlier tokens; the token is stored only after that, or Clean
            // would remove it.
            new GDriveService().Clean();
            new FileDataStore(GoogleWebAuthorizationBroker.Folder).StoreAsync(WPApp.Constants.Constants.USER,
                new TokenResponse { AccessToken = "a", RefreshToken = "r", ExpiresInSeconds = 3600, IssuedUtc = DateTime.UtcNow }).Wait();
        }

        public void Dispose()
        {
            Directory.Delete(store, true);
        }

        private static string NewFolder()
        {
            // A GUID in the name gives each call a folder of its own under the temp path.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cyneto-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Puts an item straight into the store, as the user's other devices or sharers would.
        /// </summary>
        protected static File Seed(string title, string parent = "root", string mimeType = "text/plain", bool trashed = false, bool shared = false, byte[] content = null)
        {
            // Seed makes its own DriveService, which reads CYNETO_DRIVE_STORE, so the item goes
            // into the current test's store. Without content, Insert returns the saved item. With
            // content, UploadAsync returns nothing, so the body itself is returned, carrying the
            // Id that the stub wrote into it.
            var file = new File { Title = title, MimeType = mimeType, Shared = shared, Labels = new File.LabelsData { Trashed = trashed },
                Parents = new[] { new ParentReference { Id = parent } } };
            FilesResource files = new DriveService(new BaseClientService.Initializer()).Files;
            if (content == null)
                return files.Insert(file).ExecuteAsync().Result;
            files.Insert(file, new MemoryStream(content), mimeType).UploadAsync().Wait();
            return file;
        }
    }
}
