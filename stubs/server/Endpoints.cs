// Stand-in replacing the collection server, for this project's tests and tries on Linux/Mono.
// Routes each URL the client calls to a reply computed from the data folder, shaped as the
// client's parsers read it.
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
        private const string StartOfData = "<!--start of data-->";
        private const string EndOfData = "<!--end of data-->";

        private readonly DataStore p_store;

        public Endpoints(DataStore store)
        {
            this.p_store = store;
        }

        /// <summary>
        /// Every URL asks for Basic authentication except locale.php (fetched without
        /// credentials), the update check and the community roster.
        /// </summary>
        public bool NeedsAuthentication(string path)
        {
            string lower = path.ToLowerInvariant();
            return lower != "/dmscripts/locale.php" && !lower.StartsWith("/update/") && !lower.StartsWith("/community/");
        }

        public HttpResponse Dispatch(HttpRequest request)
        {
            string path = request.Path.ToLowerInvariant();
            if (path.StartsWith("/update/"))
            {
                return this.PublicFile("update", request.Path, "text/plain; charset=utf-8");
            }
            if (path.StartsWith("/community/"))
            {
                return this.PublicFile("community", request.Path, "text/xml; charset=utf-8");
            }
            switch (path)
            {
                case "/":
                case "/admin":
                case "/admin/":
                case "/cgi-bin/admin/collections.exe":
                case "/cgi-bin/admin/editconf.exe":
                case "/cgi-bin/admin/selimage.exe":
                case "/cgi-bin/admin/bld.exe":
                    return this.AdminPage(request);
                case "/cgi-bin/admin/pwtest.exe":
                    return OldStyle("0");
                case "/cgi-bin/version.exe":
                    return HttpResponse.Text(StartOfData + "\r\n" + this.Version + "\r\n" + EndOfData, "text/html; charset=utf-8");
                case "/dmscripts/admin/server.php":
                    return this.ServerInfo(request);
                case "/dmscripts/admin/dmcollectioninfo.php":
                    return this.CollectionList();
                case "/cgi-bin/admin/collinfo.exe":
                    return this.CollectionInformation(request);
                case "/cgi-bin/admin/getfile.exe":
                    return this.GetFile(request);
                case "/dmscripts/admin/fields.php":
                    return this.FieldList(request);
                case "/cgi-bin/admin/authget.exe":
                case "/cgi-bin/admin/authlookup.exe":
                    return this.VocabularyBlock(request);
                case "/dmscripts/admin/browsevocab.php":
                    return this.VocabularyBrowse(request);
                case "/cgi-bin/dict.exe":
                    return this.Dictionary(request);
                case "/dmscripts/admin/query.php":
                    return this.Query(request);
                case "/cgi-bin/admin/locksubset.exe":
                    return this.Lock(request);
                case "/cgi-bin/admin/unlocksubset.exe":
                    return this.Unlock(request);
                case "/dmscripts/admin/getrecords.php":
                    return this.GetRecords(request);
                case "/dmscripts/admin/dmgetmetadata.php":
                    return this.ItemMetadata(request);
                case "/cgi-bin/admin/showfile.exe":
                case "/cgi-bin/showfile.exe":
                    return this.ShowFile(request);
                case "/cgi-bin/admin/thumbnail.exe":
                case "/cgi-bin/thumbnail.exe":
                    return this.Thumbnail(request);
                case "/cgi-bin/admin/getimage.exe":
                case "/cgi-bin/getimage.exe":
                    return this.GetImage(request);
                case "/cgi-bin/showpdf.exe":
                    return this.ItemPage(request);
                case "/dmscripts/admin/listiri.php":
                    return this.ListImageRights(request);
                case "/dmscripts/admin/storeir.php":
                    return this.StoreImageRight(request, false);
                case "/dmscripts/admin/editir.php":
                    return this.StoreImageRight(request, true);
                case "/dmscripts/admin/deleteir.php":
                    return this.DeleteImageRight(request);
                case "/cgi-bin/admin/irimage.exe":
                    return this.ImageRightImage(request);
                case "/dmscripts/admin/pdf.php":
                    return this.CollectionSettingFile(request, "pdf.xml", "<code>0</code><enabled>1</enabled><type>page</type><pagetext>Page</pagetext><start>1</start>");
                case "/dmscripts/admin/fullres.php":
                    return this.CollectionSettingFile(request, "fullres.xml", "<code>0</code><enabled>0</enabled><format>jpg</format><lossy>1</lossy><comptype>ratio</comptype><ratio>10</ratio><tile>1024x1024</tile><layers>20</layers><jpgdim>1024x768</jpgdim><jpgquality>90</jpgquality>");
                case "/dmscripts/admin/archival.php":
                    return this.CollectionSettingFile(request, "archival.xml", "<code>0</code><enabled>0</enabled><volsize>2147483648</volsize><volprefix>f1</volprefix><public>0</public><oclcsym>XYZ</oclcsym>");
                case "/cgi-bin/admin/getvol.exe":
                    return this.NextVolume(request);
                case "/dmscripts/locale.php":
                    return HttpResponse.Xml("<code>0</code><string>" + DataStore.Escape(this.p_store.ServerSetting("locale", "en_US")) + "</string>");
                case "/replacement/upload":
                    return this.Upload(request);
            }
            if (path.StartsWith("/cdm/") || path.StartsWith("/cdm4/") || path == "/u")
            {
                return this.AdminPage(request);
            }
            return HttpResponse.Error(404, "404 Not Found");
        }

        private string Version
        {
            get { return this.p_store.ServerSetting("version", "6.5.0"); }
        }

        /// <summary>
        /// Old-style text reply: the marker, CRLF, a status digit and its data, the end marker.
        /// </summary>
        private static HttpResponse OldStyle(string statusAndData)
        {
            return HttpResponse.Text(StartOfData + "\r\n" + statusAndData + "\r\n" + EndOfData, "text/html; charset=utf-8");
        }

        private string Collection(HttpRequest request)
        {
            return this.p_store.CollectionFolder(request.Param("CISOROOT") ?? request.Param("CISODB"));
        }

        private static HttpResponse NoCollection()
        {
            return HttpResponse.Error(404, "404 no such collection");
        }

        private static string ContentTypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".gif":
                    return "image/gif";
                case ".png":
                    return "image/png";
                case ".tif":
                    return "image/tiff";
                case ".jp2":
                    return "image/jp2";
                case ".pdf":
                    return "application/pdf";
                case ".xml":
                case ".cpd":
                case ".desc":
                    return "text/xml";
                case ".txt":
                case ".url":
                    return "text/plain; charset=utf-8";
                default:
                    return "application/octet-stream";
            }
        }

        private static HttpResponse FileReply(string file)
        {
            if (file == null || !File.Exists(file))
            {
                return HttpResponse.Error(404, "404 Not Found");
            }
            return HttpResponse.Bytes(File.ReadAllBytes(file), ContentTypeOf(file));
        }

        // ---- server and collections -------------------------------------------------------

        /// <summary>
        /// A file of the data folder's update or community folder, served as text.
        /// </summary>
        private HttpResponse PublicFile(string folder, string path, string contentType)
        {
            string name = path.Substring(folder.Length + 2);
            if (name.Length == 0 || name.Contains('/') || name.Contains('\\') || name.Contains(".."))
            {
                return HttpResponse.Error(404, "404 Not Found");
            }
            string file = Path.Combine(this.p_store.Root, folder, name);
            if (!File.Exists(file))
            {
                return HttpResponse.Error(404, "404 Not Found");
            }
            return HttpResponse.Text(File.ReadAllText(file).Trim(), contentType);
        }

        /// <summary>
        /// The root, the admin pages, several admin programs and the /cdm/, /cdm4/ and /u pages all
        /// get this one placeholder page. It only echoes the request and lists each collection with
        /// its counts of approved and pending top-level records. As its own text says, these
        /// administration pages do nothing: changes are made by editing the data folder instead.
        /// </summary>
        private HttpResponse AdminPage(HttpRequest request)
        {
            StringBuilder page = new StringBuilder();
            page.Append("<html><head><title>Collection server stand-in</title></head><body>\n");
            page.Append("<h1>Collection server stand-in</h1>\n<p>A replacement of the collection server for this project's tests and tries. ");
            page.Append("Administration pages are placeholders: edit the data folder instead.</p>\n");
            page.AppendFormat("<p>Requested: {0}</p>\n<ul>\n", DataStore.Escape(request.Path + " " + string.Join("&", request.Query.Select(q => q.Key + "=" + q.Value))));
            foreach (string alias in this.p_store.Aliases())
            {
                string folder = this.p_store.CollectionFolder(alias);
                List<Item> items = this.p_store.Items(folder);
                page.AppendFormat("<li>/{0}: {1}, {2} items, {3} pending</li>\n", DataStore.Escape(alias),
                    DataStore.Escape(this.CollectionName(folder, alias)),
                    items.Count(i => i.Parent == 0 && !i.Pending), items.Count(i => i.Parent == 0 && i.Pending));
            }
            page.Append("</ul></body></html>\n");
            return HttpResponse.Text(page.ToString(), "text/html; charset=utf-8");
        }

        private HttpResponse ServerInfo(HttpRequest request)
        {
            // The client skips the first child, hence <code> first.
            string website = this.p_store.ServerSetting("websiteurl", "http://" + (request.Header("Host") ?? "127.0.0.1") + "/");
            return HttpResponse.Xml(string.Format("<server>\n<code>0</code>\n<version>{0}</version>\n<license>{1}</license>\n<websiteurl>{2}</websiteurl>\n</server>",
                DataStore.Escape(this.Version), DataStore.Escape(this.p_store.ServerSetting("license", "STAND-IN")), DataStore.Escape(website)));
        }

        private string CollectionName(string folder, string alias)
        {
            string name;
            return this.p_store.CollectionSettings(folder).TryGetValue("name", out name) && name.Length > 0 ? name : alias;
        }

        private HttpResponse CollectionList()
        {
            List<string> aliases = this.p_store.Aliases();
            StringBuilder xml = new StringBuilder();
            xml.AppendFormat("<collections>\n<num_collections>{0}</num_collections>\n", aliases.Count);
            foreach (string alias in aliases)
            {
                string folder = this.p_store.CollectionFolder(alias);
                string path;
                if (!this.p_store.CollectionSettings(folder).TryGetValue("path", out path) || path.Length == 0)
                {
                    path = folder;
                }
                xml.AppendFormat("<collection><collection_name>{0}</collection_name><collection_alias>/{1}</collection_alias><collection_path>{2}</collection_path><collection_fullres><fullres_enabled>{3}</fullres_enabled></collection_fullres></collection>\n",
                    DataStore.Escape(this.CollectionName(folder, alias)), DataStore.Escape(alias), DataStore.Escape(path),
                    this.SettingValue(folder, "fullres.xml", "enabled", "0"));
            }
            xml.Append("</collections>");
            return HttpResponse.Xml(xml.ToString());
        }

        private string SettingValue(string folder, string file, string element, string fallback)
        {
            string path = Path.Combine(folder, "settings", file);
            if (File.Exists(path))
            {
                Match match = Regex.Match(File.ReadAllText(path), "<" + element + ">([^<]*)</" + element + ">");
                if (match.Success)
                {
                    return match.Groups[1].Value;
                }
            }
            return fallback;
        }

        private HttpResponse CollectionInformation(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            // numitems counts approved top-level records; pending counts uploaded ones awaiting
            // approval. Pages of compound objects are in neither.
            List<Item> items = this.p_store.Items(folder).Where(i => i.Parent == 0).ToList();
            StringBuilder types = new StringBuilder();
            foreach (IGrouping<string, Item> group in items.GroupBy(i => i.Ext).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                types.AppendFormat("<type><ext>{0}</ext><count>{1}</count></type>", DataStore.Escape(group.Key), group.Count());
            }
            DateTime built = Directory.GetLastWriteTime(folder);
            string itemsFolder = Path.Combine(folder, "items");
            if (Directory.Exists(itemsFolder))
            {
                foreach (string itemFolder in Directory.GetDirectories(itemsFolder).Append(itemsFolder))
                {
                    DateTime written = Directory.GetLastWriteTime(itemFolder);
                    if (written > built)
                    {
                        built = written;
                    }
                }
            }
            string permissions;
            this.p_store.CollectionSettings(folder).TryGetValue("permissions", out permissions);
            return HttpResponse.Xml(string.Format("<numitems>{0}</numitems>\n<pending>{1}</pending>\n<types>{2}</types>\n<buildtime>{3}</buildtime>\n<publish>0</publish>\n<collperm>{4}</collperm>",
                items.Count(i => !i.Pending), items.Count(i => i.Pending), types,
                built.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture), DataStore.Escape(permissions ?? "")));
        }

        /// <summary>
        /// CISOFILE=&lt;alias&gt;/&lt;path&gt; is served from collections/&lt;alias&gt;/files/&lt;path&gt;.
        /// </summary>
        private HttpResponse GetFile(HttpRequest request)
        {
            string file = (request.Param("CISOFILE") ?? "").Replace('\\', '/').TrimStart('/');
            int slash = file.IndexOf('/');
            if (slash <= 0 || file.Contains(".."))
            {
                return HttpResponse.Error(404, "404 Not Found");
            }
            string folder = this.p_store.CollectionFolder(file.Substring(0, slash));
            if (folder == null)
            {
                return NoCollection();
            }
            return FileReply(Path.Combine(folder, "files", file.Substring(slash + 1)));
        }

        private HttpResponse FieldList(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            return FileReply(Path.Combine(folder, "fields.xml"));
        }

        private HttpResponse CollectionSettingFile(HttpRequest request, string file, string fallback)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            string path = Path.Combine(folder, "settings", file);
            return HttpResponse.Xml(File.Exists(path) ? File.ReadAllText(path) : fallback);
        }

        private HttpResponse NextVolume(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            lock (this.p_store.Sync)
            {
                string path = Path.Combine(folder, "volume.txt");
                int number = 0;
                if (File.Exists(path))
                {
                    int.TryParse(File.ReadAllText(path).Trim(), out number);
                }
                number++;
                File.WriteAllText(path, number.ToString(CultureInfo.InvariantCulture));
                string prefix = this.SettingValue(folder, "archival.xml", "volprefix", "f1");
                return OldStyle("0\r\n" + prefix + number.ToString("000000", CultureInfo.InvariantCulture));
            }
        }

        // ---- controlled vocabularies -------------------------------------------------------

        /// <summary>
        /// authget.exe (a block from CISOSTART) and authlookup.exe (the block around CISOTERM):
        /// "0 first total count" and then the terms, first + count - 1 &lt;= total.
        /// </summary>
        private HttpResponse VocabularyBlock(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            List<string> terms = this.p_store.VocabularyTerms(folder, request.Param("CISONICK"));
            int max;
            if (!int.TryParse(request.Param("CISOMAX"), out max) || max <= 0)
            {
                max = 15000;
            }
            int start;
            string term = request.Param("CISOTERM");
            if (term != null)
            {
                int position = 0;
                while (position < terms.Count && DataStore.CompareTerms(terms[position], term) < 0)
                {
                    position++;
                }
                start = Math.Max(0, Math.Min(position - max / 2, terms.Count - max));
            }
            else
            {
                int.TryParse(request.Param("CISOSTART"), out start);
                start = Math.Max(0, Math.Min(start - 1, terms.Count));
            }
            int count = Math.Min(max, terms.Count - start);
            StringBuilder text = new StringBuilder();
            text.AppendFormat("0 {0} {1} {2}\r\n", start + 1, terms.Count, count);
            foreach (string entry in terms.Skip(start).Take(count))
            {
                text.Append(entry).Append("\r\n");
            }
            return HttpResponse.Text(StartOfData + "\r\n" + text + EndOfData, "text/html; charset=utf-8");
        }

        /// <summary>
        /// Lines "TYPE\tVALUE"; the stand-in lists the field's local vocabulary as type "local".
        /// </summary>
        private HttpResponse VocabularyBrowse(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            StringBuilder text = new StringBuilder();
            foreach (string entry in this.p_store.VocabularyTerms(folder, request.Param("CISOFIELD")))
            {
                text.Append("local\t").Append(entry.Split('\t')[0]).Append('\n');
            }
            return HttpResponse.Text(text.ToString(), "text/plain; charset=utf-8");
        }

        /// <summary>
        /// Search-term dictionary: words of the field's values that start with CISOTERM, one a
        /// line after the status, with no line end before the end marker (the client splits on
        /// '\n' only).
        /// </summary>
        private HttpResponse Dictionary(HttpRequest request)
        {
            string folder = this.Collection(request);
            if (folder == null)
            {
                return NoCollection();
            }
            string nick = request.Param("CISONICK");
            string prefix = (request.Param("CISOTERM") ?? "").ToLowerInvariant();
            int max;
            if (!int.TryParse(request.Param("CISOMAX"), out max) || max <= 0)
            {
                max = 10;
            }
            SortedSet<string> words = new SortedSet<string>(StringComparer.Ordinal);
            foreach (Item item in this.p_store.Items(folder))
            {
                foreach (KeyValuePair<string, string> pair in item.Metadata)
                {
                    if (nick == null || nick == "CISOSEARCHALL" || pair.Key == nick)
                    {
                        foreach (string word in Words(pair.Value))
                        {
                            if (word.StartsWith(prefix, StringComparison.Ordinal))
                            {
                                words.Add(word);
                            }
                        }
                    }
                }
            }
            return HttpResponse.Text(StartOfData + "\r\n0" + string.Concat(words.Take(max).Select(w => "\n" + w)) + EndOfData, "text/html; charset=utf-8");
        }

        private static IEnumerable<string> Words(string text)
        {
            return Regex.Matches((text ?? "").ToLowerInvariant(), "[\\p{L}\\p{N}]+").Select(m => m.Value);
        }
    }
}
