/*
 * Carries display data for one Google Drive item, using the Drive API's parent reference type for
 * its parents list. Most members are plain settable properties, while the size and folder label
 * are computed on read.
 */
using Google.Apis.Drive.v2.Data;
using System.Collections.Generic;

namespace CyneTo.WPApp.View
{
    public class PropertiesItemView
    {
        #region Logic

        long? size;

        #endregion

        #region Properties

        public string Id { get; set; }
        public string Title { get; set; }
        public long? Size 
        {
            // The getter uses integer division by 1024, so a stored 2047 reads back as 1, and null
            // stays null.
            get { return size.HasValue ? size / 1024 : size; }
            set { size = value; }
        }
        public bool IsFolder { get; set; }
        public string Folder 
        { 
            get
            {
                // Folders yield a label with a trailing newline, and everything else yields an
                // empty string.
                if (IsFolder)
                    return "Folder\n";
                else
                    return string.Empty;
            }
        }
        public string DownloadURL { get; set; }
        public string AlternateLink { get; set; }
        public bool? IsShared { get; set; }
        public IList<ParentReference> Parents { get; set; }

        #endregion
    }
}
