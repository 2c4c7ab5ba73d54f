// Stand-in replacing the collection server, for this project's tests and tries on Linux/Mono.
// The data folder, read afresh on every request (so it may be edited while the server runs):
//   users.txt                      user:password, one a line (# starts a comment)
//   server.txt                     version=, license=, locale= (key=value lines)
//   update/version.txt             newest client version, served at /update/version.txt
//   community/collections.xml      roster of community collections (<item> with <title>, <source>,
//                                  <link>), served at /community/collections.xml
//   collections/<alias>/           one folder per collection, alias = folder name, sent as "/<alias>"
//     collection.txt               name=, path=, permissions=
//     fields.xml                   <fields><field>...</field></fields>, served as fields.php
//     vocab/<nick>.txt             controlled vocabulary of a field, one term a line
//     settings/pdf.xml|fullres.xml|archival.xml   the replies of pdf.php, fullres.php, archival.php
//     files/<path>                 what getfile.exe serves for CISOFILE=<alias>/<path>
//                                  (index/etc/about.txt, index/settings/templates/*.xml, ...)
//     items/<pointer>/             one record: meta.xml (<itemmetadata><nick>value</nick>...),
//                                  object.<ext> (its ext is the record's type; a .cpd is a compound
//                                  object), icon.jpg (thumbnail), other uploaded files, and the
//                                  markers "pending" (uploaded, awaiting approval) and parent.txt
//                                  (pointer of the compound object a page belongs to)
//     locks.txt                    <pointer> <user>, one lock a line
//     imagerights/<iri>.xml        one <imagerights> element; <iri>.<ext> is its image
//     volume.txt                   last archive volume number handed out by getvol.exe
namespace StandInServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;

    internal sealed class Field
    {
        public string Name;
        public string Nick;
        public string Type;
        public bool Search;
        public bool Vocab;
    }

    internal sealed class Item
    {
        public int Pointer;
        public string Folder;
        public string Ext = "";
        public string CpdType = "";
        public bool Pending;
        public int Parent;
        public List<KeyValuePair<string, string>> Metadata = new List<KeyValuePair<string, string>>();

        public string Get(string nick)
        {
            foreach (KeyValuePair<string, string> pair in this.Metadata)
            {
                if (pair.Key == nick)
                {
                    return pair.Value;
                }
            }
            return "";
        }

        public string ObjectFile
        {
            get { return Directory.GetFiles(this.Folder, "object.*").FirstOrDefault(); }
        }
    }

    internal sealed class DataStore
    {
        private readonly string p_root;

        /// <summary>
        /// Held around every read-modify-write of the data folder (locks, uploads, image rights).
        /// </summary>
        public readonly object Sync = new object();

        public DataStore(string root)
        {
            this.p_root = root;
        }

        public string Root
        {
            get { return this.p_root; }
        }

        public static Encoding Utf8 = new UTF8Encoding(false);

        public bool CheckPassword(string user, string password)
        {
            string path = Path.Combine(this.p_root, "users.txt");
            if (!File.Exists(path))
            {
                return false;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith("#"))
                {
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon) == user && line.Substring(colon + 1) == password)
                {
                    return true;
                }
            }
            return false;
        }

        public static Dictionary<string, string> ReadKeyValues(string path)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0 && !line.StartsWith("#"))
                    {
                        values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                    }
                }
            }
            return values;
        }

        public string ServerSetting(string key, string fallback)
        {
            string value;
            return ReadKeyValues(Path.Combine(this.p_root, "server.txt")).TryGetValue(key, out value) && value.Length > 0 ? value : fallback;
        }

        public List<string> Aliases()
        {
            string folder = Path.Combine(this.p_root, "collections");
            if (!Directory.Exists(folder))
            {
                return new List<string>();
            }
            return Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(a => a, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// The folder of a collection given as "/abc" or "abc", or null when there is none.
        /// </summary>
        public string CollectionFolder(string alias)
        {
            if (string.IsNullOrEmpty(alias))
            {
                return null;
            }
            string name = alias.Trim().TrimStart('/');
            if (name.Length == 0 || name.Contains('/') || name.Contains('\\') || name.Contains(".."))
            {
                return null;
            }
            string folder = Path.Combine(this.p_root, "collections", name);
            return Directory.Exists(folder) ? folder : null;
        }

        public Dictionary<string, string> CollectionSettings(string folder)
        {
            return ReadKeyValues(Path.Combine(folder, "collection.txt"));
        }

        public List<Field> Fields(string folder)
        {
            List<Field> fields = new List<Field>();
            string path = Path.Combine(folder, "fields.xml");
            if (!File.Exists(path))
            {
                return fields;
            }
            foreach (XElement element in XDocument.Load(path).Descendants("field"))
            {
                Field field = new Field();
                field.Name = (string)element.Element("name") ?? "";
                field.Nick = (string)element.Element("nickname") ?? "";
                field.Type = (string)element.Element("type") ?? "TEXT";
                field.Search = ((string)element.Element("search") ?? "1") != "0";
                field.Vocab = ((string)element.Element("vocab") ?? "0") != "0";
                fields.Add(field);
            }
            return fields;
        }

        public List<Item> Items(string folder)
        {
            List<Item> items = new List<Item>();
            string itemsFolder = Path.Combine(folder, "items");
            if (!Directory.Exists(itemsFolder))
            {
                return items;
            }
            foreach (string itemFolder in Directory.GetDirectories(itemsFolder))
            {
                int pointer;
                if (int.TryParse(Path.GetFileName(itemFolder), NumberStyles.None, CultureInfo.InvariantCulture, out pointer))
                {
                    items.Add(LoadItem(itemFolder, pointer));
                }
            }
            items.Sort((a, b) => a.Pointer.CompareTo(b.Pointer));
            return items;
        }

        public Item Item(string folder, string pointerText)
        {
            int pointer;
            if (!int.TryParse((pointerText ?? "").Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out pointer))
            {
                return null;
            }
            string itemFolder = Path.Combine(folder, "items", pointer.ToString(CultureInfo.InvariantCulture));
            return Directory.Exists(itemFolder) ? LoadItem(itemFolder, pointer) : null;
        }

        private static Item LoadItem(string itemFolder, int pointer)
        {
            Item item = new Item();
            item.Pointer = pointer;
            item.Folder = itemFolder;
            item.Metadata = ReadMetadata(Path.Combine(itemFolder, "meta.xml"));
            item.Pending = File.Exists(Path.Combine(itemFolder, "pending"));
            string parentFile = Path.Combine(itemFolder, "parent.txt");
            if (File.Exists(parentFile))
            {
                int.TryParse(File.ReadAllText(parentFile).Trim(), out item.Parent);
            }
            string objectFile = item.ObjectFile;
            if (objectFile != null)
            {
                item.Ext = Path.GetExtension(objectFile).TrimStart('.').ToLowerInvariant();
                if (item.Ext == "cpd")
                {
                    try
                    {
                        item.CpdType = (string)XDocument.Load(objectFile).Root.Element("type") ?? "";
                    }
                    catch (System.Xml.XmlException)
                    {
                        item.CpdType = "";
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Reads a .desc-shaped file: the children of the root, in order, as nick and text.
        /// </summary>
        public static List<KeyValuePair<string, string>> ReadMetadata(string path)
        {
            List<KeyValuePair<string, string>> metadata = new List<KeyValuePair<string, string>>();
            if (File.Exists(path))
            {
                foreach (XElement element in XDocument.Load(path).Root.Elements())
                {
                    metadata.Add(new KeyValuePair<string, string>(element.Name.LocalName, element.Value));
                }
            }
            return metadata;
        }

        public int NewPointer(string folder)
        {
            string itemsFolder = Path.Combine(folder, "items");
            Directory.CreateDirectory(itemsFolder);
            int pointer = 0;
            foreach (string itemFolder in Directory.GetDirectories(itemsFolder))
            {
                int existing;
                if (int.TryParse(Path.GetFileName(itemFolder), out existing) && existing > pointer)
                {
                    pointer = existing;
                }
            }
            pointer++;
            Directory.CreateDirectory(Path.Combine(itemsFolder, pointer.ToString(CultureInfo.InvariantCulture)));
            return pointer;
        }

        public Dictionary<int, string> Locks(string folder)
        {
            Dictionary<int, string> locks = new Dictionary<int, string>();
            string path = Path.Combine(folder, "locks.txt");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split(new char[] { ' ' }, 2);
                    int pointer;
                    if (parts.Length == 2 && int.TryParse(parts[0], out pointer))
                    {
                        locks[pointer] = parts[1];
                    }
                }
            }
            return locks;
        }

        public void SaveLocks(string folder, Dictionary<int, string> locks)
        {
            File.WriteAllLines(Path.Combine(folder, "locks.txt"), locks.OrderBy(l => l.Key).Select(l => l.Key + " " + l.Value));
        }

        /// <summary>
        /// The terms of a field's vocabulary, sorted case-insensitively as the client's binary
        /// search expects (lower-cased, then compared by the culture-independent collation).
        /// </summary>
        public List<string> VocabularyTerms(string folder, string nick)
        {
            List<string> terms = new List<string>();
            if (string.IsNullOrEmpty(nick) || nick.Contains('/') || nick.Contains('\\') || nick.Contains(".."))
            {
                return terms;
            }
            string path = Path.Combine(folder, "vocab", nick + ".txt");
            if (File.Exists(path))
            {
                terms.AddRange(File.ReadAllLines(path).Where(t => t.Trim().Length > 0));
            }
            terms.Sort(CompareTerms);
            return terms;
        }

        public static int CompareTerms(string a, string b)
        {
            return CultureInfo.InvariantCulture.CompareInfo.Compare(a.ToLowerInvariant(), b.ToLowerInvariant());
        }

        public static string Escape(string text)
        {
            return new XText(text ?? "").ToString();
        }
    }
}
