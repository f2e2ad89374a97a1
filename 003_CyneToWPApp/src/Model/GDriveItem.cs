/*
 * A display model for one drive file or folder. It holds the API fields the list needs and builds
 * ItemInfo, the short text shown under the title, turning a file's byte size into kB, MB or GB.
 */
using Google.Apis.Drive.v2.Data;
using System;
using System.Collections.Generic;
using CyneTo.WPApp.Resources;


namespace CyneTo.WPApp.Model
{
    public class GDriveItem
    {
        public string Id { get; set; }

        public string Title { get; set; }
       
        private long? size;
        public long? Size 
        {
            get { return size; }
            set { size = value; }               
        }

        private string[] unitArray = { "kB", "MB", "GB" };
        /// <summary>
        /// Unit position shared across the recursive GetSizeInfo calls; it goes back to 0 once the
        /// result is formatted.
        /// </summary>
        private int index = 0;
        
        public bool IsFolder { get; set; }

        public string ItemInfo
        {
            get
            {
                if (this.IsFolder)
                    return string.Format("{0}\n{1}: {2}\n",AppResources.FolderInfo, AppResources.ItemModified, LastModified);                
                else
                {
                    // A file with no size shows the dash text rather than a number, and a null
                    // LastModified formats as empty.
                    var strSize = this.Size.HasValue ? GetSizeInfo(this.Size.Value) : "--- B";
                    return string.Format("{0}: {1}\n{2}: {3}\n", AppResources.SizeInfo, strSize, AppResources.ItemModified, LastModified);
                }
            }
        }        

        private string GetSizeInfo(double fileSize)
        {
            var size = fileSize / 1024;
            string result;

            // The method divides by 1024 and moves up a unit while the value stays above 1024. For
            // 5242880 bytes, 5120 kB is above 1024, so index becomes 1 and the recursion gives 5
            // MB. Exactly 1048576 bytes gives 1024 kB, because the test is strict. GB is the last
            // unit, so larger sizes stay in GB.
            if (size > 1024 && index < unitArray.Length - 1)
            {
                index++;
                result= GetSizeInfo(size);
            }
            else
            {
                result = string.Format("{0} {1}", Math.Round(size, 2), unitArray[index]);
                index = 0;
            }

            return result;
        }

        public string DownloadURL { get; set; }

        public string AlternateLink { get; set; }

        public bool? IsShared { get; set; }

        public IList<ParentReference> Parents { get; set; }

        public DateTime? LastModified { get; set; }
    }
}
