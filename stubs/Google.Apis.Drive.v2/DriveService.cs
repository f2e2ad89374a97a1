/*
 * STAND-IN for Google's Drive v2 client library (Google.Apis.Drive.v2), which no registry here
 * serves, and for the Drive service behind it, which can't be reached from here. It holds only the
 * members that CyneTo.ModulGDrive calls and keeps the drive in a folder of this machine: the
 * environment variable CYNETO_DRIVE_STORE names it, by default <local application data>/CyneTo.Drive.
 * Each item is <id>.json (its metadata, in Drive's camelCase names) and, for uploaded content,
 * <id>.data. Items at the top of My Drive have the parent "root".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Services;
using File = Google.Apis.Drive.v2.Data.File;

namespace Google.Apis.Drive.v2
{
    public class DriveService
    {
        public static class Scope
        {
            public const string Drive = "https://www.googleapis.com/auth/drive";
        }

        /// <summary>
        /// The initializer is ignored here, and every request is answered from a local folder; the
        /// real DriveService uses the initializer's credential and sends each request to the Drive
        /// service over HTTPS.
        /// </summary>
        public DriveService(BaseClientService.Initializer initializer)
        {
            string store = Environment.GetEnvironmentVariable("CYNETO_DRIVE_STORE") ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyneTo.Drive");
            Directory.CreateDirectory(store);
            Files = new FilesResource(store);
            // Download URLs are answered from the folder by the handler, never over the network.
            HttpClient = new HttpClient(new StoreHandler(store));
        }

        public FilesResource Files { get; private set; }

        public HttpClient HttpClient { get; private set; }

        private class StoreHandler : HttpMessageHandler
        {
            private readonly string store;

            public StoreHandler(string store)
            {
                this.store = store;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                string path = Path.Combine(store, Path.GetFileName(request.RequestUri.AbsolutePath) + ".data");
                var response = new HttpResponseMessage(System.IO.File.Exists(path) ? HttpStatusCode.OK : HttpStatusCode.NotFound) { RequestMessage = request };
                if (response.IsSuccessStatusCode)
                    response.Content = new StreamContent(System.IO.File.OpenRead(path));
                return Task.FromResult(response);
            }
        }
    }

    public class FilesResource
    {
        private const string DownloadRoot = "https://drive.local/download/";
        private const int PageSize = 100;
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { WriteIndented = true };
        private readonly string store;

        internal FilesResource(string store)
        {
            this.store = store;
        }

        public ListRequest List()
        {
            return new ListRequest(this);
        }

        public InsertRequest Insert(File body)
        {
            return new InsertRequest(this, body);
        }

        public InsertMediaUpload Insert(File body, Stream stream, string contentType)
        {
            return new InsertMediaUpload(this, body, stream, contentType);
        }

        public DeleteRequest Delete(string fileId)
        {
            return new DeleteRequest(this, fileId);
        }

        private string PathOf(string id, string extension)
        {
            return Path.Combine(store, id + extension);
        }

        private List<File> All()
        {
            return Directory.GetFiles(store, "*.json")
                .Select(path => JsonSerializer.Deserialize<File>(System.IO.File.ReadAllText(path), Json))
                .OrderBy(file => file.Title, StringComparer.Ordinal).ThenBy(file => file.Id, StringComparer.Ordinal)
                .ToList();
        }

        private File Save(File body, Stream content, string contentType)
        {
            body.Id = Guid.NewGuid().ToString("N");
            body.ModifiedDate = DateTime.Now;
            body.Labels = body.Labels ?? new File.LabelsData { Trashed = false };
            if (body.Parents == null || body.Parents.Count == 0)
                body.Parents = new List<ParentReference> { new ParentReference { Id = "root" } };
            if (content != null)
            {
                using (var target = System.IO.File.Create(PathOf(body.Id, ".data")))
                    content.CopyTo(target);
                body.FileSize = new FileInfo(PathOf(body.Id, ".data")).Length;
                body.MimeType = body.MimeType ?? contentType;
                body.DownloadUrl = DownloadRoot + body.Id;
            }
            System.IO.File.WriteAllText(PathOf(body.Id, ".json"), JsonSerializer.Serialize(body, Json));
            return body;
        }

        public class ListRequest
        {
            private static readonly Regex InParents = new Regex("^'([^']+)' in parents$");
            private readonly FilesResource resource;

            internal ListRequest(FilesResource resource)
            {
                this.resource = resource;
            }

            public string Q { get; set; }

            public string PageToken { get; set; }

            /// <summary>
            /// Only the exact queries "sharedWithMe" and "'ID' in parents" are understood, and any
            /// other query throws BadRequest; the real service accepts the whole Drive query
            /// language, such as "and trashed = false".
            /// </summary>
            public Task<FileList> ExecuteAsync()
            {
                Match inParents = InParents.Match(Q ?? string.Empty);
                Func<File, bool> matches;
                if (Q == "sharedWithMe")
                    matches = file => file.Shared == true;
                else if (inParents.Success)
                    matches = file => file.Parents != null && file.Parents.Any(parent => parent.Id == inParents.Groups[1].Value);
                else
                    throw new GoogleApiException("drive", "Invalid query: " + Q) { HttpStatusCode = HttpStatusCode.BadRequest };

                List<File> found = resource.All().Where(matches).ToList();
                // The page token here is just the offset as text, for example "100" for the second
                // page; real page tokens are opaque strings from the service.
                int start = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken);
                return Task.FromResult(new FileList
                {
                    Items = found.Skip(start).Take(PageSize).ToList(),
                    NextPageToken = start + PageSize < found.Count ? (start + PageSize).ToString() : null
                });
            }
        }

        public class InsertRequest
        {
            private readonly FilesResource resource;
            private readonly File body;

            internal InsertRequest(FilesResource resource, File body)
            {
                this.resource = resource;
                this.body = body;
            }

            public Task<File> ExecuteAsync()
            {
                return Task.FromResult(resource.Save(body, null, null));
            }
        }

        public class InsertMediaUpload
        {
            private readonly FilesResource resource;
            private readonly File body;
            private readonly Stream stream;
            private readonly string contentType;

            internal InsertMediaUpload(FilesResource resource, File body, Stream stream, string contentType)
            {
                this.resource = resource;
                this.body = body;
                this.stream = stream;
                this.contentType = contentType;
            }

            /// <summary>
            /// Save writes its id and fields into the caller's body object, and this returns a
            /// plain Task; the real UploadAsync leaves the body as given, returns the upload's
            /// progress, reports failure there rather than throwing, and puts the server's copy in
            /// ResponseBody.
            /// </summary>
            public Task UploadAsync()
            {
                resource.Save(body, stream, contentType);
                return Task.CompletedTask;
            }
        }

        public class DeleteRequest
        {
            private readonly FilesResource resource;
            private readonly string fileId;

            internal DeleteRequest(FilesResource resource, string fileId)
            {
                this.resource = resource;
                this.fileId = fileId;
            }

            /// <summary>
            /// Removes the item for good; a folder goes with everything it holds.
            /// </summary>
            public Task ExecuteAsync()
            {
                List<File> all = resource.All();
                if (!all.Any(file => file.Id == fileId))
                    throw new GoogleApiException("drive", "File not found: " + fileId) { HttpStatusCode = HttpStatusCode.NotFound };

                var doomed = new List<string> { fileId };
                for (int i = 0; i < doomed.Count; i++)
                    doomed.AddRange(all.Where(file => file.Parents != null && !doomed.Contains(file.Id)
                        && file.Parents.Any(parent => parent.Id == doomed[i])).Select(file => file.Id).ToList());
                foreach (string id in doomed)
                {
                    System.IO.File.Delete(resource.PathOf(id, ".json"));
                    System.IO.File.Delete(resource.PathOf(id, ".data"));
                }
                return Task.CompletedTask;
            }
        }
    }
}

namespace Google.Apis.Drive.v2.Data
{
    public class File
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string MimeType { get; set; }

        public IList<ParentReference> Parents { get; set; }

        public LabelsData Labels { get; set; }

        public string DownloadUrl { get; set; }

        public string AlternateLink { get; set; }

        public long? FileSize { get; set; }

        public bool? Shared { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public class LabelsData
        {
            public bool? Trashed { get; set; }
        }
    }

    public class FileList
    {
        public IList<File> Items { get; set; }

        public string NextPageToken { get; set; }
    }

    public class ParentReference
    {
        public string Id { get; set; }
    }
}
