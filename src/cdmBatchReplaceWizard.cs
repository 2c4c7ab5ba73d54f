using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace SOLRINOR
{
    /// <summary>
    /// Specialized class hander for the task of batch replacing items in a CONTENTdm collection.
    /// </summary>
    public class cdmBatchReplaceWizard : cdmBatchAddWizardBaseClass
    {
        #region Private Fields

        /// <summary>
        /// Handles the replace step of the batch wizard: it matches each selected item to a file
        /// named after one metadata field's value.
        /// </summary>
        private static TraceSwitch tscdmBatchReplaceWizard =
            new TraceSwitch("tscdmBatchReplaceWizard", "Trace switch for batch replace wizard.");

        private string p_ReplacementDirectory;
        /// <summary>
        /// Volatile because it is assigned on the UI thread and read by ReplaceItemsProc on a
        /// thread-pool thread.
        /// </summary>
        private volatile cdmItem[] p_ItemsToReplace;
        private cdmMetadata p_ReplacementField;
        private bool p_ApplyTemplate;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the location of the new metadata and digital content for item replacement.
        /// </summary>
        public string ReplacementDirectory
        {
            get { return p_ReplacementDirectory; }
            set { p_ReplacementDirectory = value; }
        }

        /// <summary>
        /// Gets or sets the name of a metadata field that uniquely identifies an item to replace.
        /// </summary>
        public cdmMetadata ReplacementField
        {
            get
            {
                return p_ReplacementField;
            }
            set 
            { 
                p_ReplacementField = value; 
            }
        }

        /// <summary>
        /// Gets or sets the set of items to be replaced.
        /// </summary>
        public cdmItem[] ItemsToReplace
        {
            get { return p_ItemsToReplace; }
            set { p_ItemsToReplace = value; }
        }

        /// <summary>
        /// Gets or sets whether to apply the collection template to the metadata of
        /// items being replaced.
        /// </summary>
        public bool ApplyTemplate
        {
            get { return p_ApplyTemplate; }
            set { p_ApplyTemplate = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a cdmBatchReplaceWizard object to handle the replacement of items in a collection.
        /// </summary>
        /// <param name="itemList">The set of items to replace.</param>
        /// <param name="profile">The currently logged in cdmProfile.</param>
        /// <param name="parent">The parent form for the wizard dialog(s).</param>
        public cdmBatchReplaceWizard(cdmItem[] itemList, cdmProfile profile, Form parent)
            : base(profile, parent)
        {
            WizardName = WizardType.ReplaceItems;
            if (itemList == null)
            {
                // Rejected up front because StartImport and ReplaceItemsProc both read Length
                // without a null check.
                throw new System.ArgumentNullException();
            }

            ItemsToReplace = itemList;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the summary information for what has been done so far in the wizard.
        /// </summary>
        /// <returns>A string representning the summary.</returns>
        public override string GetSummary()
        {
            //Finish Summary dialog
            string summaryStr = string.Format(SOLRINOR.Resources.ApplicationStrings.SummaryReplaceItems, ReplacementField.FieldName, ReplacementDirectory, System.Environment.NewLine);
            return summaryStr;
        }

        #endregion

        #region Public NonInheritable Methods

        /// <summary>
        /// Method used to start the wizard.  The dialog for where the user enters the Add information
        /// is shown.
        /// </summary>
        public override void StartWizard()
        {
            GetReplaceDialog();
        }

        /// <summary>
        /// Method used to start the batch import provess.  This version automatically starts
        /// the actual replacement.  Subclasses may want to override this method.
        /// </summary>
        public override void StartImport()
        {
            DialogProgress progressDialog = new DialogProgress((uint)ItemsToReplace.Length, SOLRINOR.Resources.ApplicationStrings.ReplaceProgress);
            // The work runs on the pool so that ShowDialog can block the UI thread while the
            // dialog still refreshes. The worker disposes the dialog when it finishes.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ReplaceItemsProc), progressDialog);
            progressDialog.ShowDialog(FormParent.Instance);

        }

        #endregion

        #region Private Methods

        //Method to start the dialog containing the user information for adding items.
        private void GetReplaceDialog()
        {
            Trace.WriteLineIf(tscdmBatchReplaceWizard.TraceVerbose, "cdmBatchReplaceWizard::GetReplaceDialog Entering");
            //Get the template information
            WizardReplaceItems1 dlgReplace = new WizardReplaceItems1(this);
            // Registered so the wizard can show this dialog again when the user navigates back to
            // it.
            this.setDialog(new ShowWizardDialog(this.GetReplaceDialog));

            dlgReplace.ShowDialog(this.ParentForm);
            if (WizardTemplate.WizardResultType.Cancel == dlgReplace.WizardResult)
            {
                return;
            }
            else if (WizardTemplate.WizardResultType.Next == dlgReplace.WizardResult)
            {
                this.setNextDialog(new ShowWizardDialog(this.finishDialogProc));
                this.Next();
                return;
            }
            else //Back
            {
                System.Diagnostics.Debug.Assert(false, "Back is invalid at this dialog.");
                throw new System.InvalidOperationException(SOLRINOR.Resources.ErrorMessages.BackButtonNotValid);
            }
        }

        //Method to process each of the items to replace.
        private void ReplaceItemsProc(object obj)
        {
            int totalItemsReplaced = 0;

            CONTENTdm.Interfaces.IProgress progress = (CONTENTdm.Interfaces.IProgress)obj;
            foreach (cdmItem item in ItemsToReplace)
            {
                try
                {
                    //Ignore compound objects since we can't really handle them at this time.
                    if (item is cdmCompoundObject)
                    {
                        p_Errors.Add(string.Format(SOLRINOR.Resources.ErrorMessages.ReplaceCompoundObject, item.Title));
                        continue;
                    }

                    //Item should have already been gotten in the XPath evaulation phase, but
                    //just to be safe:
                    if (!item.MetadataFetched)
                    {
                        IAsyncResult result;

                        result = item.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                        item.EndGetMetadata(result);
                    }


                    //Attempt to find a file that begings with the value in the replacement field.
                    //filename convention: ReplacementFieldValue.*
                    string repseachTerm = item.GetMetadata(ReplacementField.NickName).FieldValue + ".*";
                    string[] replacementFiles = Directory.GetFiles(ReplacementDirectory, repseachTerm);

                    // Exactly one match is required. Two files that differ only by extension make the
                    // case ambiguous and count as an error.
                    if (1 == replacementFiles.Length)
                    {
                        //If we have an exact match, replace the item.
                        cdmItem newItem = item.ReplaceItem(replacementFiles[0], ApplyTemplate, AutoGenerateDerivative);
                        cdmProfile.Instance.WorkspaceItems.ReplaceItem(item, newItem);

                        p_Summary.Add(string.Format(SOLRINOR.Resources.ApplicationStrings.SummaryReplaceInfo, item.Title, replacementFiles[0]));
                        ++totalItemsReplaced;
                    }
                    else if (1 < replacementFiles.Length)
                    {
                        //Just add an error if there is more than one match
                        p_Errors.Add(string.Format(SOLRINOR.Resources.ErrorMessages.ReplaceTwoOptions, item.Title, replacementFiles[0]));

                    }
                    else
                    {
                        //If no matches are found, add it to the warning messages.
                        p_Warnings.Add(string.Format(SOLRINOR.Resources.ApplicationStrings.SummaryReplaceNoneFound, item.Title, repseachTerm));
                    }
                }
                catch (Exception ex)
                {
                    p_Errors.Add(item.Title + ": " + ex.Message);
                }
                progress.UpdateProgressItems();
            }
            //add string for number of items replaced
            p_Summary.Add(string.Format(SOLRINOR.Resources.ApplicationStrings.SummaryReplaceGlobalInfo, totalItemsReplaced, ItemsToReplace.Length));


            // Saved once after the loop, so the workspace changes from every replacement are kept
            // together.
            cdmProfile.Instance.SaveProfile();

            // The dialog is disposed on the UI thread because it belongs to that thread. Disposing
            // it ends ShowDialog in StartImport.
            FormParent.Instance.BeginInvoke(new System.Windows.Forms.MethodInvoker(delegate
            {
                ((IDisposable)progress).Dispose();
            }));

 
            return;
        }
        #endregion
    }
}
