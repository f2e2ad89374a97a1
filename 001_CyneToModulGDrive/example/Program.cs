/*
 * Uses the drive module as a caller would: signs in as the user named on the command line, lists
 * Shared with me and My Drive, creates a folder, opens it, uploads the files named on the command
 * line, lists them, downloads one, goes back and deletes the folder, printing what each step returns.
 * Run stubs/sign-in.sh USER first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CyneTo.ModulGDrive.Interfaces;
using File = Google.Apis.Drive.v2.Data.File;

namespace CyneTo.ModulGDrive.Example
{
    public static class Program
    {
        private const string CLIENT_ID = "YOUR_CLIENT_ID.apps.googleusercontent.com";
        private const string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
        private const string APP_NAME = "DP Drive - cloud storage";
        private const string FOLDER_NAME = "CyneTo example";

        public static async Task<int> Main(string[] args)
        {
            // Without a user name nothing is called on the drive, and the run exits with code 2.
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: USER [FILE...]");
                return 2;
            }

            IGDrive drive = new GDrive.ModulGDrive(CLIENT_ID, CLIENT_SECRET, args[0], APP_NAME);
            Print("Shared with me", await drive.GetItems(null, true));
            // A null id lists My Drive, so My Drive is the current top before the folder is
            // created.
            Print("My Drive", await drive.GetItems(null));

            await drive.CreateFolder(FOLDER_NAME);
            // Refresh re-reads the current listing, which is how the new folder shows up here.
            List<File> root = await drive.Refresh();
            Print("My Drive after CreateFolder", root);
            // First throws InvalidOperationException and ends the run if no listed item has that
            // title.
            File folder = root.First(f => f.Title == FOLDER_NAME);

            Print("Opened " + folder.Title, await drive.GetItems(folder.Id));
            // Every argument after the user name is a local path to upload; with none, the loop
            // does nothing.
            foreach (string path in args.Skip(1))
            {
                using (Stream stream = System.IO.File.OpenRead(path))
                    await drive.UploadFiles(Path.GetFileName(path), "application/octet-stream", stream);
                Console.WriteLine("Uploaded " + path);
            }
            List<File> uploaded = await drive.Refresh();
            Print(folder.Title + " after upload", uploaded);

            // Items without content, such as folders, have no DownloadUrl and are passed over;
            // with nothing uploaded, first is null and the download is skipped.
            File first = uploaded.FirstOrDefault(f => !string.IsNullOrEmpty(f.DownloadUrl));
            if (first != null)
            {
                var copy = new MemoryStream();
                using (Stream stream = await drive.DownloadedItem(first.DownloadUrl))
                    await stream.CopyToAsync(copy);
                // The download is checked byte for byte against the first argument whose file name
                // equals the item's Title.
                Console.WriteLine("Downloaded {0}: {1} bytes, {2}", first.Title, copy.Length,
                    copy.ToArray().SequenceEqual(System.IO.File.ReadAllBytes(args.Skip(1).First(p => Path.GetFileName(p) == first.Title))) ? "same as uploaded" : "DIFFERENT from uploaded");
            }

            // Going back before the delete leaves My Drive current, so the last listing shows the
            // top level without the folder.
            Print("Back", await drive.GoToBack());
            Console.WriteLine("IsRoot: " + drive.IsRoot());
            await drive.DeleteFile(folder.Id);
            Print("My Drive after DeleteFile", await drive.Refresh());
            return 0;
        }

        /// <summary>
        /// Prints a heading with the count, then one row per item: title padded to 40, size
        /// right-aligned to 10, and MIME type.
        /// </summary>
        private static void Print(string heading, List<File> files)
        {
            Console.WriteLine("{0} ({1}):", heading, files.Count);
            foreach (File file in files)
                Console.WriteLine("  {0,-40} {1,10} {2}", file.Title, file.FileSize, file.MimeType);
        }
    }
}
