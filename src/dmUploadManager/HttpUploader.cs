/*
 * Sends a queued item to the server by HTTP. Upload posts a compound object's pages first, each
 * with kind "page", and stores the pointer each reply gives on that page. It then posts the parent
 * with kind "compound", the collected pointers, and its .cpd rewritten by FillPagePointers; a
 * plain item is a single post with kind "item". Post builds the whole body as a list of Part
 * objects, so its exact length is known before any byte is sent, streams it unbuffered, and gets
 * the pointer with ReadPointer. Bytes written are counted on the shared UploadEngine through
 * AddBytes, which throws once the engine is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using CONTENTdm.Interfaces;

namespace dmUploadManager
{
    /// <summary>
    /// Sends items to the server, one multipart/form-data POST per record to
    /// /replacement/upload with Basic authentication. A compound object's pages go first (kind
    /// page); the parent follows (kind compound) with its .cpd, whose page pointers are filled in
    /// from the pages' replies, and the page pointers in "pages".
    /// </summary>
    internal sealed class HttpUploader
    {
        private static TraceSwitch tsHttpUploader = new TraceSwitch("tsHttpUploader", "Trace switch for the HTTP uploader");

        private const string UploadPath = "/replacement/upload";

        /// <summary>
        /// The engine whose AddBytes counts progress and whose Cancelled flag decides whether a
        /// failure is reported as a cancellation.
        /// </summary>
        private UploadEngine p_Engine;

        public HttpUploader(UploadEngine engine)
        {
            this.p_Engine = engine;
        }

        /// <summary>
        /// If any Post throws, the exception passes up and the item's CisoPtr and credItem stay as
        /// they were, while pages already sent keep their new pointers.
        /// </summary>
        public void Upload(IGetUploadFiles item)
        {
            string pointer;
            if (item.IsCompoundObject)
            {
                IGetUploadFiles[] pages = item.CompoundObjectUploadPages();
                List<string> pagePointers = new List<string>();
                foreach (IGetUploadFiles page in pages)
                {
                    // A page sent before a failed parent keeps its pointer and is sent again as an
                    // update, so a retry makes no second copy.
                    page.CisoPtr = this.Post(item, page, "page", page.GetFilesToUploadSingleItem(), null);
                    pagePointers.Add(page.CisoPtr);
                }
                // A compound object with no pages still posts its parent: string.Join gives an
                // empty "pages" value, and the .cpd must then hold no pageptr at all.
                pointer = this.Post(item, item, "compound", item.GetFilesToUploadSingleItem(), pagePointers.ToArray());
            }
            else
            {
                pointer = this.Post(item, item, "item", item.GetFilesToUploadSingleItem(), null);
            }

            // Set only after every post has succeeded.
            item.CisoPtr = pointer;
            UploadReceipt receipt = new UploadReceipt();
            receipt.ServerURL = item.ServerURL;
            receipt.Username = item.Username;
            receipt.Pointer = pointer;
            receipt.Uploaded = DateTime.Now;
            item.credItem = receipt;
        }

        /// <summary>
        /// Posts one record and returns the pointer the server gave it.
        /// </summary>
        /// <param name="owner">the queued item whose progress counts the bytes</param>
        /// <param name="record">the record sent (the item itself or one of its pages)</param>
        private string Post(IGetUploadFiles owner, IGetUploadFiles record, string kind,
            cdmTypeClass.CdmUploadFileType[] files, string[] pagePointers)
        {
            // A fresh random boundary for each request: "----dmUpload" plus 32 hex digits.
            string boundary = "----dmUpload" + Guid.NewGuid().ToString("N");
            List<Part> parts = new List<Part>();
            parts.Add(Part.Text(boundary, "CISOROOT", owner.CollectionAlias));
            // A record never sent has a null CisoPtr and sends an empty value.
            parts.Add(Part.Text(boundary, "CISOPTR", record.CisoPtr ?? ""));
            parts.Add(Part.Text(boundary, "kind", kind));
            // Only the compound parent's post gets a non-null pagePointers, so only it sends
            // "pages".
            if (pagePointers != null)
                parts.Add(Part.Text(boundary, "pages", string.Join(",", pagePointers)));

            foreach (cdmTypeClass.CdmUploadFileType file in files)
            {
                if (string.IsNullOrEmpty(file.file))
                    continue;
                // A missing file throws here, while the parts are being built and before any
                // request is created, so nothing reaches the server.
                if (!File.Exists(file.file))
                    throw new UploadException(file.file, string.Format("The file {0} does not exist.", file.file));

                Part part;
                // The extension test ignores case, so "Item.CPD" is rewritten too; a .cpd of any
                // other file type is sent unchanged.
                if (pagePointers != null && cdmTypeClass.CdmUploadFileTypeEnum.Object == file.type
                    && ".cpd" == Path.GetExtension(file.file).ToLowerInvariant())
                {
                    part = Part.File(boundary, file.type.ToString(), file.file, FillPagePointers(file.file, pagePointers));
                }
                else
                {
                    part = Part.File(boundary, file.type.ToString(), file.file, null);
                }
                parts.Add(part);
            }
            byte[] closing = Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");

            // This sum must equal the bytes Write sends, because ContentLength is fixed and
            // buffering is off; if the two differ, the request fails.
            long length = closing.Length;
            foreach (Part part in parts)
                length += part.Length;

            Uri address = new Uri(new Uri(owner.ServerURL), UploadPath);
            Trace.WriteLineIf(tsHttpUploader.TraceInfo, string.Format("HttpUploader::Post {0} {1} ({2}) to {3}", kind, record.Title, record.CisoPtr, address));

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.ContentLength = length;
            // The body streams straight to the connection instead of being held in memory, which
            // is why ContentLength has to be set beforehand.
            request.AllowWriteStreamBuffering = false;
            request.KeepAlive = false;
            request.Headers[HttpRequestHeader.Authorization] = "Basic " +
                Convert.ToBase64String(Encoding.UTF8.GetBytes(owner.Username + ":" + owner.Password));

            // Holds the file of the part being written, so a failure mid-body names that file. It
            // is null for text parts and once the body is sent, and the record's title is then
            // used.
            string fileName = null;
            try
            {
                using (Stream body = request.GetRequestStream())
                {
                    // One buffer serves every file part of this request.
                    byte[] buffer = new byte[UploadEngine.BufferSize];
                    foreach (Part part in parts)
                    {
                        fileName = part.FileName;
                        part.Write(body, buffer, this.p_Engine);
                    }
                    body.Write(closing, 0, closing.Length);
                }
                fileName = null;

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return ReadPointer(ReadBody(response), record);
                }
            }
            catch (WebException ex)
            {
                // A web failure after Cancel was called is reported as a cancellation, not as an
                // error on the item.
                if (this.p_Engine.Cancelled)
                    throw new UploadCancelledException();

                string message = string.Format("The server {0} could not be reached ({1}).",
                    address.GetLeftPart(UriPartial.Authority), ex.Status);
                HttpWebResponse response = ex.Response as HttpWebResponse;
                // When the server answered with an error status, the message becomes the numeric
                // code plus the reply's <message> text, e.g. "401 Login failed", or the status
                // description if the reply has no <message>.
                if (response != null)
                {
                    using (response)
                    {
                        Match reason = Regex.Match(ReadBody(response), "<message>(.*?)</message>", RegexOptions.Singleline);
                        message = string.Format("{0} {1}", (int)response.StatusCode,
                            reason.Success ? WebUtility.HtmlDecode(reason.Groups[1].Value) : response.StatusDescription);
                    }
                }
                throw new UploadException(fileName ?? record.Title, message, ex);
            }
            finally
            {
                // Runs after success as well as failure; aborting on cancel releases the
                // connection.
                if (this.p_Engine.Cancelled)
                    request.Abort();
            }
        }

        /// <summary>
        /// The body is decoded as UTF-8 whatever charset the response declares.
        /// </summary>
        private static string ReadBody(HttpWebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// A reply counts as success only when &lt;code&gt; is 0 and a &lt;pointer&gt; of digits is
        /// present: "&lt;code&gt;0&lt;/code&gt;&lt;pointer&gt;17&lt;/pointer&gt;" gives "17". A
        /// code of -1, or a missing pointer, throws with the reply's message, or with the whole
        /// reply if it has none.
        /// </summary>
        private static string ReadPointer(string reply, IGetUploadFiles record)
        {
            Match code = Regex.Match(reply, "<code>(-?\\d+)</code>");
            Match pointer = Regex.Match(reply, "<pointer>(\\d+)</pointer>");
            if (code.Success && "0" == code.Groups[1].Value && pointer.Success)
                return pointer.Groups[1].Value;

            Match reason = Regex.Match(reply, "<message>(.*?)</message>", RegexOptions.Singleline);
            throw new UploadException(record.Title, reason.Success
                ? WebUtility.HtmlDecode(reason.Groups[1].Value)
                : "The server's reply was not understood: " + reply);
        }

        /// <summary>
        /// Returns the .cpd with each pageptr, in order, set to the pointer its page was given.
        /// </summary>
        private static byte[] FillPagePointers(string cpdFile, string[] pagePointers)
        {
            string cpd = File.ReadAllText(cpdFile, Encoding.UTF8);
            Regex pagePtr = new Regex("<pageptr>[^<]*</pageptr>");
            // A count that does not match throws before the request is made.
            int count = pagePtr.Matches(cpd).Count;
            if (count != pagePointers.Length)
            {
                throw new UploadException(cpdFile, string.Format(
                    "The compound object file {0} lists {1} pages but the object has {2}.",
                    Path.GetFileName(cpdFile), count, pagePointers.Length));
            }
            int next = 0;
            // Pointers are filled in by order of appearance: with {"12","13"}, the first pageptr
            // becomes 12 and the second 13. Empty elements match too, but a pageptr holding a
            // nested tag does not.
            cpd = pagePtr.Replace(cpd, m => "<pageptr>" + pagePointers[next++] + "</pageptr>");
            // Encoded without a byte order mark.
            return new UTF8Encoding(false).GetBytes(cpd);
        }

        /// <summary>
        /// One part of the multipart body: its header, then a text value, a file or bytes.
        /// </summary>
        private sealed class Part
        {
            /// <summary>
            /// p_Data null means the content streams from p_File; p_File null means a text part.
            /// </summary>
            private byte[] p_Header;
            private byte[] p_Data;
            private string p_File;
            private long p_DataLength;

            public string FileName
            {
                get { return this.p_File; }
            }

            public long Length
            {
                // The 2 counts the CRLF that Write adds after the data.
                get { return this.p_Header.Length + this.p_DataLength + 2; }
            }

            public static Part Text(string boundary, string name, string value)
            {
                Part part = new Part();
                part.p_Header = Encoding.UTF8.GetBytes(string.Format(
                    "--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n", boundary, name));
                // A null value is sent as an empty field.
                part.p_Data = Encoding.UTF8.GetBytes(value ?? "");
                part.p_DataLength = part.p_Data.Length;
                return part;
            }

            /// <param name="data">the bytes to send in place of the file's content, or null</param>
            public static Part File(string boundary, string name, string file, byte[] data)
            {
                Part part = new Part();
                part.p_Header = Encoding.UTF8.GetBytes(string.Format(
                    "--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: application/octet-stream\r\n\r\n",
                    boundary, name, Path.GetFileName(file).Replace("\"", "%22")));
                part.p_File = file;
                part.p_Data = data;
                // The file's size is read now, when the part is built; if the file changes size
                // before Write, the body no longer matches ContentLength.
                part.p_DataLength = data != null ? data.Length : new FileInfo(file).Length;
                return part;
            }

            public void Write(Stream body, byte[] buffer, UploadEngine engine)
            {
                body.Write(this.p_Header, 0, this.p_Header.Length);
                if (this.p_Data != null)
                {
                    body.Write(this.p_Data, 0, this.p_Data.Length);
                    // For a rewritten .cpd, progress is credited with the file's size on disk
                    // rather than the bytes sent. Text parts add nothing to progress.
                    if (this.p_File != null)
                        engine.AddBytes(new FileInfo(this.p_File).Length);
                }
                else
                {
                    using (FileStream input = new FileStream(this.p_File, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            body.Write(buffer, 0, read);
                            // AddBytes throws once Cancel is called, stopping the transfer partway
                            // through a file.
                            engine.AddBytes(read);
                        }
                    }
                }
                body.Write(new byte[] { 13, 10 }, 0, 2);
            }
        }
    }
}
