using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

namespace SOLRINOR
{
    /// <summary>
    /// Reads tab-delimited metadata files and turns their records into the files the import code
    /// reads back.
    /// <para>
    /// A file holds a header row of column names, then one record a line. Fields may be quoted as
    /// spreadsheets write them ("a ""b"""). The maps and types are tab-joined lists with one entry a
    /// column: the maps hold field nicknames (CISOFILENAME or CISOURL for the object column,
    /// NULL_TYPE for unmapped columns, CISONULL for items without a file), the types hold text, date,
    /// cdmFile, cdmURL, NULL_TYPE or cdmNull.
    /// </para>
    /// <para>
    /// For compound objects every record but the last is a page, the last record holds the metadata
    /// of the compound object itself. Monograph files start with two extra columns: the section path
    /// of the page (section titles joined by '/', empty for the top level) and an optional page
    /// title.
    /// </para>
    /// <para>
    /// The Process methods write each record's metadata as &lt;itemmetadata&gt;&lt;nick&gt;value&lt;/nick&gt;...
    /// into the output folder, named after the record's object file plus ".xml", and list the
    /// records in FileList.cdmFileLog as &lt;item&gt;&lt;object/&gt;&lt;meta/&gt;&lt;/item&gt;. URL records get a
    /// shortcut file in the object folder, and records without a file an "about:blank" shortcut.
    /// Errors are thrown as DelimitedTextException.
    /// </para>
    /// </summary>
    public static class DelimitedImport
    {
        /// <summary>
        /// Name of the file list written by the Process methods.
        /// </summary>
        public const string FileListName = "FileList.cdmFileLog";

        private const string DocumentMetadataName = "index.cpd.desc";
        private const string DocumentIndexName = "index.cpd";
        private const int MonographStructureColumns = 2;

        private static char p_Delimiter = '\t';
        private static readonly char[] p_CharsToTrim = new char[] { ' ', '\t', '"', '\r', '\n' };

        private static TraceSwitch tsDelimitedImport = new TraceSwitch("tsDelimitedImport", "Tracing in tab-delimited import");

        /// <summary>
        /// Separator of the fields in a record.
        /// </summary>
        public static char Delimiter
        {
            get { return p_Delimiter; }
        }

        /// <summary>
        /// Characters trimmed from the ends of file names read from a delimited file.
        /// </summary>
        public static char[] CharsToTrimFromDelimitedFileNames
        {
            get { return (char[])p_CharsToTrim.Clone(); }
        }

        #region Reading records

        /// <summary>
        /// Returns one line of the file: record 0 is the header row, record 1 the first data row.
        /// Throws DelimitedTextException with code EndOfFile past the last record.
        /// </summary>
        public static void GetDelimitedRecord(string fileName, uint record, out string line, bool isUtf8)
        {
            List<string> lines = readLines(fileName, isUtf8);
            if (record >= lines.Count)
            {
                throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.EndOfFile);
            }
            line = lines[(int)record];
        }

        /// <summary>
        /// The column names of the header row.
        /// </summary>
        public static string[] GetDelimitedFields(string fileName, bool isUtf8)
        {
            List<string> lines = readLines(fileName, isUtf8);
            if (0 == lines.Count)
            {
                throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.NoHeader);
            }
            return splitRecord(lines[0]);
        }

        /// <summary>
        /// The metadata column names of a compound object's page file; a monograph's two structure
        /// columns are left out.
        /// </summary>
        public static string[] GetDelimitedFields(string fileName, cdmCompoundObject.CompoundObjectType type, bool isUtf8)
        {
            string[] fields = GetDelimitedFields(fileName, isUtf8);
            if (cdmCompoundObject.CompoundObjectType.Monograph == type)
            {
                if (fields.Length < MonographStructureColumns)
                {
                    throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.MonographColumnsMissing);
                }
                string[] metadataFields = new string[fields.Length - MonographStructureColumns];
                Array.Copy(fields, MonographStructureColumns, metadataFields, 0, metadataFields.Length);
                return metadataFields;
            }
            return fields;
        }

        /// <summary>
        /// Writes the metadata of one record (the compound object's record) to index.cpd.desc in
        /// outputDirectory and returns that file's path.
        /// </summary>
        public static string GetDocumentRecord(string fileName, string maps, string types, string outputDirectory, string objectDirectory, uint record)
        {
            bool isUtf8 = cdmProfile.Instance == null || cdmProfile.Instance.TabDelimitedIsUtf8;
            List<string> lines = readLines(fileName, isUtf8);
            if (record >= lines.Count || 0 == record)
            {
                throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.EndOfFile);
            }
            Columns columns = new Columns(maps, types, splitRecord(lines[0]).Length);
            string metaFile = Path.Combine(outputDirectory, DocumentMetadataName);
            writeMetadata(metaFile, columns, splitRecord(lines[(int)record]));
            return metaFile;
        }

        #endregion

        #region Processing files

        /// <summary>
        /// One item a record: writes the items' metadata files and the file list to outputDirectory.
        /// The object files are looked for in objectDirectory; URL shortcuts are written there.
        /// </summary>
        public static void ProcessDelimitedItems(string fileName, string maps, string types, string outputDirectory, string objectDirectory, bool isUtf8)
        {
            List<string> lines = readLines(fileName, isUtf8);
            Columns columns = new Columns(maps, types, headerLength(lines));
            List<KeyValuePair<string, string>> fileList = new List<KeyValuePair<string, string>>();
            try
            {
                for (int i = 1; i < lines.Count; i++)
                {
                    string[] fields = splitRecord(lines[i]);
                    string objectName = makeObject(columns, fields, objectDirectory, i, fileName);
                    string metaName = objectName + ".xml";
                    writeMetadata(Path.Combine(outputDirectory, metaName), columns, fields);
                    fileList.Add(new KeyValuePair<string, string>(objectName, metaName));
                }
            }
            catch (DelimitedTextException dte)
            {
                writeErrorLog(fileName, outputDirectory, dte.Message);
                throw;
            }
            writeFileList(outputDirectory, fileList);
        }

        /// <summary>
        /// A document (also picture cube or postcard) from its page file: writes the pages' metadata
        /// files, the file list, index.cpd and the document's index.cpd.desc to outputDirectory.
        /// </summary>
        public static void ProcessDelimitedDocument(string fileName, string maps, string types, string outputDirectory, string objectDirectory, bool isUtf8)
        {
            processCompoundObject(fileName, maps, types, outputDirectory, objectDirectory, isUtf8, false);
        }

        /// <summary>
        /// A monograph from its page file: as ProcessDelimitedDocument, with the sections of the
        /// first structure column written as nodes of index.cpd.
        /// </summary>
        public static void ProcessDelimitedMonograph(string fileName, string maps, string types, string outputDirectory, string objectDirectory, bool isUtf8)
        {
            processCompoundObject(fileName, maps, types, outputDirectory, objectDirectory, isUtf8, true);
        }

        /// <summary>
        /// Puts the text of an error code into message (at most maxLength - 1 characters).
        /// </summary>
        public static int getError(int code, StringBuilder message, int maxLength)
        {
            string text;
            switch ((DelimitedTextException.ErrorMessage)code)
            {
                case DelimitedTextException.ErrorMessage.NoError:
                    text = "No error.";
                    break;
                case DelimitedTextException.ErrorMessage.DelimitedTextPageDoesNotExist:
                    text = "A page named in the tab-delimited file was not imported.";
                    break;
                case DelimitedTextException.ErrorMessage.FileNotFound:
                    text = "The tab-delimited file does not exist.";
                    break;
                case DelimitedTextException.ErrorMessage.NoHeader:
                    text = "The tab-delimited file is empty; its first line must name the fields.";
                    break;
                case DelimitedTextException.ErrorMessage.MapMismatch:
                    text = "The field mapping does not match the columns of the tab-delimited file.";
                    break;
                case DelimitedTextException.ErrorMessage.ObjectFileNotFound:
                    text = "An object file named in the tab-delimited file does not exist.";
                    break;
                case DelimitedTextException.ErrorMessage.ObjectFileMissing:
                    text = "A record of the tab-delimited file names no object file or URL.";
                    break;
                case DelimitedTextException.ErrorMessage.NoPages:
                    text = "The tab-delimited file has no page records before the compound object record.";
                    break;
                case DelimitedTextException.ErrorMessage.MonographColumnsMissing:
                    text = "A monograph tab-delimited file must start with the section and page title columns.";
                    break;
                case DelimitedTextException.ErrorMessage.EndOfFile:
                    text = "The tab-delimited file has no more records.";
                    break;
                default:
                    text = string.Format("Tab-delimited import error {0}.", code);
                    break;
            }
            if (null != message)
            {
                message.Length = 0;
                message.Append(text.Length < maxLength ? text : text.Substring(0, Math.Max(0, maxLength - 1)));
            }
            return code;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The maps and types of the columns, and which column holds the object.
        /// </summary>
        private class Columns
        {
            public readonly string[] Maps;
            public readonly string[] Types;
            /// <summary>
            /// Structure columns in front of the mapped ones (monograph files).
            /// </summary>
            public readonly int Offset;
            public readonly int ObjectColumn = -1;
            public readonly bool ObjectIsUrl;
            public readonly bool NoObject;

            public Columns(string maps, string types, int columnCount)
            {
                Maps = split(maps);
                Types = split(types);
                int mapped = Maps.Length;
                while (mapped > 0 && ("CISONULL" == Maps[mapped - 1] || "cdmNull" == typeAt(mapped - 1)))
                {
                    // the markers of an import without object files are no columns
                    NoObject = true;
                    mapped--;
                }
                Offset = Math.Max(0, columnCount - mapped);
                if (mapped > columnCount || Offset > MonographStructureColumns)
                {
                    throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.MapMismatch);
                }
                for (int i = 0; i < mapped && !NoObject; i++)
                {
                    if ("CISOFILENAME" == Maps[i] || "cdmFile" == typeAt(i))
                    {
                        ObjectColumn = i;
                        break;
                    }
                    if ("CISOURL" == Maps[i] || "cdmURL" == typeAt(i))
                    {
                        ObjectColumn = i;
                        ObjectIsUrl = true;
                        break;
                    }
                }
                if (-1 == ObjectColumn)
                {
                    NoObject = true;
                }
            }

            public string typeAt(int i)
            {
                return i < Types.Length ? Types[i] : "text";
            }

            /// <summary>
            /// True for a column that holds a metadata field.
            /// </summary>
            public bool IsField(int i)
            {
                string nick = Maps[i];
                return !(string.IsNullOrEmpty(nick) || i == ObjectColumn || "NULL_TYPE" == nick || "CISONULL" == nick ||
                         "CISOFILENAME" == nick || "CISOURL" == nick);
            }

            private static string[] split(string list)
            {
                if (string.IsNullOrEmpty(list))
                {
                    return new string[0];
                }
                return list.Split(new char[] { '\t' });
            }
        }

        private static void processCompoundObject(string fileName, string maps, string types, string outputDirectory, string objectDirectory, bool isUtf8, bool monograph)
        {
            List<string> lines = readLines(fileName, isUtf8);
            int columnCount = headerLength(lines);
            Columns columns = new Columns(maps, types, columnCount);
            if (monograph && columns.Offset != MonographStructureColumns)
            {
                throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.MonographColumnsMissing);
            }
            // header, at least one page, then the compound object's own record
            if (lines.Count < 3)
            {
                throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.NoPages);
            }
            List<KeyValuePair<string, string>> fileList = new List<KeyValuePair<string, string>>();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;
            try
            {
                using (XmlWriter index = XmlWriter.Create(Path.Combine(outputDirectory, DocumentIndexName), settings))
                {
                    index.WriteStartElement("cpd");
                    index.WriteElementString("type", monograph ? "Monograph" : "Document");
                    if (monograph)
                    {
                        index.WriteStartElement("node");
                        index.WriteElementString("nodetitle", "");
                    }
                    List<string> openSections = new List<string>();
                    for (int i = 1; i < lines.Count - 1; i++)
                    {
                        string[] fields = splitRecord(lines[i]);
                        string pageTitle = null;
                        if (monograph)
                        {
                            moveToSection(index, openSections, fieldAt(fields, 0));
                            pageTitle = fieldAt(fields, 1);
                        }
                        string objectName = makeObject(columns, fields, objectDirectory, i, fileName);
                        string metaName = objectName + ".xml";
                        string title = writeMetadata(Path.Combine(outputDirectory, metaName), columns, fields);
                        fileList.Add(new KeyValuePair<string, string>(objectName, metaName));

                        // The page file is named as its metadata file, the name the item maps of
                        // the imported pages are matched on.
                        index.WriteStartElement("page");
                        index.WriteElementString("pagetitle", string.IsNullOrEmpty(pageTitle) ? title : pageTitle);
                        index.WriteElementString("pagefile", metaName);
                        index.WriteElementString("pageptr", "+");
                        index.WriteEndElement();
                    }
                    if (monograph)
                    {
                        moveToSection(index, openSections, "");
                        index.WriteEndElement();
                    }
                    index.WriteEndElement();
                }
                writeMetadata(Path.Combine(outputDirectory, DocumentMetadataName), columns, splitRecord(lines[lines.Count - 1]));
            }
            catch (DelimitedTextException dte)
            {
                writeErrorLog(fileName, outputDirectory, dte.Message);
                throw;
            }
            writeFileList(outputDirectory, fileList);
        }

        /// <summary>
        /// Closes and opens monograph nodes so that the writer stands in the section path.
        /// </summary>
        private static void moveToSection(XmlWriter index, List<string> openSections, string path)
        {
            List<string> sections = new List<string>();
            foreach (string section in path.Split('/'))
            {
                if (section.Trim().Length > 0)
                {
                    sections.Add(section.Trim());
                }
            }
            int common = 0;
            while (common < openSections.Count && common < sections.Count && openSections[common] == sections[common])
            {
                common++;
            }
            while (openSections.Count > common)
            {
                index.WriteEndElement();
                openSections.RemoveAt(openSections.Count - 1);
            }
            for (int i = common; i < sections.Count; i++)
            {
                index.WriteStartElement("node");
                index.WriteElementString("nodetitle", sections[i]);
                openSections.Add(sections[i]);
            }
        }

        /// <summary>
        /// Finds or makes the object file of a record and returns its name in objectDirectory.
        /// </summary>
        private static string makeObject(Columns columns, string[] fields, string objectDirectory, int record, string fileName)
        {
            string value = columns.NoObject ? null : fieldAt(fields, columns.ObjectColumn + columns.Offset).Trim(p_CharsToTrim);
            if (!columns.NoObject && !columns.ObjectIsUrl)
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.ObjectFileMissing);
                }
                string objectName = Path.GetFileName(value);
                if (!File.Exists(Path.Combine(objectDirectory, objectName)))
                {
                    Trace.WriteLineIf(tsDelimitedImport.TraceError, string.Format("DelimitedImport: object file {0} of record {1} not found in {2}", objectName, record, objectDirectory));
                    throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.ObjectFileNotFound);
                }
                return objectName;
            }
            if (columns.ObjectIsUrl && string.IsNullOrEmpty(value))
            {
                throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.ObjectFileMissing);
            }
            // URL and file-less records get a shortcut named after the delimited file and record
            string shortcut = string.Format("{0}_{1:D5}.url", Path.GetFileNameWithoutExtension(fileName), record);
            cdmUrl.CreateUrlFile(columns.NoObject ? "about:blank" : value, Path.Combine(objectDirectory, shortcut));
            return shortcut;
        }

        /// <summary>
        /// Writes a record's mapped fields as an item metadata file; returns the title field's value.
        /// </summary>
        private static string writeMetadata(string metaFile, Columns columns, string[] fields)
        {
            string title = "";
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(metaFile, settings))
            {
                writer.WriteStartElement("itemmetadata");
                for (int i = 0; i < columns.Maps.Length; i++)
                {
                    if (!columns.IsField(i))
                    {
                        continue;
                    }
                    string value = fieldAt(fields, i + columns.Offset);
                    if ("title" == columns.Maps[i])
                    {
                        title = value;
                    }
                    // the item reader unescapes field text, so markup in the data is kept as text
                    writer.WriteElementString(columns.Maps[i], CONTENTdmWebAccess.EscapeXml(value));
                }
                writer.WriteEndElement();
            }
            return title;
        }

        private static void writeFileList(string outputDirectory, List<KeyValuePair<string, string>> fileList)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(Path.Combine(outputDirectory, FileListName), settings))
            {
                foreach (KeyValuePair<string, string> entry in fileList)
                {
                    writer.WriteStartElement("item");
                    writer.WriteElementString("object", entry.Key);
                    writer.WriteElementString("meta", entry.Value);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the message to &lt;file name&gt;_errors.log in the output folder, where
        /// DelimitedTextException looks for it.
        /// </summary>
        private static void writeErrorLog(string fileName, string outputDirectory, string message)
        {
            try
            {
                string log = Path.Combine(outputDirectory, string.Format("{0}_errors.log", Path.GetFileNameWithoutExtension(fileName)));
                File.WriteAllText(log, message + Environment.NewLine);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private static List<string> readLines(string fileName, bool isUtf8)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(string.Format(Resources.ErrorMessages.FileNotFound, fileName), fileName);
            }
            Encoding encoding = isUtf8 ? Encoding.UTF8 : Encoding.Default;
            List<string> lines = new List<string>(File.ReadAllLines(fileName, encoding));
            // trailing blank lines are no records
            while (lines.Count > 0 && 0 == lines[lines.Count - 1].Trim().Length)
            {
                lines.RemoveAt(lines.Count - 1);
            }
            return lines;
        }

        private static int headerLength(List<string> lines)
        {
            if (0 == lines.Count)
            {
                throw new DelimitedTextException((int)DelimitedTextException.ErrorMessage.NoHeader);
            }
            return splitRecord(lines[0]).Length;
        }

        /// <summary>
        /// Splits a record into its fields, removing the quotes around quoted fields.
        /// </summary>
        private static string[] splitRecord(string line)
        {
            string[] fields = line.TrimEnd('\r', '\n').Split(p_Delimiter);
            for (int i = 0; i < fields.Length; i++)
            {
                string field = fields[i];
                if (field.Length >= 2 && field[0] == '"' && field[field.Length - 1] == '"')
                {
                    fields[i] = field.Substring(1, field.Length - 2).Replace("\"\"", "\"");
                }
            }
            return fields;
        }

        private static string fieldAt(string[] fields, int index)
        {
            return index >= 0 && index < fields.Length ? fields[index] : "";
        }

        #endregion
    }

    /// <summary>
    /// Codes of the tab-delimited import errors; DelimitedImport.getError gives their text.
    /// </summary>
    public partial class DelimitedTextException
    {
        public enum ErrorMessage
        {
            NoError = 0,
            DelimitedTextPageDoesNotExist = 1,
            FileNotFound = 2,
            NoHeader = 3,
            MapMismatch = 4,
            ObjectFileNotFound = 5,
            ObjectFileMissing = 6,
            NoPages = 7,
            MonographColumnsMissing = 8,
            EndOfFile = 46
        }
    }
}
