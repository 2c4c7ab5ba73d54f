/*
 * Copies an item's files into a new folder made for each call. Upload checks the shared directory,
 * creates the folder, and copies each file from GetFilesToUpload through Copy, which counts bytes
 * on the shared UploadEngine. If anything throws, the folder is deleted again and the exception
 * passes up. On success the item gets an UploadReceipt with the folder and its existing pointer.
 */
using System;
using System.Diagnostics;
using System.IO;
using CONTENTdm.Interfaces;

namespace dmUploadManager
{
    /// <summary>
    /// Upload method Shared: copies an item's files (for a compound object its .cpd and every
    /// page's files) into a folder of its own under the shared directory, at
    /// &lt;shared directory&gt;/&lt;collection alias&gt;/&lt;time stamp&gt;-&lt;id&gt;/, for the
    /// server side to pick up. No server is called.
    /// </summary>
    internal sealed class SharedFolderUploader
    {
        private static TraceSwitch tsSharedFolderUploader = new TraceSwitch("tsSharedFolderUploader", "Trace switch for the shared folder uploader");

        private UploadEngine p_Engine;

        public SharedFolderUploader(UploadEngine engine)
        {
            this.p_Engine = engine;
        }

        public void Upload(IGetUploadFiles item)
        {
            string shared = item.GetFileCopyLocation;
            if (string.IsNullOrEmpty(shared) || !Directory.Exists(shared))
                throw new UploadException(item.Title, string.Format("The shared directory \"{0}\" does not exist.", shared));

            // Leading slashes are trimmed so that Path.Combine does not treat the alias as a
            // rooted path: "/photos/" becomes "photos". A null alias puts the folder straight
            // under the shared directory.
            string alias = (item.CollectionAlias ?? "").Trim('/', '\\');
            // A time stamp to the millisecond plus the first 8 hex digits of a GUID, so two
            // uploads in the same millisecond still get different folders.
            string folder = Path.Combine(Path.Combine(shared, alias),
                string.Format("{0:yyyyMMdd-HHmmss-fff}-{1}", DateTime.Now, Guid.NewGuid().ToString("N").Substring(0, 8)));
            Trace.WriteLineIf(tsSharedFolderUploader.TraceInfo, string.Format("SharedFolderUploader::Upload {0} to {1}", item.Title, folder));
            Directory.CreateDirectory(folder);

            try
            {
                byte[] buffer = new byte[UploadEngine.BufferSize];
                foreach (string file in item.GetFilesToUpload())
                {
                    if (string.IsNullOrEmpty(file))
                        continue;
                    if (!File.Exists(file))
                        throw new UploadException(file, string.Format("The file {0} does not exist.", file));
                    // Only the file name is kept, so two files with the same name make the second
                    // copy fail, because Copy opens its target with CreateNew.
                    this.Copy(file, Path.Combine(folder, Path.GetFileName(file)), buffer);
                }
            }
            catch
            {
                // A part copy is of no use to the server side: the item is sent whole next time.
                try
                {
                    // A failed delete is ignored, so the original exception is what is rethrown.
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                throw;
            }

            UploadReceipt receipt = new UploadReceipt();
            receipt.Location = folder;
            receipt.Pointer = item.CisoPtr;
            receipt.Uploaded = DateTime.Now;
            item.credItem = receipt;
        }

        private void Copy(string source, string destination, byte[] buffer)
        {
            try
            {
                using (FileStream input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (FileStream output = new FileStream(destination, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        this.p_Engine.AddBytes(read);
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is wrapped here. Other failures, such as
                // UnauthorizedAccessException or a cancellation from AddBytes, pass up unchanged
                // and leave a partial file for Upload to delete.
                throw new UploadException(source, ex.Message, ex);
            }
        }
    }
}
