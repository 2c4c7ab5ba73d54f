/*
 * Runs a three-step wizard that imports one EAD finding-aid file, then converts it into a
 * workspace item. Step one shows the first dialog. Step two parses the file through a web service
 * on a thread-pool thread to get the tag names offered for metadata mapping. Step three shows the
 * last dialog before the base class's finish step. Settings are kept in properties, and most of
 * them write through to the shared Profile. StartImport runs the conversion on a worker thread
 * while a modal progress dialog blocks the UI, and it reuses the wsWrapper created in step two, so
 * that step must run first. Two exception types, for delimited-text import failures and aborted
 * operations, are declared alongside.
 */
using System;
using System.Collections.Generic; 
using System.Net;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;

using SOLRINOR.Resources;
using Microsoft.Win32;
using CONTENTdm.Interfaces;
using eadprocess;

// CLASS HIERARCHY:
//	cdmBatchAddWizardBaseClass
//	+
//	cdmBatchAddEAD

namespace SOLRINOR
{

	/// <summary>
	/// Finding-aid specialization of the batch-add wizard. It chains eadWizard1, eadWizard2 and
	/// eadWizard3 through the base class's setNextDialog/Next/Back navigation, and its results go
	/// into the base class's p_Errors, p_Warnings and p_Summary lists.
	/// </summary>
	public class cdmBatchAddEAD : cdmBatchAddWizardBaseClass
    {

		#region EAD Constants
        /// <summary>
        /// Used twice: as the directory argument given to the wsWrapper, and as the subfolder under
        /// the executable's directory where the three default style sheets are looked up.
        /// </summary>
        private const string DefaultEadStyleSheetDirectory = "EAD";
        private const string DefaultEADStyleSheetDescription = "description_default.xsl";
        private const string DefaultEADStyleSheetFull = "fullfindingaid_default.xsl";
        private const string DefaultEADStyleSheetContentsList = "contentslist_default.xsl"; 

        /// <summary>
        /// Relative path that is combined with the executable's directory when UseDefaultIcon is
        /// set.
        /// </summary>
        private const string DefaultThumbnail = @"thumbnails\finding_aid.jpg";
        /// <summary>
        /// Fallback endpoint, used only when the global web-service setting returns null or an
        /// empty string.
        /// </summary>
        private const string DefaultEADWebServerAddress = @"http://ead-converter.example/webservices/contentdm/converter/CDMWSService";
		#endregion

		#region EAD Web Server
        /// <summary>
        /// Static, so every instance shares one value, and each constructor overwrites it before
        /// use.
        /// </summary>
        private static string EADWebServerAddress;
		#endregion
		
		#region EAD Variables
        private string p_ImportEADFile;
        private string p_CustomIcon;
        private bool p_UseDefaultIcon;
        private bool p_IsCollectionLevelSinglePage;
        private bool p_IsContainerListSinglePage;
        /// <summary>
        /// Created in getFieldsFromEADProc on a worker thread and used again by ProcessEadProc, so
        /// it only exists once step two has fetched the fields.
        /// </summary>
        private wsWrapper wrapper;
		
        /// <summary>
        /// Dialogs are cached so that back and forward navigation can reuse them; Dispose releases
        /// whichever ones exist.
        /// </summary>
        private WizardImportEad1 wizEad1 = null;
        private WizardImportEad2 wizEad2 = null;
        private WizardImportEad3 wizEad3 = null;
		#endregion

		#region cdmBatchAddEAD Properties

		public string ImportEADFile
        {
            get { return p_ImportEADFile; }
            set 
            {
                // Writing through to Profile makes the value persist; the constructor reads it
                // back from Profile.
                Profile.BatchAddEadFile = value;
                p_ImportEADFile = value;
            }
        }

        public string CustomIcon
        {
            get { return p_CustomIcon; }
            set
            {
                Profile.BatchAddEadCustomThumbnailName = value;
                p_CustomIcon = value;
            }
        }

        public bool UseDefaultIcon
        {
            get { return p_UseDefaultIcon; }
            set
            {
                Profile.BatchAddEadUseDefaultThumbnail = value;
                p_UseDefaultIcon = value;
            }
        }

        /// <summary>
        /// Unlike the file and icon properties, these two setters do not write back to Profile,
        /// although the constructor does initialise them from it.
        /// </summary>
        public bool IsCollectionLevelSinglePage
        {
            get { return p_IsCollectionLevelSinglePage; }
            set
            {
                p_IsCollectionLevelSinglePage = value;
            }
        }

        public bool IsContainerListSinglePage
        {
            get { return p_IsContainerListSinglePage; }
            set
            {
                p_IsContainerListSinglePage = value;
            }
        }

		#endregion cdmBatchAddEAD Properties
        
		#region public cdmBatchAddEAD()

		public cdmBatchAddEAD(cdmProfile prof, FormParent parent)
            : base(prof, parent)
        {
            WizardName = cdmBatchAddWizardBaseClass.WizardType.FindingAid;

            // Get the recorded values
            ImportEADFile = Profile.BatchAddEadFile;
            // Each assignment goes through a property setter, so the icon values are written
            // straight back to Profile unchanged.
            UseDefaultIcon = Profile.BatchAddEadUseDefaultThumbnail;
            CustomIcon = Profile.BatchAddEadCustomThumbnailName;
            IsContainerListSinglePage = Profile.BatchAddEadIsContainerListSinglePage;
            IsCollectionLevelSinglePage = Profile.BatchAddEadIsCollectionLevelSinglePage;
            
            // Resolved on every construction; an empty or null setting falls back to the built-in
            // endpoint.
            EADWebServerAddress = cdmGlobalWebServices.GetEADURL();
            if (string.IsNullOrEmpty(EADWebServerAddress))
            {
                EADWebServerAddress = DefaultEADWebServerAddress;
            }
        }

		#endregion public cdmBatchAddEAD()
		
		#region public override void Dispose()

		public override void Dispose()
        {
            // The base is disposed first, then each cached step dialog, and the fields are nulled
            // so a later Dispose call skips them.
            base.Dispose();

            if(wizEad1 != null)
            {
                wizEad1.Dispose();
                wizEad1 = null;
            }

            if(wizEad2 != null)
            {
                wizEad2.Dispose();
                wizEad2 = null;
            }

            if(wizEad3 != null)
            {
                wizEad3.Dispose();
                wizEad3 = null;
            }
        }

		#endregion public override void Dispose()

		#region public void setMaps(string mapString)
		/// <summary>
		/// Accepts the mapping string only if it contains the substring "title". Otherwise it
		/// throws an ArgumentException whose Data holds the collection's title field name under key
		/// 0, and MetadataFieldMaps is left unchanged.
		/// </summary>
		public void setMaps(string mapString)
        {
            if (!mapString.Contains("title"))
            {
                Dictionary<int, string> toCreate = new Dictionary<int, string>();
                toCreate.Add(0, Profile.Collection.GetTitle().FieldName);
                ArgumentException ae = new ArgumentException(ErrorMessages.NoTitleMap, "title");
                ae.Data.Add(0, Profile.Collection.GetTitle().FieldName);
                
                throw ae;
            }
            MetadataFieldMaps = mapString;
        }

		#endregion public void setMaps(string mapString)
		
        #region public override string GetSummary() 
        /// <summary>
        /// Builds the summary by repeated formatting: each later format string takes the text so
        /// far as its first argument plus a newline. One line is appended for the icon choice, an
        /// optional one for the archive file manager, then one each for the collection-level
        /// layout, the container-list layout and the choice of default or custom XSL.
        /// </summary>
        public override string GetSummary() 
        {
            string summary = string.Format(ApplicationStrings.EADSummary1, ImportEADFile, Environment.NewLine);
            if(UseDefaultIcon)
            {
                summary = string.Format(ApplicationStrings.EADSummary2, summary, Environment.NewLine);
            }
            else
            {
                summary = string.Format(ApplicationStrings.EADSummary3, summary, CustomIcon, Environment.NewLine);
            }

            if(cdmProfile.Instance.ArchiveFileManager.Enabled)
                summary = string.Format(ApplicationStrings.EADSummary4, summary, Environment.NewLine);

            if(IsCollectionLevelSinglePage)
                summary = string.Format(ApplicationStrings.EADSummary7, summary, Environment.NewLine);
            else
                summary = string.Format(ApplicationStrings.EADSummary8, summary, Environment.NewLine);

            if(IsContainerListSinglePage)
                summary = string.Format(ApplicationStrings.EADSummary5, summary, Environment.NewLine);
            else
                summary = string.Format(ApplicationStrings.EADSummary6, summary, Environment.NewLine);

            if (cdmProfile.Instance.FindingAidsUseDefaultXSL)
                summary = string.Format(ApplicationStrings.EADSummaryDefaultXSL, summary, Environment.NewLine);
            else
                summary = string.Format(ApplicationStrings.EADSummaryCustomXSL, summary, Environment.NewLine);

            return summary;
        }
        #endregion


		#region public override void StartWizard() 

		/// <summary>
		/// After the base setup, control moves into the first step; each step then queues the next
		/// one through setNextDialog and Next.
		/// </summary>
		public override void StartWizard() 
        {
            base.StartWizard();
            eadWizard1();
        }

		#endregion public override void StartWizard() 
		
		#region eadWizard1()

		/// <summary>
        /// eadWizard1()
        /// First step showing EADs
        /// </summary>
        private void eadWizard1()
        {
            // On a revisit the cached dialog gets its buttons reset, with Back disabled because
            // this is the first step.
            if(wizEad1 == null)
            {
                wizEad1 = new WizardImportEad1(this);
            }
            else
            {
                wizEad1.BackButtonEnabled = false;
                wizEad1.CancelButtonEnabled = true;
                wizEad1.NextButtonEnabled = true;
            }

            // Registers this step as the current dialog before showing it modally.
            setDialog(new ShowWizardDialog(eadWizard1));
            wizEad1.ShowDialog(ParentForm);

            if(WizardTemplate.WizardResultType.Cancel == wizEad1.WizardResult)
            {
                return;
            }
            else if(WizardTemplate.WizardResultType.Next == wizEad1.WizardResult)
            {
                setNextDialog(new ShowWizardDialog(eadWizard2));
                Next();
            }
            else
            {
                // Any result other than Cancel or Next is treated as Back, which the first step
                // cannot accept.
                throw new InvalidOperationException(ErrorMessages.BackButtonNotValid);
            }
        }

		#endregion
		
		#region eadWizard2()
        /// <summary>
        /// eadWizard2()
        /// Second step showing EADs Metadata Mappings 
        /// </summary>
        private void eadWizard2()
        {
            // The web service is called only when no step-two dialog is cached. Going Back from
            // step two disposes the dialog, so the file is parsed again on the next visit.
            if(wizEad2 == null)
            {
                string[] tags;
                DialogSingleOperationProgress p = new DialogSingleOperationProgress(ApplicationStrings.EadConnectingToWebService);
                // The work is queued before ShowDialog; the modal progress dialog stays up until
                // the worker disposes it from its finally block.
                IAsyncResult result = BeginGetFieldsFromEAD(null, p);
                p.ShowDialog(FormParent.Instance);
                try
                {
                    // Exceptions captured by the worker come out here. Web and application errors
                    // are shown to the user and end the step; other exception types propagate.
                    tags = EndGetFieldsFromEAD(result);
                }
                catch (WebException we)
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.EadUnableToProcessFile, CONTENTdmWebAccess.GetWebExceptionErrorMessage(we)));
                    return;
                }
                catch (ApplicationException ae)
                {
                    SOLRINORMessageBox.ShowError(string.Format(ErrorMessages.EadUnableToProcessFile, ae.Message));
                    return;
                }
                wizEad2 = new WizardImportEad2(this, tags);
            }
            else
            {
                // A cached dialog keeps its tag list and only has its navigation buttons
                // re-enabled.
                wizEad2.EnableNavigationButtons(true);
            }

            wizEad2.ShowDialog(ParentForm);

            if(WizardTemplate.WizardResultType.Cancel == wizEad2.WizardResult)
            {
                return;
            }
            else if(WizardTemplate.WizardResultType.Next == wizEad2.WizardResult)
            {
                setNextDialog(new ShowWizardDialog(eadWizard3));
                Next();
            }
            else
            {
                // Dropping the dialog on Back forces a fresh parse, so a different file chosen in
                // step one gets its own tag list.
                wizEad2.Dispose();
                wizEad2 = null;
                Back();
            }
        } 
		#endregion public void wizard2() 

		#region GetFieldsFromEAD

		//The selected EAD Filenames are passed and a array of fields for metadata mapping is returned
        private IAsyncResult BeginGetFieldsFromEAD(AsyncCallback callback, IProgress progress)
        {
            // The progress dialog travels as the AsyncState, so the worker can dispose it when it
            // finishes.
            AsyncResult<string[]> asyncParam = new AsyncResult<string[]>(callback, progress); 
            ThreadPool.QueueUserWorkItem(new WaitCallback(getFieldsFromEADProc), asyncParam);
            return asyncParam;
        }

        /// <summary>
        /// The cast assumes the IAsyncResult came from BeginGetFieldsFromEAD.
        /// </summary>
        private string[] EndGetFieldsFromEAD(IAsyncResult asyncParam)
        {
            AsyncResult<string[]> asyncResult = (AsyncResult<string[]>)asyncParam;
            return asyncResult.EndInvoke();
        }

        private void getFieldsFromEADProc(object asyncParam)
        {
            AsyncResult<string[]> state = (AsyncResult<string[]>)asyncParam;
            IProgress progress = (IProgress)state.AsyncState;
            try
            {
                Version myVersion = Assembly.GetExecutingAssembly().GetName().Version;
                string sMyVersion = string.Format("{0}.{1}.{2}", myVersion.Major, myVersion.Minor, myVersion.Revision);

                wrapper = new wsWrapper(DefaultEadStyleSheetDirectory, EADWebServerAddress,
                    "YOUR_WS_USER", "YOUR_WS_PASSWORD", Thread.CurrentThread.CurrentUICulture.DisplayName, sMyVersion);

                // The wrapper parses the selected file through the web service and returns its
                // result as text, from which the unique tags are taken.
                string results = wrapper.parseEadByWS(ImportEADFile);

                List<string> names = wrapper.getUniqueEadtagsFromParsedResult(results);
                // An empty tag list counts as failure, and the raw service result becomes the
                // ApplicationException message that eadWizard2 shows.
                if(names.Count == 0)
                {
                    throw new ApplicationException(results);
                }
                state.SetAsCompleted(names.ToArray(), false);
            }
            catch (Exception e)
            {
                // Any exception is stored on the async result rather than thrown, so it reaches
                // the UI thread through EndGetFieldsFromEAD.
                state.SetAsCompleted(e, false);
            }
            finally
            {
                // Toss this here, we dont need it anymore
                FormParent.Instance.Invoke(new MethodInvoker(delegate() { progress.Dispose(); }));
            }
        }

		#endregion

		#region eadWizard3()
        /// <summary>
        /// eadWizard3()
        /// Third and last step showing EADs
        /// </summary>
        private void eadWizard3()
        {
            // Unlike the first two steps, this dialog is created fresh on every visit.
            wizEad3 = new WizardImportEad3(this);
            wizEad3.ShowDialog(ParentForm);
            
            if(WizardTemplate.WizardResultType.Cancel == wizEad3.WizardResult)
            {
                return;
            }
            else if(WizardTemplate.WizardResultType.Next == wizEad3.WizardResult)
            {
                // Next hands control to the base class's finish step, which uses the summary and
                // then StartImport.
                setNextDialog(new ShowWizardDialog(finishDialogProc));
                Next();
            }
            else
            {
                // Back returns to step two, which reuses its cached dialog.
                Back();
            }
        } 
		#endregion public void wizard3() 


		#region Proccess Emad - Batch conversion section

		/// <summary>
		/// Blocks the UI with a modal progress dialog until the worker disposes it. EndProcessEad
		/// then rethrows whatever the worker did not turn into an entry in p_Errors.
		/// </summary>
		public override void StartImport()
        {
            DialogSingleOperationProgress p = new DialogSingleOperationProgress(ApplicationStrings.EADProcessingProgress);
            IAsyncResult result = BeginProcessEad(null, p);
            p.ShowDialog(FormParent.Instance);
            EndProcessEad(result);
        }

		/* Starts the batch conversion of EAD. */
        private IAsyncResult BeginProcessEad(AsyncCallback callback, IProgress progress)
        {
            // No result value is produced; outcomes are recorded in p_Errors, p_Warnings and
            // p_Summary.
            AsyncResultNoResult asyncParam = new AsyncResultNoResult(callback, progress);
            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessEadProc), asyncParam);
            return asyncParam;
        }

        private void EndProcessEad(IAsyncResult asyncParam)
        {
            AsyncResultNoResult asyncResult = (AsyncResultNoResult)asyncParam;
            asyncResult.EndInvoke();
        }

        /* Converts an EAD to a compound object and adds it to the workspace.
         * This is code executed in a seperate thread. */
        private void ProcessEadProc(object asyncParam)
        {
            AsyncResultNoResult state = (AsyncResultNoResult)asyncParam;
            IProgress progress = (IProgress)state.AsyncState;
            try
            {
                // A negative id means the collection has no full-text field, and an empty nickname
                // is then passed to the conversion.
                int fullTextFieldId = Profile.Collection.GetFullTextField();
                string fullTextField = "";
                if (fullTextFieldId >= 0)
                {
                    fullTextField = Profile.Collection.MetadataFields[fullTextFieldId].NickName;
                }

                // Delete and re-create sub-directories in simple conversion directory
                string tempSourcePath = cdmCompoundObject.CreateCompoundObjectDirectory();

                // The directory is deleted recursively and recreated, so files from an earlier run
                // cannot mix into this conversion.
                if (Directory.Exists(tempSourcePath))
                {
                    Directory.Delete(tempSourcePath, true);
                }

                // Create compound object directory
                Directory.CreateDirectory(tempSourcePath);

                // The default thumbnail sits next to the executable; otherwise the stored custom
                // icon path is used as given.
                string EadCustomThumbnail;
                if (UseDefaultIcon)
                {
                    EadCustomThumbnail = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), DefaultThumbnail);
                }
                else
                {
                    EadCustomThumbnail = CustomIcon;
                }
                
                string styleSheetDirectory = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), DefaultEadStyleSheetDirectory);
                string DefaultEADStyleSheetDescriptionFullPath = Path.Combine(styleSheetDirectory, DefaultEADStyleSheetDescription);
                string DefaultEADStyleSheetFullFullPath = Path.Combine(styleSheetDirectory, DefaultEADStyleSheetFull);
                string DefaultEADStyleSheetContentsListFullPath = Path.Combine(styleSheetDirectory, DefaultEADStyleSheetContentsList);

                // A custom XSL replaces only the full finding-aid sheet; the description and
                // contents-list sheets stay at their defaults.
                if (!Profile.FindingAidsUseDefaultXSL)
                {
                    // Both checks sit outside the inner try, so a missing setting or file ends up
                    // in the outer catch and is rethrown from StartImport instead of being added
                    // to p_Errors.
                    if (string.IsNullOrEmpty(Profile.FindingAidsCustomXML))
                    {
                        throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
                    }
                    if (!File.Exists(Profile.FindingAidsCustomXML))
                    {
                        throw new FileNotFoundException(string.Format(ErrorMessages.FileNotFound, Profile.FindingAidsCustomXML));
                    }
                    DefaultEADStyleSheetFullFullPath = Profile.FindingAidsCustomXML;
                }

                 // Create compoundobject using mapstring
                try
                {
                    // Uses the wrapper created in step two, together with the mapping string and
                    // the three style-sheet paths.
                    string createCompoundObjResults = wrapper.createCompoundObjectFiles(true, false, tempSourcePath, true,
                        MetadataFieldMaps, DefaultEADStyleSheetFullFullPath, DefaultEADStyleSheetDescriptionFullPath,
                        DefaultEADStyleSheetContentsListFullPath, EadCustomThumbnail, fullTextField, 128000, IsCollectionLevelSinglePage, IsContainerListSinglePage);

                    // A non-empty result text counts as failure: it is recorded as an error and
                    // the summary reports 0 of 1 items added.
                    if (!string.IsNullOrEmpty(createCompoundObjResults))
                    {
                        p_Errors.Add(createCompoundObjResults);
                        p_Summary.Add(string.Format(ApplicationStrings.ProgressAddItems, 0, 1));
                    }
                    else
                    {
                        // A false flag from the wrapper produces the warning about missing
                        // external definitions, but the item is still added.
                        if (!wrapper.getProcessedAsIs())
                        {
                            //No external stylesheets were found, Used the Default set in code
                            p_Warnings.Add(ErrorMessages.WarningNoXSDorDTD);
                        }

                        // Add as a new item to the workspace
                        string[] EADXSLFullPath = new string[3];
                        // The order passed to the item is description, full finding aid, contents
                        // list.
                        EADXSLFullPath[0] = DefaultEADStyleSheetDescriptionFullPath;
                        EADXSLFullPath[1] = DefaultEADStyleSheetFullFullPath;
                        EADXSLFullPath[2] = DefaultEADStyleSheetContentsListFullPath;
                        // Begin and End are called back to back, so the item is created
                        // synchronously on this worker thread.
                        IAsyncResult result = cdmEad.BeginCreateNewEAD(null, ImportEADFile, EADXSLFullPath, Profile.Collection, tempSourcePath, cdmProfile.Instance.ArchiveFileManager.Enabled, false, null);
                        cdmEad ead = cdmEad.EndCreateEAD(result);

                        Profile.WorkspaceItems.AddItem(ead);
                        p_Summary.Add(string.Format(ApplicationStrings.ProgressAddItems, 1, 1));
                    }
                }
                catch (ArgumentException e)
                {
                    // The listed exception types are turned into error messages, so StartImport
                    // returns normally for them.
                    p_Errors.Add(e.Message);
                }
                catch (XsltException e)
                {
                    p_Errors.Add(e.Message);
                }
                catch (FileNotFoundException e)
                {
                    p_Errors.Add(e.Message);
                }
                catch (DirectoryNotFoundException e)
                {
                    p_Errors.Add(e.Message);
                }
                catch (WebException e)
                {
                    p_Errors.Add(CONTENTdmWebAccess.GetWebExceptionErrorMessage(e));
                }
                catch (UriFormatException e)
                {
                    p_Errors.Add(e.Message);
                }
                catch (XmlException e)
                {
                    p_Errors.Add(e.Message);
                }

                // Reached after both success and handled errors; only exceptions outside the inner
                // catch list take the outer path.
                state.SetAsCompleted(null, false);
            }
            catch (Exception e)
            {
                // Stored for EndProcessEad, which surfaces it on the UI thread.
                state.SetAsCompleted(e, false);
            }
            finally
            {
                // Toss this here, we dont need it anymore
                FormParent.Instance.Invoke(new MethodInvoker(delegate() { progress.Dispose(); }));
            }
        }
		#endregion Proccess Emad - Batch conversion section

	}


    #region DelimitedTextException exception class

    public partial class DelimitedTextException : ApplicationException
    {
        /// <summary>
        /// Both the StringBuilder capacity and the length limit passed to getError.
        /// </summary>
        const int MaxErrorLength = 1024;

        private int p_ReturnCode;
        private string p_Message;
        /// <summary>
        /// Filled by the constructors. Reading Message through an Exception-typed reference reaches
        /// the base property instead of this one.
        /// </summary>
        public string Message
        {
            get { return p_Message; }
            set { p_Message = value; }
        }

        public int ReturnCode
        {
            get { return p_ReturnCode; }
            set { p_ReturnCode = value; }
        }

        /// <summary>
        /// The message text is obtained from DelimitedImport.getError for the given return code.
        /// </summary>
        public DelimitedTextException (int ret)
        {
            StringBuilder message = new StringBuilder(MaxErrorLength);
            ReturnCode = ret;
            DelimitedImport.getError(ret, message, MaxErrorLength);
            Message = message.ToString();
        }

        /// <summary>
        /// Prefers the first line of "&lt;name&gt;_errors.log" in errorDirectory and falls back to
        /// getError when no such file exists. For example, fileName "C:\data\items.txt" looks for
        /// "items_errors.log".
        /// </summary>
        public DelimitedTextException(string fileName, string errorDirectory, int ret)
        {
            StringBuilder message = new StringBuilder(MaxErrorLength);
            ReturnCode = ret;
            string filePath = Path.Combine(errorDirectory, string.Format("{0}_errors.log", Path.GetFileNameWithoutExtension(fileName)));
            if(File.Exists(filePath))
            {
                try
                {
                    StreamReader sr = File.OpenText(filePath);
                    // Only the first line is kept; an empty log file leaves Message null.
                    string line = sr.ReadLine();
                    sr.Close();
                    Message = line;
                }
                catch(FileNotFoundException){ }
            }
            else
            {
                DelimitedImport.getError(ret, message, MaxErrorLength);
                Message = message.ToString();
            }
        }
    }
    #endregion

    #region AbortOperationException class
    /// <summary>
    /// Carries a flag, set only by its constructors, telling handlers whether the whole operation
    /// should stop.
    /// </summary>
    public class AbortOperationException : ApplicationException
    {
        private bool p_CancelEverything;
        public bool CancelEverything
        {
            get { return p_CancelEverything; }
            private set { p_CancelEverything = value; }
        }

        public AbortOperationException(string msg, bool cancelEverything) : base(msg) 
        {
            CancelEverything = cancelEverything;
        }

        public AbortOperationException(bool cancelEverything) : base() 
        {
            CancelEverything = cancelEverything;
        }
    }

    #endregion
}
