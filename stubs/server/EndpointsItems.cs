// Stand-in replacing the collection server, for this project's tests and tries on Linux/Mono.
// Search, browse, locks, records and image rights, computed from the data folder.
namespace StandInServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;

    internal sealed partial class Endpoints
    {
        // ---- search and browse -------------------------------------------------------------

        private sealed class SearchBox
        {
            public string Field;
            public string Operator;
            public List<string> Words;
        }

        /// <summary>
        /// query.php: browse (GET) and search (POST; URL and form parameters merged). The boxes
        /// CISOFIELDn/CISOBOXn/CISOOPn (all, any, exact, none) must all match; CISOSORT sorts by
        /// its fields, or by relevance when empty; CISOSUPPRESS=1 leaves out compound-object
        /// pages. Every element above metadata is on its own line: the client's reader needs
        /// the whitespace between them.
        /// </summary>
        private HttpResponse Query(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            List<SearchBox> boxes = new List<SearchBox>();
            for (int n = 1; request.Param("CISOBOX" + n) != null || request.Param("CISOFIELD" + n) != null; n++)
            {
                List<string> words = Words(request.Param("CISOBOX" + n)).ToList();
                if (words.Count > 0)
                {
                    SearchBox box = new SearchBox();
                    box.Field = request.Param("CISOFIELD" + n) ?? "CISOSEARCHALL";
                    box.Operator = (request.Param("CISOOP" + n) ?? "all").ToLowerInvariant();
                    box.Words = words;
                    boxes.Add(box);
                }
            }
            bool suppressPages = request.Param("CISOSUPPRESS") == "1";
            List<KeyValuePair<Item, int>> hits = new List<KeyValuePair<Item, int>>();
            foreach (Item item in this.p_store.Items(folder))
            {
                if (suppressPages && item.Parent != 0)
                {
                    continue;
                }
                int score = 0;
                bool matches = true;
                foreach (SearchBox box in boxes)
                {
                    int boxScore = Match(item, box);
                    if (boxScore < 0)
                    {
                        matches = false;
                        break;
                    }
                    score += boxScore;
                }
                if (matches)
                {
                    hits.Add(new KeyValuePair<Item, int>(item, score));
                }
            }
            string[] sortFields = (request.Param("CISOSORT") ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray();
            hits.Sort((a, b) =>
            {
                int result = 0;
                if (sortFields.Length == 0)
                {
                    result = b.Value.CompareTo(a.Value);
                }
                foreach (string field in sortFields)
                {
                    if (result != 0)
                    {
                        break;
                    }
                    result = StringComparer.OrdinalIgnoreCase.Compare(a.Key.Get(field), b.Key.Get(field));
                }
                return result != 0 ? result : a.Key.Pointer.CompareTo(b.Key.Pointer);
            });

            int max;
            if (!int.TryParse(request.Param("CISOMAX"), out max) || max <= 0)
            {
                max = 20;
            }
            int start;
            if (!int.TryParse(request.Param("CISOSTART"), out start) || start < 1)
            {
                start = 1;
            }
            int truncate;
            int.TryParse(request.Param("CISOTRUNC"), out truncate);
            string[] metaFields = (request.Param("CISOMETA") ?? "title").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray();
            Dictionary<int, string> locks = this.p_store.Locks(folder);
            List<Item> page = hits.Skip(start - 1).Take(max).Select(h => h.Key).ToList();

            StringBuilder xml = new StringBuilder();
            xml.Append("<results>\n<code>0</code>\n");
            xml.AppendFormat("<total>{0}</total>\n<start>{1}</start>\n<count>{2}</count>\n<result>\n", hits.Count, start, page.Count);
            foreach (Item item in page)
            {
                xml.AppendFormat("<item>\n<pointer>{0}</pointer>\n<ext>{1}</ext>\n<lock>{2}</lock>\n<cpdtype>{3}</cpdtype>\n<metadata>",
                    item.Pointer, DataStore.Escape(item.Ext), locks.ContainsKey(item.Pointer) ? 1 : 0, DataStore.Escape(item.CpdType));
                foreach (string field in metaFields)
                {
                    string value = item.Get(field);
                    if (truncate > 0 && value.Length > truncate)
                    {
                        value = value.Substring(0, truncate);
                    }
                    xml.AppendFormat("<{0}>{1}</{0}>", field, DataStore.Escape(value));
                }
                xml.Append("</metadata>\n</item>\n");
            }
            xml.Append("</result>\n</results>\n");
            return HttpResponse.Xml(xml.ToString());
        }

        /// <summary>
        /// Scores one search box against an item: -1 when it does not match, else the number of
        /// word hits (used for relevance). A word ending in * matches words it begins.
        /// </summary>
        private static int Match(Item item, SearchBox box)
        {
            List<string> text = new List<string>();
            foreach (KeyValuePair<string, string> pair in item.Metadata)
            {
                if (box.Field == "CISOSEARCHALL" || pair.Key == box.Field)
                {
                    text.AddRange(Words(pair.Value));
                }
            }
            Func<string, string, bool> same = (word, wanted) => wanted.EndsWith("*") ? word.StartsWith(wanted.TrimEnd('*'), StringComparison.Ordinal) : word == wanted;
            int hits = 0;
            switch (box.Operator)
            {
                case "exact":
                    for (int i = 0; i + box.Words.Count <= text.Count; i++)
                    {
                        int j = 0;
                        while (j < box.Words.Count && same(text[i + j], box.Words[j]))
                        {
                            j++;
                        }
                        if (j == box.Words.Count)
                        {
                            hits++;
                        }
                    }
                    return hits > 0 ? hits : -1;
                case "any":
                    hits = text.Count(w => box.Words.Any(b => same(w, b)));
                    return hits > 0 ? hits : -1;
                case "none":
                    return text.Any(w => box.Words.Any(b => same(w, b))) ? -1 : 0;
                default:
                    foreach (string wanted in box.Words)
                    {
                        int count = text.Count(w => same(w, wanted));
                        if (count == 0)
                        {
                            return -1;
                        }
                        hits += count;
                    }
                    return hits;
            }
        }

        // ---- locks ------------------------------------------------------------------------

        private static List<int> PointerList(string list)
        {
            List<int> pointers = new List<int>();
            foreach (string part in (list ?? "").Split(','))
            {
                int pointer;
                if (int.TryParse(part.Trim(), out pointer))
                {
                    pointers.Add(pointer);
                }
            }
            return pointers;
        }

        /// <summary>
        /// Locks each record for the caller. Records held by another user (or missing) are not
        /// taken and are listed: "1", their count, one pointer a line. "0" means all were taken.
        /// </summary>
        private HttpResponse Lock(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            List<int> refused = new List<int>();
            lock (this.p_store.Sync)
            {
                Dictionary<int, string> locks = this.p_store.Locks(folder);
                foreach (int pointer in PointerList(request.Param("CISOPTRLIST")))
                {
                    string owner;
                    if (this.p_store.Item(folder, pointer.ToString(CultureInfo.InvariantCulture)) == null
                        || (locks.TryGetValue(pointer, out owner) && owner != request.User))
                    {
                        refused.Add(pointer);
                    }
                    else
                    {
                        locks[pointer] = request.User;
                    }
                }
                this.p_store.SaveLocks(folder, locks);
            }
            if (refused.Count == 0)
            {
                return OldStyle("0");
            }
            return OldStyle("1\r\n" + refused.Count + "\r\n" + string.Join("\r\n", refused));
        }

        /// <summary>
        /// Releases the caller's locks on the listed records; locks of other users stay.
        /// </summary>
        private HttpResponse Unlock(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            lock (this.p_store.Sync)
            {
                Dictionary<int, string> locks = this.p_store.Locks(folder);
                foreach (int pointer in PointerList(request.Param("CISOPTRLIST")))
                {
                    string owner;
                    if (locks.TryGetValue(pointer, out owner) && owner == request.User)
                    {
                        locks.Remove(pointer);
                    }
                }
                this.p_store.SaveLocks(folder, locks);
            }
            return OldStyle("0");
        }

        // ---- records ----------------------------------------------------------------------

        private HttpResponse GetRecords(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            int truncate;
            int.TryParse(request.Param("CISOTRUNC"), out truncate);
            string meta = request.Param("CISOMETA");
            StringBuilder xml = new StringBuilder("<records>\n");
            foreach (int pointer in PointerList(request.Param("CISOPTRLIST")))
            {
                Item item = this.p_store.Item(folder, pointer.ToString(CultureInfo.InvariantCulture));
                if (item == null)
                {
                    continue;
                }
                IEnumerable<string> fields = string.IsNullOrEmpty(meta) || meta == "all"
                    ? item.Metadata.Select(m => m.Key)
                    : meta.Split(',').Select(f => f.Trim());
                xml.AppendFormat("<item>\n<pointer>{0}</pointer>\n<metadata>", item.Pointer);
                foreach (string field in fields)
                {
                    string value = item.Get(field);
                    if (truncate > 0 && value.Length > truncate)
                    {
                        value = value.Substring(0, truncate);
                    }
                    xml.AppendFormat("<{0}>{1}</{0}>", field, DataStore.Escape(value));
                }
                xml.Append("</metadata>\n</item>\n");
            }
            xml.Append("</records>\n");
            return HttpResponse.Xml(xml.ToString());
        }

        private Item RequestedItem(HttpRequest request, out string folder)
        {
            folder = this.Collection(request);
            return folder == null ? null : this.p_store.Item(folder, request.Param("CISOPTR"));
        }

        /// <summary>
        /// dmGetMetadata.php: the record as a .desc file, plus dmRecord (its pointer).
        /// </summary>
        private HttpResponse ItemMetadata(HttpRequest request)
        {
            string folder;
            Item item = this.RequestedItem(request, out folder);
            if (item == null)
            {
                return HttpResponse.Error(404, "404 no such record");
            }
            StringBuilder xml = new StringBuilder("<itemmetadata>\n");
            foreach (KeyValuePair<string, string> pair in item.Metadata)
            {
                xml.AppendFormat("<{0}>{1}</{0}>\n", pair.Key, DataStore.Escape(pair.Value));
            }
            xml.AppendFormat("<dmRecord>{0}</dmRecord>\n</itemmetadata>\n", item.Pointer);
            return HttpResponse.Xml(xml.ToString());
        }

        /// <summary>
        /// The record's object with Content-Length (for a compound object its .cpd, with the
        /// page pointers). The public path and CISOMODE=print, opened in a browser, get a page
        /// for a compound object.
        /// </summary>
        private HttpResponse ShowFile(HttpRequest request)
        {
            string folder;
            Item item = this.RequestedItem(request, out folder);
            if (item == null)
            {
                return HttpResponse.Error(404, "404 no such record");
            }
            bool browser = !request.Path.ToLowerInvariant().Contains("/admin/");
            if (request.Param("CISOMODE") == "print" || (browser && item.Ext == "cpd"))
            {
                return this.ItemPage(request);
            }
            return FileReply(item.ObjectFile);
        }

        private HttpResponse Thumbnail(HttpRequest request)
        {
            string folder;
            Item item = this.RequestedItem(request, out folder);
            if (item == null)
            {
                return HttpResponse.Error(404, "404 no such record");
            }
            return FileReply(Path.Combine(item.Folder, "icon.jpg"));
        }

        /// <summary>
        /// getimage.exe: the stored JPEG object as it is (no scaling or cropping), else the
        /// thumbnail.
        /// </summary>
        private HttpResponse GetImage(HttpRequest request)
        {
            string folder;
            Item item = this.RequestedItem(request, out folder);
            if (item == null)
            {
                return HttpResponse.Error(404, "404 no such record");
            }
            string file = item.ObjectFile;
            if (file == null || ContentTypeOf(file) != "image/jpeg")
            {
                file = Path.Combine(item.Folder, "icon.jpg");
            }
            return FileReply(file);
        }

        /// <summary>
        /// A plain page describing a record, for the URLs the client opens in a browser.
        /// </summary>
        private HttpResponse ItemPage(HttpRequest request)
        {
            string folder;
            Item item = this.RequestedItem(request, out folder);
            if (item == null)
            {
                return HttpResponse.Error(404, "404 no such record");
            }
            string alias = DataStore.Escape(request.Param("CISOROOT"));
            StringBuilder page = new StringBuilder("<html><head><title>");
            page.Append(DataStore.Escape(item.Get("title"))).Append("</title></head><body>\n<h1>");
            page.Append(DataStore.Escape(item.Get("title"))).Append("</h1>\n<table>\n");
            foreach (KeyValuePair<string, string> pair in item.Metadata)
            {
                page.AppendFormat("<tr><th>{0}</th><td>{1}</td></tr>\n", DataStore.Escape(pair.Key), DataStore.Escape(pair.Value));
            }
            page.AppendFormat("</table>\n<p><img src=\"/cgi-bin/admin/thumbnail.exe?CISOROOT={0}&amp;CISOPTR={1}\"/> ", alias, item.Pointer);
            page.AppendFormat("<a href=\"/cgi-bin/admin/showfile.exe?CISOROOT={0}&amp;CISOPTR={1}\">object ({2})</a></p>\n", alias, item.Pointer, DataStore.Escape(item.Ext));
            foreach (Item child in this.p_store.Items(folder).Where(i => i.Parent == item.Pointer))
            {
                page.AppendFormat("<p><a href=\"/cgi-bin/showfile.exe?CISOROOT={0}&amp;CISOPTR={1}\">{2}</a></p>\n", alias, child.Pointer, DataStore.Escape(child.Get("title")));
            }
            page.Append("</body></html>\n");
            return HttpResponse.Text(page.ToString(), "text/html; charset=utf-8");
        }

        // ---- image rights -----------------------------------------------------------------

        private static string ImageRightsFolder(string folder)
        {
            return Path.Combine(folder, "imagerights");
        }

        private static List<int> ImageRightIds(string folder)
        {
            List<int> ids = new List<int>();
            string rights = ImageRightsFolder(folder);
            if (Directory.Exists(rights))
            {
                foreach (string file in Directory.GetFiles(rights, "*.xml"))
                {
                    int iri;
                    if (int.TryParse(Path.GetFileNameWithoutExtension(file), out iri))
                    {
                        ids.Add(iri);
                    }
                }
            }
            ids.Sort();
            return ids;
        }

        private static string ImageRightImageFile(string folder, int iri)
        {
            string rights = ImageRightsFolder(folder);
            if (!Directory.Exists(rights))
            {
                return null;
            }
            return Directory.GetFiles(rights, iri.ToString(CultureInfo.InvariantCulture) + ".*").FirstOrDefault(f => !f.EndsWith(".xml"));
        }

        private HttpResponse ListImageRights(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            StringBuilder xml = new StringBuilder("<imagerightslist>\n<code>0</code>\n");
            foreach (int iri in ImageRightIds(folder))
            {
                xml.Append(File.ReadAllText(Path.Combine(ImageRightsFolder(folder), iri + ".xml")).Trim()).Append('\n');
            }
            xml.Append("</imagerightslist>\n");
            return HttpResponse.Xml(xml.ToString());
        }

        /// <summary>
        /// storeir.php (new, a fresh iri) and editir.php (fields carry iri). The band's font
        /// colour arrives as ARGB shifted left 8 bits and is kept as opaque ARGB, the form
        /// listiri.php sends back.
        /// </summary>
        private HttpResponse StoreImageRight(HttpRequest request, bool edit)
        {
            List<Part> parts = Multipart.Parse(request.Header("Content-Type"), request.Body);
            Dictionary<string, string> fields = new Dictionary<string, string>();
            Part file = null;
            foreach (Part part in parts)
            {
                if (part.FileName != null)
                {
                    file = part;
                }
                else
                {
                    fields[part.Name] = part.Text;
                }
            }
            string value;
            string folder = this.p_store.CollectionFolder(fields.TryGetValue("CISODB", out value) ? value : null);
            if (folder == null)
            {
                return NoCollection();
            }
            Func<string, string> field = name => fields.TryGetValue(name, out string text) ? text : "";
            string type = field("type");
            if (type != "watermark" && type != "brand" && type != "band")
            {
                return HttpResponse.Error(400, "400 unknown image right type");
            }
            lock (this.p_store.Sync)
            {
                int iri;
                if (edit)
                {
                    if (!int.TryParse(field("iri"), out iri) || !ImageRightIds(folder).Contains(iri))
                    {
                        return HttpResponse.Error(404, "404 no such image right");
                    }
                }
                else
                {
                    iri = ImageRightIds(folder).DefaultIfEmpty(0).Max() + 1;
                }
                string rights = ImageRightsFolder(folder);
                Directory.CreateDirectory(rights);
                string imageFile = ImageRightImageFile(folder, iri);
                if (file != null)
                {
                    if (imageFile != null)
                    {
                        File.Delete(imageFile);
                    }
                    string extension = Path.GetExtension(file.FileName);
                    imageFile = Path.Combine(rights, iri + (extension.Length > 0 ? extension.ToLowerInvariant() : ".jpg"));
                    File.WriteAllBytes(imageFile, file.Data);
                }
                XElement properties = new XElement("properties");
                properties.Add(new XElement("imagefile", imageFile == null ? "" : Path.GetFileName(imageFile)));
                if (type == "watermark")
                {
                    properties.Add(new XElement("opacity", field("opacity")));
                }
                else if (type == "band")
                {
                    int shifted;
                    int.TryParse(field("fontcolor"), out shifted);
                    int fontColor = unchecked((int)(((uint)shifted >> 8) | 0xFF000000u));
                    properties.Add(new XElement("message", field("message")),
                        new XElement("backgroundcolor", field("backgroundcolor")),
                        new XElement("height", field("height")),
                        new XElement("fontfamily", field("fontfamily")),
                        new XElement("fontcolor", fontColor),
                        new XElement("fontsize", field("fontsize")),
                        new XElement("fontbold", field("fontbold")),
                        new XElement("fontitalic", field("fontitalic")));
                }
                XElement right = new XElement("imagerights",
                    new XElement("type", type),
                    new XElement("iri", iri),
                    new XElement("name", field("name")),
                    properties);
                File.WriteAllText(Path.Combine(rights, iri + ".xml"), right.ToString(SaveOptions.DisableFormatting), DataStore.Utf8);
                return HttpResponse.Xml("<code>0</code><iri>" + iri + "</iri>");
            }
        }

        private HttpResponse DeleteImageRight(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            int iri;
            lock (this.p_store.Sync)
            {
                if (!int.TryParse(request.Param("CISOIRI"), out iri) || !ImageRightIds(folder).Contains(iri))
                {
                    return HttpResponse.Error(404, "404 no such image right");
                }
                string imageFile = ImageRightImageFile(folder, iri);
                if (imageFile != null)
                {
                    File.Delete(imageFile);
                }
                File.Delete(Path.Combine(ImageRightsFolder(folder), iri + ".xml"));
            }
            return HttpResponse.Xml("<code>0</code>");
        }

        private HttpResponse ImageRightImage(HttpRequest request)
        {
            string folder = this.Collection(request);
            int iri;
            if (folder == null || !int.TryParse(request.Param("CISOID"), out iri))
            {
                return HttpResponse.Error(404, "404 no such image right");
            }
            return FileReply(ImageRightImageFile(folder, iri));
        }
    }
}
