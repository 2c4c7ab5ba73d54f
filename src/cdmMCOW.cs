using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Web;

namespace SOLRINOR
{
    /// <summary>
    /// CONTENTdm Multiple Compoung Object Wizard.  This class has the ability to create any set of Pending Compound
    /// Objects and then upload them e masse.
    /// </summary>
    [Serializable()]
    public sealed class cdmMCOW : CONTENTdm.Interfaces.ISummaryInterface
    {
        /// <summary>
        /// The file sits in the profile location, so every profile keeps one queue and each save
        /// replaces the whole file.
        /// </summary>
        private const String MCOWFileName = "mcow.xml";
        private const String MCOWFileVersion = "1.0";
        /// <summary>
        /// This is the queue order, which is both the build order and the order written to disk.
        /// </summary>
        private List<cdmPendingCompoundObject> p_PendingCompoundObjects = new List<cdmPendingCompoundObject>();
        private List<String> p_Errors;
        private List<String> p_Warnings;
        private List<String> p_Summary;
        private String[] p_FieldMaps;
        private String[] p_FieldTypes;
        private String[] p_DelimitedFields;
        private String p_MetadataTitleNickName = "title";
        private static TraceSwitch tsPerformance = new TraceSwitch("tsPerformance", "Trace switch to turn on performance testing");

        //Constructor
        public cdmMCOW()
        {
            p_Errors = new List<String>();
            p_Warnings = new List<String>();
            p_Summary = new List<String>();
        }

        #region Public Methods
        /// <summary>
        /// Gets a collection of pending compound objects
        /// </summary>
        public cdmPendingCompoundObject[] PendingCompoundObjects
        {
            get
            {
                // A copy is returned, so callers can loop over it while RemoveDocument changes the
                // list, as BuildCompoundObjects does.
                return p_PendingCompoundObjects.ToArray();
            }
        }

        /// <summary>
        /// This field represents the delimited to field mapping for compound objects that are either loaded or created
        /// programmatically.  Typically, this is set at the time delimited text is read in in step 2.
        /// </summary>
        public String[] FieldMaps
        {
            get
            {
                return p_FieldMaps;
            }
            set
            {
                p_FieldMaps = value;
            }
        }

        /// <summary>
        /// This array contains the types for the delimited to field mapping for compound objects that are either loaded or created
        /// programmatically.  Typically, this is set at the time delimited text is read in in step 2.
        /// It represents an string array of the enum [Sandboxes/GeneralCompound/PendingCompoundObject.DelimitedDataTypes]
        /// </summary>
        public String[] FieldTypes
        {
            get
            {
                return p_FieldTypes;
            }
            set
            {
                p_FieldTypes = value;
            }
        }

        /// <summary>
        /// Gets/sets the full data cells imported from the delimited text input
        /// </summary>
        public String[] DelimitedFields
        {
            get
            {
                return p_DelimitedFields;
            }
            set
            {
                p_DelimitedFields = value;
            }
        }

        /// <summary>
        /// The field from the delimited input that will be used as the title for the CONTENTdm Pending COmpound Objects
        /// </summary>
        public String MetadataTitleNickName
        {
            get
            {
                return p_MetadataTitleNickName;
            }
            set
            {
                p_MetadataTitleNickName = value;
            }
        }

        /// <summary>
        /// Gets the errors collected during the last build
        /// </summary>
        public String[] Errors
        {
            get
            {
                return p_Errors.ToArray();
            }
        }

        /// <summary>
        /// Gets the warnings collected during the last build
        /// </summary>
        public String[] Warnings
        {
            get
            {
                return p_Warnings.ToArray();
            }
        }

        /// <summary>
        /// Gets the summary lines of the last build
        /// </summary>
        public String[] Summary
        {
            get
            {
                return p_Summary.ToArray();
            }
        }

        /// <summary>
        ///  Assigns the titles for Pending Compound Objects from the deimited input file field that is mapped to CONTENTdm's Title field.  The user's
        ///  selected field for title is mapped to the "title" CONTENTdm field.  The title is selected by the delimited field's header nickname.
        /// </summary>
        /// <param name="cpd">Pending Compound Object to assign a title to</param>
        public void AssignTitleFromDelimited(cdmPendingCompoundObject cpd)
        {
            if (cpd == null)
                throw (new ArgumentNullException());

            // Several delimited columns may map to the title nickname, so every matching column
            // index is collected.
            List<int> titleIndexs = new List<int>();

            //return early if there is no designated title field
            if (MetadataTitleNickName == null)
                return;
            if (FieldMaps == null)
                return;

            int index = 0;
            // The index counts every column, including unmatched ones, so it stays in step with
            // the delimited column positions.
            foreach (String fieldMap in FieldMaps)
            {
                if (fieldMap == MetadataTitleNickName)
                    titleIndexs.Add(index);
                ++index;
            }

            cpd.AssignTitleFromDelimited(titleIndexs.ToArray());
        }

        /// <summary>
        /// Adds a document to the MCOW, it will read IDs from Pending Compound Object
        /// </summary>
        /// <param name="cpdObject">Pending CompoundObject to be added</param>
        public void AddDocument(cdmPendingCompoundObject cpdObject)
        {
            // Every queue change is written to disk at once, so the queue survives a crash between
            // sessions.
            p_PendingCompoundObjects.Add(cpdObject);
            saveMCOW();
        }

        /// <summary>
        /// Adds a document to the MCOW, will optionally save to disk if save flag is true
        /// Pending Comound Object
        /// </summary>
        /// <param name="cpdObject"></param>
        /// <param name="save"></param>
        public void AddDocument(cdmPendingCompoundObject cpdObject, bool save)
        {
            // Pass false when adding many objects in a row, as LoadMCOW does, so the file is not
            // rewritten once per object.
            p_PendingCompoundObjects.Add(cpdObject);
            if (save)
                saveMCOW();
        }

        /// <summary>
        /// Adds a collection of documents to the MCOW, it will read IDs from Pending Compound Object
        /// </summary>
        /// <param name="cpdObject">A collection of Pending CompoundObjects to be added</param>
        public void AddDocument(cdmPendingCompoundObject[] cpdObject)
        {
            // The file is saved once after the whole batch, not once per object.
            foreach (cdmPendingCompoundObject item in cpdObject)
            {
                p_PendingCompoundObjects.Add(item);
            }
            saveMCOW();
        }

        /// <summary>
        /// Removes a document from the MCOW, it will read IDs from Pending Comound Object
        /// Use to remove documents from the MCOW
        /// </summary>
        /// <param name="cpdObject"></param>
        public void RemoveDocument(cdmPendingCompoundObject cpdObject)
        {
            // Removing an object that is not queued changes nothing, but the file is still
            // rewritten.
            p_PendingCompoundObjects.Remove(cpdObject);
            saveMCOW();
        }

        /// <summary>
        /// Save all Pending Compound Objects to an XML file
        /// </summary>
        public void saveMCOW()
        {
            String outputFileName = Path.Combine(cdmProfile.Instance.ProfileLocation, MCOWFileName);
            // Opening the writer truncates the file at once, so an exception after this point
            // leaves a partial or empty queue file behind.
            XmlTextWriter xmlWriter = new XmlTextWriter(outputFileName, null);
            try
            {
                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartDocument(false);
                xmlWriter.WriteComment("Write MCOW settings");
                xmlWriter.WriteStartElement("mcow");
                xmlWriter.WriteElementString("version", MCOWFileVersion);
                // Save information regarding each compound object
                foreach (cdmPendingCompoundObject item in PendingCompoundObjects)
                {
                    xmlWriter.WriteStartElement("compoundobject");
                    item.SaveCompoundObjectInfoXML(xmlWriter);
                    xmlWriter.WriteEndElement();
                }
                // Nicknames and types are written as two parallel tab-joined lists, and LoadMCOW
                // splits both on tabs.
                if (FieldMaps != null)
                {
                    StringBuilder sbNickNames = new StringBuilder(2048);
                    StringBuilder sbTypes = new StringBuilder(2048);
                    // The loop runs over FieldTypes, so FieldMaps must be at least as long as
                    // FieldTypes and FieldTypes must be set whenever FieldMaps is.
                    for (int i = 0; i < this.FieldTypes.Length; i++)
                    {
                        sbNickNames.Append(FieldMaps[i]);
                        sbNickNames.Append('\t');
                        sbTypes.Append(FieldTypes[i]);
                        // Each entry gets a trailing tab, so two maps give "a\tb\t", and LoadMCOW
                        // drops that last tab before splitting.
                        sbTypes.Append('\t');
                    }
                    xmlWriter.WriteElementString("nicknames", sbNickNames.ToString());
                    xmlWriter.WriteElementString("types", sbTypes.ToString());
                }
                xmlWriter.WriteEndElement();
                xmlWriter.Flush();
            }
            finally 
            {
                xmlWriter.Close();
            }
            return;
        }

        /// <summary>
        /// Load an MCOW from CONTENTdm Profile Xml Settings
        /// </summary>
        /// <returns>cdmMCOW object loaded with the prvious saved setting, or an empty cdmMCOW if not previous sesstion is stored</returns>
        public static cdmMCOW LoadMCOW()
        {
            cdmMCOW settings = new cdmMCOW();
            String inputFile = Path.Combine(cdmProfile.Instance.ProfileLocation, MCOWFileName);
            // With no saved file, an empty queue with no field maps is returned.
            if (!File.Exists(inputFile))
                return settings;

            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            xmlSettings.IgnoreWhitespace = true;
            xmlSettings.IgnoreComments = true;
            XmlReader rtextReader = null;
            cdmPendingCompoundObject cpd = null;
            try
            {
                rtextReader = XmlReader.Create(inputFile, xmlSettings);

                while (rtextReader.Read())
                {
                    // Only start elements are handled; a case that reads content moves the reader
                    // past it before the next Read.
                    if (rtextReader.IsStartElement())
                    {
                        String localName = rtextReader.Name;

                        switch (localName)
                        {
                            case "compoundobject":
                                // Each compound object reads only its own subtree, so its unknown
                                // child elements are never seen by this switch.
                                XmlReader subRead = rtextReader.ReadSubtree();
                                cpd = new cdmPendingCompoundObject(subRead);
                                // Objects are added without saving, so loading never rewrites the
                                // file it is reading.
                                settings.AddDocument(cpd, false);
                                break;
                            case "version":
                                // Not used currently
                                rtextReader.ReadString();
                                break;
                            case "nicknames":
                                String buffer = rtextReader.ReadString();
                                // The trailing tab written after the last entry is dropped, so the
                                // loaded array is as long as the saved list.
                                if (buffer.EndsWith("\t"))
                                    buffer = buffer.Substring(0, buffer.Length - 1);
                                settings.FieldMaps = buffer.Split('\t');
                                break;
                            case "types":
                                buffer = rtextReader.ReadString();
                                if (buffer.EndsWith("\t"))
                                    buffer = buffer.Substring(0, buffer.Length - 1);
                                settings.FieldTypes = buffer.Split('\t');
                                break;
                            default:
                                continue;
                        }
                    }
                }
            }//try
            catch (System.Xml.XmlException) 
            {
                // Malformed XML goes to the caller; only a missing file is swallowed below.
                throw;
            }
            catch (System.IO.FileNotFoundException) 
            {
                //The FileNotFoundException is not necessary an error, sometimes the file needs
                // to be created.  The Catch's purpose is to not allow the error to propagate up.
            }
            finally
            {
                if (rtextReader != null)
                    rtextReader.Close();
            }

            return settings;
        }

        /// <summary>
        /// Attempts to build every pending compound object in the list
        /// </summary>
        public void BuildCompoundObjects(object progress)
        {
            IAsyncResult async;
            cdmCompoundObject cpd = null;
            bool userAbort = false;
            DialogProgressCompoundObjects dlgProgress = (DialogProgressCompoundObjects)progress;
            int totalProcessed = 0;
            // The total is taken before the loop, because each object that builds is removed from
            // the queue.
            int totaltobeProcessed = this.PendingCompoundObjects.Length;

            // Errors, warnings and summary describe only the latest build.
            p_Errors.Clear();
            p_Warnings.Clear();
            p_Summary.Clear();

            // Create a stop watch to time of long performance occurances
            Stopwatch stopWatch = new Stopwatch();
            // The stopwatch runs only when the performance trace switch is on, and only then is
            // its time logged.
            if (tsPerformance.TraceInfo)
                stopWatch.Start();

            String fieldMap = "";
            String FieldType = "";
            int i = 0;
            // The maps are joined with tabs and the trailing tab is trimmed, so "a","b" becomes
            // "a\tb". With no maps, empty strings are passed.
            if (FieldMaps != null)
            {
                foreach (String item in FieldMaps)
                {
                    fieldMap += item + '\t';
                    // FieldTypes is indexed alongside FieldMaps, so it must be at least as long.
                    FieldType += this.FieldTypes[i] + '\t';
                    ++i;
                }
                // Truncate the additional tags at the end
                FieldType = FieldType.Substring(0, FieldType.Length - 1);
                fieldMap = fieldMap.Substring(0, fieldMap.Length - 1);
            }
            // The loop runs over the array copy, so removing a built object inside it does not
            // disturb the loop.
            foreach (cdmPendingCompoundObject mpending in PendingCompoundObjects)
            {
                try
                {
                    async = mpending.BeginCreateDocument(null, fieldMap, FieldType, dlgProgress);
                    // Each object is started and then waited on at once, so objects build one
                    // after another.
                    cpd = mpending.EndCreateDocument(async);
                    cdmProfile.Instance.WorkspaceItems.AddItem(cpd);
                    p_Warnings.AddRange(mpending.BuildWarnings);
                    p_Errors.AddRange(mpending.BuildErrors);
                    p_Summary.Add(string.Format(Resources.ApplicationStrings.AddedCompoundObject, mpending.CompoundObjectType, mpending.Title));
                    // Only objects that built are removed and saved out; a failed object stays
                    // queued for another try.
                    this.RemoveDocument(mpending);
                    ++totalProcessed;
                }
                catch (AbortOperationException)
                {
                    p_Errors.AddRange(mpending.BuildErrors);
                }
                catch (System.IO.InvalidDataException invdata)
                {
                    p_Errors.Add(invdata.Message);
                }
                catch (System.IO.FileNotFoundException fnf)
                {
                    p_Errors.Add(fnf.Message);
                }
                catch (System.IO.DirectoryNotFoundException dnf)
                {
                    p_Errors.Add(dnf.Message);
                }
                catch (CaldaLix.ImageLibraryException imgLibA)
                {
                    p_Errors.Add(imgLibA.Message);
                }
                catch (System.IO.IOException imgOpen)
                {
                    p_Errors.Add(imgOpen.Message);
                }
                catch (OCLC.PDFWrapper.PdfLibraryException pdfLibA)
                {
                    p_Errors.Add(pdfLibA.Message);
                }
                catch (DelimitedTextException txtExc)
                {
                    p_Errors.Add(txtExc.Message);
                }
                catch (CompoundObjectException cptExc)
                {
                    p_Errors.Add(cptExc.Message);
                }
                catch (ArgumentNullException anexc)
                {
                    p_Errors.Add(anexc.Message);
                }
                catch (OCRLibraryException ocr)
                {
                    p_Errors.Add(ocr.Message);
                }
                catch (ApplicationException appexc)
                {
                    p_Errors.Add(appexc.Message);
                }
                catch (System.Xml.XmlException xmlexc)
                {
                    p_Errors.Add(string.Format(Resources.ErrorMessages.ImportXMLException,
                        mpending.Title, xmlexc.Message));
                }
                catch (ArgumentOutOfRangeException rangexc)
                {
                    p_Errors.Add(rangexc.Message);
                }
                // Check to see if the user wishes to abort the operation
                userAbort = dlgProgress.UpdateProgressCpds();
                if (userAbort)
                    break;
            }

            // Build summary string
            p_Summary.Insert(0, string.Format(Resources.ApplicationStrings.AddedCompoundObjectSummary, totalProcessed, totaltobeProcessed));

            if (tsPerformance.TraceInfo)
            {
                stopWatch.Stop();
                PerformanceTextTraceListener perfTrace = new PerformanceTextTraceListener("performanceLog.txt");
                // The listener is attached only around this one write, so other trace output does
                // not go into the performance log.
                Trace.Listeners.Add(perfTrace);
                object[] logVariables = { "Multiple Compound Object Import", totalProcessed, stopWatch.ElapsedMilliseconds};
                Trace.WriteLine(logVariables);
                Trace.Listeners.Remove(perfTrace);
            }

            return;
        }
        #endregion
    }
}
