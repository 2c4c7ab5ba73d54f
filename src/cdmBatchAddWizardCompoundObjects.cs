/*
 * Holds the page-title, transcript, PDF and object-type settings that the compound-object wizard
 * pages fill in, and turns them into lines of the finish-page summary. Derived wizards call
 * checkCPD for a queued object. It runs a fixed series of checks and appends each returned message
 * to the inherited p_Errors or p_Warnings lists, so one object can add several entries.
 * GetNumberOfPagesForCpd is static and counts the pages a folder would give, checking the path
 * before counting. Only PageTranscriptDirectory and PageSequenceRoot do more in their setters than
 * store the value.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    /// <summary>
    /// Base of the three compound-object wizards (single object, directory structure, object
    /// list): the page settings the compound-object pages read and write, the shared parts of
    /// the finish-page summary and the checks of a queued object.
    /// </summary>
    public abstract class cdmBatchAddWizardCompoundObjects : cdmBatchAddWizardBaseClass
    {
        /// <summary>
        /// How page titles are made: from the file names, as a numbered sequence, or from the
        /// tab-delimited file. The names are stored in the profile.
        /// </summary>
        public enum EnumPageTitles { Filenames, Sequence, Delimited }

        protected static TraceSwitch tsBatchAddCO = new TraceSwitch("BatchAddCompoundObjects", "Compound object wizards");

        /// <summary>
        /// Left at the enum's default value until a page, such as the object-list start page, sets
        /// it.
        /// </summary>
        private cdmCompoundObject.CompoundObjectType p_CompoundObjectType;
        private EnumPageTitles p_PageTitles;
        private cdmItem.EnumPageTranscripts p_PageTranscripts;
        private bool p_CreatePDF;
        /// <summary>
        /// Starts empty and cannot become null through the setter, so the summary formats it as
        /// empty text at worst.
        /// </summary>
        private string p_PageSequenceRoot = string.Empty;
        /// <summary>
        /// First number of a sequence of page titles; it starts at 1 and is unsigned, so a negative
        /// start cannot be stored.
        /// </summary>
        private uint p_PageSequenceStart = 1;
        /// <summary>
        /// Null until set; the setter accepts null and empty without a folder check.
        /// </summary>
        private string p_PageTranscriptDirectory;
        private bool p_PageIgnorePrefix;

        protected cdmBatchAddWizardCompoundObjects(cdmProfile prof, Form parent)
            : base(prof, parent)
        {
        }

        public virtual cdmCompoundObject.CompoundObjectType CompoundObjectType
        {
            get
            {
                return p_CompoundObjectType;
            }
            set
            {
                p_CompoundObjectType = value;
            }
        }

        public virtual EnumPageTitles PageTitles
        {
            get
            {
                return p_PageTitles;
            }
            set
            {
                p_PageTitles = value;
            }
        }

        public virtual cdmItem.EnumPageTranscripts PageTranscripts
        {
            get
            {
                return p_PageTranscripts;
            }
            set
            {
                p_PageTranscripts = value;
            }
        }

        public virtual bool CreatePDF
        {
            get
            {
                return p_CreatePDF;
            }
            set
            {
                p_CreatePDF = value;
            }
        }

        public virtual string PageSequenceRoot
        {
            get
            {
                return p_PageSequenceRoot;
            }
            set
            {
                p_PageSequenceRoot = value ?? string.Empty;
            }
        }

        public virtual uint PageSequenceStart
        {
            get
            {
                return p_PageSequenceStart;
            }
            set
            {
                p_PageSequenceStart = value;
            }
        }

        /// <summary>
        /// Folder of the page transcripts. Empty means none chosen; a folder that does not exist
        /// throws DirectoryNotFoundException.
        /// </summary>
        public virtual string PageTranscriptDirectory
        {
            get
            {
                return p_PageTranscriptDirectory;
            }
            set
            {
                // The existence test is skipped for null or empty, so clearing the choice never
                // throws; a rejected value leaves the old one stored.
                if (!string.IsNullOrEmpty(value) && !Directory.Exists(value))
                {
                    throw new DirectoryNotFoundException(string.Format(ErrorMessages.DirectoryNotFound, value));
                }
                p_PageTranscriptDirectory = value;
            }
        }

        public virtual bool PageIgnorePrefix
        {
            get
            {
                return p_PageIgnorePrefix;
            }
            set
            {
                p_PageIgnorePrefix = value;
            }
        }

        /// <summary>
        /// Number of pages a compound object made from the folder will have: every non-hidden file
        /// below it for a monograph (pages sit in node folders), else the non-hidden files in it.
        /// </summary>
        public static int GetNumberOfPagesForCpd(cdmCompoundObject.CompoundObjectType type, string dir)
        {
            // A null or empty path fails before the type is looked at, with a different message
            // than a folder that does not exist.
            if (string.IsNullOrEmpty(dir))
            {
                throw new DirectoryNotFoundException(ErrorMessages.DirectoryNotSpecified);
            }
            if (cdmCompoundObject.CompoundObjectType.Monograph == type)
            {
                // The folder is tested for existence here for monographs only; other types go
                // straight to the file count.
                if (!Directory.Exists(dir))
                {
                    throw new DirectoryNotFoundException(string.Format(ErrorMessages.DirectoryNotFound, dir));
                }
                return cdmMonograph.GetNumberOfFilesInDirectory(dir);
            }
            return cdmFileType.GetNonHiddenFiles(dir, false);
        }

        /// <summary>
        /// Summary lines on the archival (full resolution) files and display images.
        /// </summary>
        protected string GetSummaryFullResolution()
        {
            if (Profile.ArchiveFileManager.Enabled)
            {
                if (!UseArchiveAsDisplay)
                {
                    return ApplicationStrings.SummaryNoArchiveFileManager;
                }
                if (AutoGenerateDerivative)
                {
                    return string.Format(ApplicationStrings.SummaryArchiveFileManagerAutoGenerate, Environment.NewLine);
                }
                return string.Format(ApplicationStrings.SummaryArchiveFileManagerNoAutoGenerate, FullResDisplayDirectory, Environment.NewLine);
            }
            if (AutoGenerateDerivative)
            {
                return ApplicationStrings.SummaryAutoGenerateDisplayNoArchive;
            }
            return string.Empty;
        }

        /// <summary>
        /// Summary lines on page titles, transcripts and the printable PDF.
        /// </summary>
        protected string GetSummaryPageInformation()
        {
            StringBuilder bldr = new StringBuilder(256);
            switch (PageTitles)
            {
                case EnumPageTitles.Sequence:
                    // With root "Page " and start 5 this writes "Page titles: Page 5, Page 6,
                    // ...". In an unchecked context a start of uint.MaxValue shows 0 as the second
                    // number.
                    bldr.AppendLine(string.Format("Page titles: {0}{1}, {0}{2}, ...", PageSequenceRoot, PageSequenceStart, PageSequenceStart + 1));
                    break;
                case EnumPageTitles.Delimited:
                    bldr.AppendLine("Page titles: from the tab-delimited file");
                    break;
                // Filenames and any other value land here; PageIgnorePrefix only changes the text
                // in this case.
                default:
                    bldr.AppendLine(PageIgnorePrefix
                        ? "Page titles: file names without their prefix"
                        : "Page titles: file names");
                    break;
            }
            switch (PageTranscripts)
            {
                case cdmItem.EnumPageTranscripts.Directory:
                    bldr.AppendLine(string.Format("Page transcripts: from {0}", PageTranscriptDirectory));
                    break;
                case cdmItem.EnumPageTranscripts.OCR:
                    bldr.AppendLine("Page transcripts: by OCR");
                    break;
                // Any transcript setting other than Directory and OCR is reported as none.
                default:
                    bldr.AppendLine("Page transcripts: none");
                    break;
            }
            if (CreatePDF)
            {
                // Append rather than AppendLine, so the text ends with the PDF sentence when there
                // is one and with a line break otherwise.
                bldr.Append("A printable PDF is created.");
            }
            return bldr.ToString();
        }

        /// <summary>
        /// Checks a queued object as the compound-object queue does and adds what it finds to
        /// the errors and warnings of this run.
        /// </summary>
        protected void checkCPD(cdmPendingCompoundObject cpd)
        {
            // The maximum-pages warning is checked only when the scan folder check returns no
            // error and the folder exists, so a missing folder gives one error and no warning.
            string result = cpd.CheckScanDirectory();
            if (!string.IsNullOrEmpty(result))
            {
                p_Errors.Add(result);
            }
            else if (null != cpd.ScanDirectory && Directory.Exists(cpd.ScanDirectory))
            {
                result = cpd.CheckWarningMaximumNumberOfPages();
                if (!string.IsNullOrEmpty(result))
                {
                    p_Warnings.Add(result);
                }
            }

            // A warning is looked for only when the matching error check returns empty, so each of
            // these checks adds at most one entry.
            result = cpd.CheckTranscriptDirectory();
            if (!string.IsNullOrEmpty(result))
            {
                p_Errors.Add(result);
            }
            else
            {
                result = cpd.CheckWarningsTranscriptDirectory();
                if (!string.IsNullOrEmpty(result))
                {
                    p_Warnings.Add(result);
                }
            }

            result = cpd.CheckFullResolutionDisplayDirectory();
            if (!string.IsNullOrEmpty(result))
            {
                p_Errors.Add(result);
            }
            else
            {
                result = cpd.CheckWarningsFullResolutionDisplayDirectory();
                if (!string.IsNullOrEmpty(result))
                {
                    p_Warnings.Add(result);
                }
            }

            // The delimited field names are read through cdmProfile.Instance and shared by both
            // metadata checks below.
            string[] delimitedFields = cdmProfile.Instance.MCOW.DelimitedFields;
            // Each metadata check has its own try, so a DelimitedTextException in the page
            // metadata still lets the document metadata be checked. The exception message becomes
            // an error instead of stopping the run.
            try
            {
                result = cpd.CheckPageMetadata(delimitedFields);
                if (!string.IsNullOrEmpty(result))
                {
                    p_Errors.Add(result);
                }
            }
            catch (DelimitedTextException delim)
            {
                p_Errors.Add(delim.Message);
            }

            try
            {
                result = cpd.CheckDocumentMetadata(delimitedFields);
                if (!string.IsNullOrEmpty(result))
                {
                    p_Errors.Add(result);
                }
            }
            catch (DelimitedTextException delim)
            {
                p_Errors.Add(delim.Message);
            }
        }
    }
}
