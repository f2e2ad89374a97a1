/*
 * Converts Drive API File objects into the app's GDriveItem model, copying the same fields in both
 * the single and the list form. An item counts as a folder only when its MIME type equals the
 * Drive folder type.
 */
using Google.Apis.Drive.v2.Data;
using CyneTo.WPApp.Model;
using System.Collections.Generic;
using System.Linq;

namespace CyneTo.WPApp.Helper
{
    public static class Mapper
    {
        public const string FOLDER = "application/vnd.google-apps.folder";

        public static GDriveItem Convert(File file)
        {
            return new GDriveItem()
            {
                Size = file.FileSize,
                Title = file.Title,
                Id = file.Id,
                IsFolder = file.MimeType == FOLDER,
                Parents = file.Parents,
                DownloadURL = file.DownloadUrl,
                AlternateLink = file.AlternateLink,
                IsShared = file.Shared,
                LastModified = file.ModifiedDate
            };
        }


        public static List<GDriveItem> ConvertList(List<File> fileList)
        {
            // A null list makes Select throw ArgumentNullException. Folders sort first because
            // true orders after false and the order is descending. The sort is stable, so [file A,
            // folder B, file C] becomes [B, A, C].
            return fileList
                     .Select((s) => new GDriveItem()
                     {
                         AlternateLink = s.AlternateLink,
                         DownloadURL = s.DownloadUrl,
                         Id = s.Id,
                         Title = s.Title,
                         Size = s.FileSize,
                         IsFolder = s.MimeType == FOLDER,
                         IsShared = s.Shared,
                         Parents = s.Parents,
                         LastModified = s.ModifiedDate
                     })
                     .OrderByDescending(s => s.IsFolder)
                     .ToList();
        }
    }
}
