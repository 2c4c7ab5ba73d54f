// Stand-in replacing the outside EAD conversion service's client (eadprocess.wsWrapper), for this project's
// build on Linux/Mono: the finding aid is converted here, with the program's XSL stylesheets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;

namespace eadprocess
{
    /// <summary>
    /// Converts an EAD 2002 finding aid into the files of a Document-EAD compound object.
    /// parseEadByWS reads the finding aid and lists its element and attribute paths for the
    /// metadata mapping; createCompoundObjectFiles then writes the pages, their metadata and
    /// thumbnails, the .cpd and the print file with the XSL stylesheets. The conversion runs
    /// locally; the service address and account given to the constructor are not needed for it.
    /// </summary>
    public class wsWrapper
    {
        private const string ParsedRootTag = "eadtags";
        private const string ParsedTag = "tag";
        private const string ParsedNameAttribute = "name";
        private const string MetadataRootTag = "itemmetadata";
        private const string TitleNick = "title";
        private const string DocumentType = "Document-EAD";
        private const string ObjectFile = "index.cpd";
        private const string MetadataFile = "index.desc";
        private const string IconFile = "iconindex.jpg";
        private const string PrintFile = "index.html";
        private const string DescriptionTitle = "Collection Description";
        private const string ContentsListTitle = "Contents List";

        // Page titles for archdesc sections that have no head of their own.
        private static readonly Dictionary<string, string> p_SectionTitles = new Dictionary<string, string>
        {
            { "did", "Descriptive Summary" },
            { "bioghist", "Biographical / Historical Note" },
            { "scopecontent", "Scope and Content" },
            { "arrangement", "Arrangement" },
            { "controlaccess", "Subject Terms" },
            { "accessrestrict", "Access Restrictions" },
            { "userestrict", "Use Restrictions" },
            { "acqinfo", "Acquisition Information" },
            { "custodhist", "Custodial History" },
            { "prefercite", "Preferred Citation" },
            { "relatedmaterial", "Related Material" },
            { "separatedmaterial", "Separated Material" },
            { "processinfo", "Processing Information" },
            { "odd", "Other Descriptive Data" },
            { "descgrp", "Administrative Information" }
        };

        private string p_XslDirectory;
        private string p_EadFile;
        private XmlDocument p_Ead;
        private List<KeyValuePair<string, string>> p_Tags;
        private bool p_ProcessedAsIs;

        /// <summary>
        /// xslDir is the stylesheet folder beside the executable, where a stylesheet that is
        /// not found at its given path is looked for by name.
        /// </summary>
        public wsWrapper(string xslDir, string url, string user, string pw, string uiCulture, string version)
        {
            p_XslDirectory = xslDir;
            if (!string.IsNullOrEmpty(p_XslDirectory) && !Path.IsPathRooted(p_XslDirectory))
            {
                p_XslDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p_XslDirectory);
            }
            p_ProcessedAsIs = true;
        }

        /// <summary>
        /// Reads the finding aid and returns one entry per element and attribute with its
        /// dotted path (ead.archdesc.did.unittitle) and text. When the file cannot be read as
        /// an EAD, the error text is returned instead.
        /// </summary>
        public string parseEadByWS(string file)
        {
            XmlDocument ead;
            try
            {
                ead = LoadXml(file);
            }
            catch (Exception e)
            {
                return e.Message;
            }
            if (ead.DocumentElement == null || ead.DocumentElement.LocalName != "ead")
            {
                return string.Format("{0} is not an EAD finding aid: its root element must be <ead>.", file);
            }

            p_EadFile = file;
            p_Ead = ead;
            p_Tags = new List<KeyValuePair<string, string>>();
            CollectTags(ead.DocumentElement, ead.DocumentElement.LocalName);

            StringBuilder result = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(result, settings))
            {
                writer.WriteStartElement(ParsedRootTag);
                foreach (KeyValuePair<string, string> tag in p_Tags)
                {
                    writer.WriteStartElement(ParsedTag);
                    writer.WriteAttributeString(ParsedNameAttribute, tag.Key);
                    writer.WriteString(tag.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns each path of a parse result once, in document order. An empty list means the
        /// text is not a parse result but an error text.
        /// </summary>
        public List<string> getUniqueEadtagsFromParsedResult(string parsedResult)
        {
            List<string> names = new List<string>();
            if (string.IsNullOrEmpty(parsedResult))
            {
                return names;
            }
            XmlDocument parsed = new XmlDocument();
            try
            {
                parsed.LoadXml(parsedResult);
            }
            catch (XmlException)
            {
                return names;
            }
            if (parsed.DocumentElement.Name != ParsedRootTag)
            {
                return names;
            }
            foreach (XmlElement tag in parsed.DocumentElement.SelectNodes(ParsedTag))
            {
                string name = tag.GetAttribute(ParsedNameAttribute);
                if (!names.Contains(name))
                {
                    names.Add(name);
                }
            }
            return names;
        }

        /// <summary>
        /// Writes the compound object of the parsed finding aid into outDir: the pages
        /// (pageNNN.html with pageNNN.desc holding the page title and its full text, and
        /// iconpageNNN.jpg), index.cpd, index.desc with the mapped metadata, iconindex.jpg and
        /// index.html, the full finding aid. Returns "" on success, otherwise the error text.
        /// </summary>
        /// <param name="createPrintFile">write the full finding aid as index.html</param>
        /// <param name="copySourceXml">copy the EAD file itself into outDir</param>
        /// <param name="createIcons">copy thumb as the icon of the object and of each page</param>
        /// <param name="fieldMap">tab-separated nickname=path pairs</param>
        /// <param name="maxFieldSize">the full text of a page is cut to this many characters</param>
        /// <param name="collectionLevelSinglePage">the description is one page, else one page per archdesc section</param>
        /// <param name="containerListSinglePage">the contents list is one page, else one page per top component</param>
        public string createCompoundObjectFiles(bool createPrintFile, bool copySourceXml, string outDir, bool createIcons,
            string fieldMap, string fullXsl, string descXsl, string contentsXsl, string thumb, string fullTextNick,
            int maxFieldSize, bool collectionLevelSinglePage, bool containerListSinglePage)
        {
            if (p_Ead == null)
            {
                return "No finding aid has been read; parseEadByWS must succeed first.";
            }
            try
            {
                p_ProcessedAsIs = true;
                XslCompiledTransform descTransform = LoadStylesheet(descXsl,
                    "/*/*[local-name()='archdesc']/*[local-name()!='dsc']");
                XslCompiledTransform contentsTransform = LoadStylesheet(contentsXsl,
                    "/*/*[local-name()='archdesc']/*[local-name()='dsc']");
                XslCompiledTransform fullTransform = LoadStylesheet(fullXsl,
                    "/*/*[local-name()='archdesc']");

                XmlElement archdesc = (XmlElement)p_Ead.DocumentElement.SelectSingleNode("*[local-name()='archdesc']");
                if (archdesc == null)
                {
                    return string.Format("{0} has no <archdesc>.", p_EadFile);
                }

                // Each page is the transform of a copy of the finding aid cut down to what the
                // page shows, so any stylesheet renders just that part.
                List<string> pageTitles = new List<string>();
                List<string> pageFiles = new List<string>();
                XmlElement dsc = null;
                List<XmlElement> sections = new List<XmlElement>();
                foreach (XmlElement child in ChildElements(archdesc))
                {
                    if (child.LocalName == "dsc")
                    {
                        dsc = child;
                    }
                    else
                    {
                        sections.Add(child);
                    }
                }

                if (collectionLevelSinglePage || sections.Count == 0)
                {
                    XmlDocument page = CopyKeeping(archdesc, sections);
                    WritePage(outDir, pageTitles, pageFiles, DescriptionTitle, descTransform, page,
                        TextOf(sections), fullTextNick, maxFieldSize);
                }
                else
                {
                    foreach (XmlElement section in sections)
                    {
                        XmlDocument page = CopyKeeping(archdesc, new List<XmlElement> { section });
                        WritePage(outDir, pageTitles, pageFiles, SectionTitle(section), descTransform, page,
                            TextOf(new List<XmlElement> { section }), fullTextNick, maxFieldSize);
                    }
                }

                if (dsc != null)
                {
                    List<XmlElement> components = new List<XmlElement>();
                    foreach (XmlElement child in ChildElements(dsc))
                    {
                        if (IsComponent(child))
                        {
                            components.Add(child);
                        }
                    }
                    if (containerListSinglePage || components.Count == 0)
                    {
                        XmlElement head = (XmlElement)dsc.SelectSingleNode("*[local-name()='head']");
                        string title = head == null ? ContentsListTitle : Normalize(TextOf(head));
                        XmlDocument page = CopyKeeping(archdesc, new List<XmlElement> { dsc });
                        WritePage(outDir, pageTitles, pageFiles, title, contentsTransform, page,
                            TextOf(dsc), fullTextNick, maxFieldSize);
                    }
                    else
                    {
                        foreach (XmlElement component in components)
                        {
                            XmlDocument page = CopyKeeping(archdesc, new List<XmlElement> { dsc });
                            XmlElement pageDsc = (XmlElement)page.DocumentElement.SelectSingleNode(
                                "*[local-name()='archdesc']/*[local-name()='dsc']");
                            int position = components.IndexOf(component);
                            int index = 0;
                            foreach (XmlElement child in ChildElements(pageDsc))
                            {
                                if (IsComponent(child) && index++ != position)
                                {
                                    pageDsc.RemoveChild(child);
                                }
                            }
                            WritePage(outDir, pageTitles, pageFiles, ComponentTitle(component, position), contentsTransform,
                                page, TextOf(component), fullTextNick, maxFieldSize);
                        }
                    }
                }

                WriteCpd(Path.Combine(outDir, ObjectFile), pageTitles, pageFiles);
                WriteMetadata(Path.Combine(outDir, MetadataFile), MapFields(fieldMap));

                if (createIcons)
                {
                    File.Copy(thumb, Path.Combine(outDir, IconFile), true);
                    foreach (string pageFile in pageFiles)
                    {
                        File.Copy(thumb, Path.Combine(outDir, "icon" + Path.GetFileNameWithoutExtension(pageFile) + ".jpg"), true);
                    }
                }
                if (createPrintFile)
                {
                    Transform(fullTransform, p_Ead, Path.Combine(outDir, PrintFile));
                }
                if (copySourceXml)
                {
                    File.Copy(p_EadFile, Path.Combine(outDir, Path.GetFileName(p_EadFile)), true);
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
            return "";
        }

        /// <summary>
        /// False when a stylesheet of the last conversion was not found and the built-in
        /// default was used in its place.
        /// </summary>
        public bool getProcessedAsIs()
        {
            return p_ProcessedAsIs;
        }

        // The DTD named in the DOCTYPE is not fetched; only the internal subset is read.
        private static XmlDocument LoadXml(string file)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Parse;
            settings.XmlResolver = null;
            // Whitespace is kept so that spaces between inline elements survive the transforms.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.PreserveWhitespace = true;
            using (XmlReader reader = XmlReader.Create(file, settings))
            {
                doc.Load(reader);
            }
            return doc;
        }

        private void CollectTags(XmlElement element, string path)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Prefix == "xmlns" || attribute.Name == "xmlns")
                {
                    continue;
                }
                p_Tags.Add(new KeyValuePair<string, string>(path + "." + attribute.LocalName, Normalize(attribute.Value)));
            }
            foreach (XmlElement child in ChildElements(element))
            {
                string childPath = path + "." + child.LocalName;
                p_Tags.Add(new KeyValuePair<string, string>(childPath, Normalize(TextOf(child))));
                CollectTags(child, childPath);
            }
        }

        // Values of the mapped paths, in map order; several values of one path or of several
        // paths mapped to one field are joined with "; ".
        private List<KeyValuePair<string, string>> MapFields(string fieldMap)
        {
            List<string> nicks = new List<string>();
            Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
            foreach (string map in (fieldMap ?? "").Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = map.IndexOf('=');
                if (equals <= 0)
                {
                    continue;
                }
                string nick = map.Substring(0, equals).Trim();
                string path = map.Substring(equals + 1).Trim();
                if (!values.ContainsKey(nick))
                {
                    nicks.Add(nick);
                    values.Add(nick, new List<string>());
                }
                foreach (KeyValuePair<string, string> tag in p_Tags)
                {
                    if (string.Equals(tag.Key, path, StringComparison.OrdinalIgnoreCase)
                        && tag.Value.Length > 0 && !values[nick].Contains(tag.Value))
                    {
                        values[nick].Add(tag.Value);
                    }
                }
            }
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            foreach (string nick in nicks)
            {
                fields.Add(new KeyValuePair<string, string>(nick, string.Join("; ", values[nick].ToArray())));
            }
            return fields;
        }

        private void WritePage(string outDir, List<string> pageTitles, List<string> pageFiles, string title,
            XslCompiledTransform transform, XmlDocument page, string text, string fullTextNick, int maxFieldSize)
        {
            string pageName = string.Format("page{0:000}", pageFiles.Count + 1);
            Transform(transform, page, Path.Combine(outDir, pageName + ".html"));

            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            fields.Add(new KeyValuePair<string, string>(TitleNick, title));
            if (!string.IsNullOrEmpty(fullTextNick))
            {
                text = Normalize(text);
                if (text.Length > maxFieldSize)
                {
                    text = text.Substring(0, maxFieldSize);
                }
                fields.Add(new KeyValuePair<string, string>(fullTextNick, text));
            }
            WriteMetadata(Path.Combine(outDir, pageName + ".desc"), fields);

            pageTitles.Add(title);
            pageFiles.Add(pageName + ".html");
        }

        private static void Transform(XslCompiledTransform transform, XmlDocument input, string outFile)
        {
            using (FileStream stream = new FileStream(outFile, FileMode.Create))
            {
                transform.Transform(input, null, stream);
            }
        }

        private static void WriteMetadata(string file, List<KeyValuePair<string, string>> fields)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(file, settings))
            {
                writer.WriteStartElement(MetadataRootTag);
                foreach (KeyValuePair<string, string> field in fields)
                {
                    writer.WriteElementString(field.Key, field.Value);
                }
                writer.WriteEndElement();
            }
        }

        // The layout cdmEad.ReadDocument reads: local pages have the pointer "+".
        private static void WriteCpd(string file, List<string> pageTitles, List<string> pageFiles)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(file, settings))
            {
                writer.WriteStartElement("cpd");
                writer.WriteElementString("type", DocumentType);
                for (int i = 0; i < pageFiles.Count; i++)
                {
                    writer.WriteStartElement("page");
                    writer.WriteElementString("pagetitle", pageTitles[i]);
                    writer.WriteElementString("pagefile", pageFiles[i]);
                    writer.WriteElementString("pageptr", "+");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        // A stylesheet missing at its path is looked for by name in the stylesheet folder, and
        // failing that the built-in one is used, which shows the nodes of builtInSelect.
        private XslCompiledTransform LoadStylesheet(string file, string builtInSelect)
        {
            XslCompiledTransform transform = new XslCompiledTransform();
            if (!string.IsNullOrEmpty(file) && !File.Exists(file) && !string.IsNullOrEmpty(p_XslDirectory))
            {
                file = Path.Combine(p_XslDirectory, Path.GetFileName(file));
            }
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                transform.Load(file, XsltSettings.Default, new XmlUrlResolver());
                return transform;
            }
            p_ProcessedAsIs = false;
            using (XmlReader reader = XmlReader.Create(new StringReader(BuiltInStylesheet.Replace("SELECT", builtInSelect))))
            {
                transform.Load(reader);
            }
            return transform;
        }

        private const string BuiltInStylesheet =
            "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>"
            + "<xsl:output method='html' encoding='utf-8'/>"
            + "<xsl:template match='/'><html><head><title>"
            + "<xsl:value-of select=\"normalize-space(//*[local-name()='titleproper'])\"/></title></head><body>"
            + "<h1><xsl:value-of select=\"normalize-space(//*[local-name()='titleproper'])\"/></h1>"
            + "<xsl:apply-templates select=\"SELECT\"/></body></html></xsl:template>"
            + "<xsl:template match=\"*[local-name()='head']\"><h2><xsl:apply-templates/></h2></xsl:template>"
            + "<xsl:template match=\"*[local-name()='p' or local-name()='unittitle']\"><p><xsl:apply-templates/></p></xsl:template>"
            + "<xsl:template match=\"*[local-name()='c' or starts-with(local-name(), 'c0') or starts-with(local-name(), 'c1')]\">"
            + "<div style='margin-left:1em'><xsl:apply-templates/></div></xsl:template>"
            + "</xsl:stylesheet>";

        // A copy of the finding aid whose archdesc holds only the given children.
        private XmlDocument CopyKeeping(XmlElement archdesc, List<XmlElement> keep)
        {
            XmlDocument copy = (XmlDocument)p_Ead.CloneNode(true);
            XmlElement copyArchdesc = (XmlElement)copy.DocumentElement.SelectSingleNode("*[local-name()='archdesc']");
            List<XmlElement> original = ChildElements(archdesc);
            List<XmlElement> copied = ChildElements(copyArchdesc);
            for (int i = 0; i < original.Count; i++)
            {
                if (!keep.Contains(original[i]))
                {
                    copyArchdesc.RemoveChild(copied[i]);
                }
            }
            return copy;
        }

        private static List<XmlElement> ChildElements(XmlElement parent)
        {
            List<XmlElement> children = new List<XmlElement>();
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement)
                {
                    children.Add((XmlElement)node);
                }
            }
            return children;
        }

        private static bool IsComponent(XmlElement element)
        {
            return element.LocalName == "c" || Regex.IsMatch(element.LocalName, "^c(0[1-9]|1[0-2])$");
        }

        private static string SectionTitle(XmlElement section)
        {
            XmlElement head = (XmlElement)section.SelectSingleNode("*[local-name()='head']");
            if (head != null)
            {
                return Normalize(TextOf(head));
            }
            string title;
            if (p_SectionTitles.TryGetValue(section.LocalName, out title))
            {
                return title;
            }
            return section.LocalName;
        }

        // The unit title and date of a component, else its position.
        private static string ComponentTitle(XmlElement component, int position)
        {
            XmlNode title = component.SelectSingleNode("*[local-name()='did']/*[local-name()='unittitle']");
            XmlNode date = component.SelectSingleNode("*[local-name()='did']/*[local-name()='unitdate']");
            string text = title == null ? "" : Normalize(TextOf(title));
            if (date != null)
            {
                text = (text.Length > 0 ? text + ", " : "") + Normalize(TextOf(date));
            }
            return text.Length > 0 ? text : string.Format("{0} {1}", ContentsListTitle, position + 1);
        }

        private static string TextOf(List<XmlElement> elements)
        {
            StringBuilder text = new StringBuilder();
            foreach (XmlElement element in elements)
            {
                text.Append(TextOf(element)).Append(' ');
            }
            return text.ToString();
        }

        // The text nodes are joined with spaces so that the text of neighbouring elements does
        // not run together.
        private static string TextOf(XmlNode node)
        {
            StringBuilder text = new StringBuilder();
            foreach (XmlNode textNode in node.SelectNodes(".//text()"))
            {
                text.Append(textNode.Value).Append(' ');
            }
            return text.ToString();
        }

        private static string Normalize(string text)
        {
            text = Regex.Replace(text, @"\s+", " ").Trim();
            return Regex.Replace(text, @" ([,.;:!?)\]])", "$1");
        }
    }
}
