// Stand-in replacing the collection server, for this project's tests and tries on Linux/Mono.
//
// ITEM UPLOAD WIRE FORMAT (invented for this replacement; the client's transfer engine in the
// namespace dmUploadManager speaks it). One request per record:
//
//   POST /replacement/upload
//   Authorization: Basic base64(user:password)      (401 without it, as every other URL)
//   Content-Type: multipart/form-data; boundary=<B>   (", boundary=" is accepted too)
//   Content-Length: <n>                               (or Transfer-Encoding: chunked)
//
// The body is ordinary multipart/form-data: each part starts "--<B>\r\n", has a header
//   Content-Disposition: form-data; name="<name>"[; filename="<base name>"]
// (Content-Type per part is optional and ignored), a blank line, the bytes, "\r\n"; the body ends
// "--<B>--\r\n". Parts may come in any order.
//
// Text parts:
//   CISOROOT  collection alias, "/abc" or "abc" (required)
//   CISOPTR   pointer of the record to update; absent or empty = a new record
//   kind      item | page | compound (absent = item)
//   pages     compound only: the pointers of its pages, comma separated, in page order, as their
//             own uploads returned them; each <pageptr>+</pageptr> of the .cpd is replaced, in
//             order, by the next of them, and each page records the compound as its parent
// File parts, name = the file's role (cdmTypeClass.CdmUploadFileTypeEnum), filename = base name:
//   Object               the object file (jpg, jp2, pdf, url, cpd, ...); stored as object.<ext>,
//                        whose ext is the record's type in query.php (cpd = compound object)
//   Metadata             the .desc file, <itemmetadata><nick>value</nick>...</itemmetadata>;
//                        stored as meta.xml, served by dmGetMetadata.php and searched
//   Thumbnail            icon<base>.jpg; stored as icon.jpg, served by thumbnail.exe
//   PrimaryObjectPrefix  <base>.words.txt, <base>.words2.txt; stored as object.words.txt, ...
//                        (the object's base name replaced by "object")
//   IndexData, pdf       stored under their own base names (e.g. index.pdf)
//
// Compound objects: upload every page first (kind=page; each reply gives its pointer), then the
// parent (kind=compound) with its .cpd as Object and the page pointers in "pages".
//
// Reply 200, text/xml:      <code>0</code><pointer>N</pointer>
// Failure, with the status: <code>S</code><message>text</message>, S = the HTTP status:
//   400 bad request (no CISOROOT, unknown collection, a new record without Object or Metadata,
//       a .desc that is not XML, "pages" not matching the .cpd's "+" entries)
//   404 CISOPTR names no record
//   409 the record is locked by another user
//
// What the server does: a new item or compound gets a fresh pointer and is "pending" (awaiting
// approval): it is listed by query.php and counted in collinfo.exe <pending>, not <numitems>.
// A page gets a fresh pointer and is left out of query.php (CISOSUPPRESS=1), never pending.
// An update replaces the metadata and the files that were sent (a new Object replaces the old
// object.*), keeps the pending state, and releases the record's lock.
namespace StandInServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    internal sealed partial class Endpoints
    {
        private static HttpResponse UploadError(int status, string message)
        {
            HttpResponse response = HttpResponse.Xml(string.Format("<code>{0}</code><message>{1}</message>", status, DataStore.Escape(message)));
            response.Status = status;
            return response;
        }

        private HttpResponse Upload(HttpRequest request)
        {
            if (request.Method != "POST")
            {
                return UploadError(400, "use POST");
            }
            Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<Part> files = new List<Part>();
            foreach (Part part in Multipart.Parse(request.Header("Content-Type"), request.Body))
            {
                if (part.FileName != null)
                {
                    files.Add(part);
                }
                else
                {
                    fields[part.Name] = part.Text.Trim();
                }
            }
            Func<string, string> field = name => fields.TryGetValue(name, out string text) ? text : "";
            string folder = this.p_store.CollectionFolder(field("CISOROOT"));
            if (folder == null)
            {
                return UploadError(400, "unknown collection: " + field("CISOROOT"));
            }
            string kind = field("kind").Length == 0 ? "item" : field("kind").ToLowerInvariant();
            if (kind != "item" && kind != "page" && kind != "compound")
            {
                return UploadError(400, "kind must be item, page or compound");
            }
            Part objectFile = files.FirstOrDefault(f => f.Name == "Object");
            Part metadataFile = files.FirstOrDefault(f => f.Name == "Metadata");
            bool update = field("CISOPTR").Length > 0;
            if (!update && (objectFile == null || metadataFile == null))
            {
                return UploadError(400, "a new record needs an Object and a Metadata file");
            }
            if (metadataFile != null)
            {
                try
                {
                    XDocument.Parse(metadataFile.Text);
                }
                catch (System.Xml.XmlException ex)
                {
                    return UploadError(400, "the Metadata file is not XML: " + ex.Message);
                }
            }
            byte[] objectData = objectFile == null ? null : objectFile.Data;
            List<int> pages = PointerList(field("pages"));
            if (objectFile != null && Path.GetExtension(objectFile.FileName).ToLowerInvariant() == ".cpd")
            {
                string cpd = objectFile.Text;
                string plus = "<pageptr>+</pageptr>";
                int placeholders = Regex.Matches(cpd, Regex.Escape(plus)).Count;
                if (placeholders != 0 && placeholders != pages.Count)
                {
                    return UploadError(400, string.Format("the .cpd has {0} new pages but pages lists {1}", placeholders, pages.Count));
                }
                int next = 0;
                cpd = Regex.Replace(cpd, Regex.Escape(plus), m => "<pageptr>" + pages[next++] + "</pageptr>");
                objectData = DataStore.Utf8.GetBytes(cpd);
            }

            lock (this.p_store.Sync)
            {
                Item item;
                Dictionary<int, string> locks = this.p_store.Locks(folder);
                if (update)
                {
                    item = this.p_store.Item(folder, field("CISOPTR"));
                    if (item == null)
                    {
                        return UploadError(404, "no record " + field("CISOPTR"));
                    }
                    string owner;
                    if (locks.TryGetValue(item.Pointer, out owner) && owner != request.User)
                    {
                        return UploadError(409, "record " + item.Pointer + " is locked by " + owner);
                    }
                }
                else
                {
                    int pointer = this.p_store.NewPointer(folder);
                    item = this.p_store.Item(folder, pointer.ToString(CultureInfo.InvariantCulture));
                    if (kind != "page")
                    {
                        File.WriteAllText(Path.Combine(item.Folder, "pending"), request.User + " " + DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
                    }
                }
                string objectBase = objectFile == null ? null : Path.GetFileNameWithoutExtension(objectFile.FileName);
                if (objectFile != null)
                {
                    foreach (string old in Directory.GetFiles(item.Folder, "object.*"))
                    {
                        File.Delete(old);
                    }
                    string extension = Path.GetExtension(objectFile.FileName).ToLowerInvariant();
                    File.WriteAllBytes(Path.Combine(item.Folder, "object" + extension), objectData);
                }
                foreach (Part file in files)
                {
                    string name;
                    switch (file.Name)
                    {
                        case "Object":
                            continue;
                        case "Metadata":
                            name = "meta.xml";
                            break;
                        case "Thumbnail":
                            name = "icon.jpg";
                            break;
                        case "PrimaryObjectPrefix":
                            name = objectBase != null && file.FileName.StartsWith(objectBase + ".", StringComparison.Ordinal)
                                ? "object" + file.FileName.Substring(objectBase.Length)
                                : file.FileName;
                            break;
                        default:
                            name = file.FileName;
                            break;
                    }
                    if (name.Length == 0 || name == "pending" || name == "parent.txt" || name.StartsWith("object.") && file.Name != "PrimaryObjectPrefix")
                    {
                        continue;
                    }
                    File.WriteAllBytes(Path.Combine(item.Folder, name), file.Data);
                }
                if (kind == "compound")
                {
                    foreach (int page in pages)
                    {
                        Item pageItem = this.p_store.Item(folder, page.ToString(CultureInfo.InvariantCulture));
                        if (pageItem != null)
                        {
                            File.WriteAllText(Path.Combine(pageItem.Folder, "parent.txt"), item.Pointer.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }
                if (update && locks.Remove(item.Pointer))
                {
                    this.p_store.SaveLocks(folder, locks);
                }
                return HttpResponse.Xml("<code>0</code><pointer>" + item.Pointer + "</pointer>");
            }
        }
    }
}
