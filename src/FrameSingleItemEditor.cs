/*
 * Implements the borderless form that hosts one workspace item for editing: an item viewer on the
 * left, a metadata editor with a controlled-vocabulary panel on the right, and, for compound
 * objects, a structure viewer plus a spreadsheet editor that can take the editor's place. The
 * constructor loads a compound object's structure synchronously, embeds the child frames, and
 * wires their selection events so that picking a page moves CurrentItem, the metadata editor, the
 * task pane and the parent object together. Load starts an asynchronous metadata fetch and Shown
 * sets the menu states. Find, replace-all, save, OCR, text import and item replacement act on
 * MainItem and CurrentItem, and for compound objects they step through the cover and the pages.
 * Whether the spreadsheet is enabled decides which editor receives save, search, spell-check and
 * text-import commands.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using CONTENTdm.Interfaces;
using CaldaLix;
using Microsoft.Samples.WinForms.Extras;
using SOLRINOR.Properties;
using SOLRINOR.Resources;
using VELTARIX.PDFWrapper;


namespace SOLRINOR
{
    /// <summary>
    /// This class displays a single CONTENTdm item belonging to a project's workspace.
    /// </summary>
    public class FrameSingleItemEditor : Form
    {
        /// <summary>
        /// Each method checks TraceInfo, TraceVerbose or TraceError on this switch before writing,
        /// so the configured level controls how much this form logs.
        /// </summary>
        private static TraceSwitch tsFrameSingleItemEditorTrace =
            new TraceSwitch("tsFrameSingleItemEditorTrace ", "Trace for tsFrameSingleItemEditorTrace object");

        /// <summary>
        /// The item this tab was opened for. Saving, the dirty check and workspace navigation all
        /// start from it. It is reassigned only when ReplaceItem swaps the whole item.
        /// </summary>
        private cdmItem p_MainItem;
        /// <summary>
        /// The item whose metadata is on screen. It starts equal to p_MainItem, and for a compound
        /// object it follows the selected page item or the parent.
        /// </summary>
        private cdmItem p_CurrentItem;
        /// <summary>
        /// Passed to the metadata editor and used for the item count when setting the navigation
        /// buttons. The other lookups in this form go through cdmProfile.Instance instead.
        /// </summary>
        private cdmProfile p_Profile;

        /// <summary>
        /// The item being displayed.
        /// </summary>
        public cdmItem MainItem
        {
            get { return p_MainItem; }
        }

        /// <summary>
        /// This is the actual item containing the metadata, which may change as the user change single pages
        /// of a compound object.
        /// </summary>
        public cdmItem CurrentItem
        {
            get { return p_CurrentItem; }
            // Public and unchecked. Assigning it only changes this reference; the metadata editor
            // and task pane are not reloaded, so callers that change the item must update those
            // frames themselves, as LoadItem does.
            set { p_CurrentItem = value; }
        }


        //
        // Frames referenced by this frame.
        public FrameCmpdObjectViewer cmpdViewer; // Used to display structure of the active compound object.
        /// <summary>
        /// Created once in the constructor and never replaced. Most save, search, replace and text
        /// commands are handed to it whenever the spreadsheet is not active.
        /// </summary>
        public FrameMetadataFields metaFieldsEditor; // Metadata editor.
        public FrameControlledVocabulary controlledVocabularyFrame; // Controled vocablutary for Subjects and places.
        public FrameTaskPaneItemViewer taskPane; // The xml viewer for the selected item.
        /// <summary>
        /// Built only for compound objects and null for single items. Its Enabled flag serves as
        /// the view-mode switch read by SaveItems, findAndReplace, AddTextFile, SpellCheckItem and
        /// the view menu.
        /// </summary>
        public FrameCompoundObjectEditingSpreadsheet frameCompoundObjectEditingSpreadsheet; // The spreadsheet editor.


        #region Methods

        delegate void DelegateUpdateFullTextMetadata();

        /// <summary>
        /// Constructor for a frame containing the metadata for an item.
        /// The selected item cannot be null since this frame is used to display that
        /// item's metadata.
        /// </summary>
        public FrameSingleItemEditor(cdmItem item, cdmProfile prof)
        {
            Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceInfo,
                                "FrameSingleItemEditor::FrameSingleItemEditor() Entering");
            // Rejected before anything else, because every later step of the constructor
            // dereferences the item.
            if (item == null)
            {
                throw new ArgumentNullException("cdmItem item");
            }

            //
            // Ensure we use the correct message box font
            Font messageboxFont = SystemFonts.MessageBoxFont;
            // Builds a new Font from the system message-box font's name, size in points and style,
            // so this form and its children take that font through the inherited Font property.
            Font = new Font(messageboxFont.Name, messageboxFont.SizeInPoints, messageboxFont.Style);

            p_Profile = prof;
            p_MainItem = item;

            //
            // Can't move InitializeComponent method.  It disposes the control.
            InitializeComponent();

            // Turns on double buffering so the nested frames redraw without flicker. The Load
            // handler applies the same styles again.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,
                     true);
            UpdateStyles();

            //
            // Load the compound object if selected.
            if (p_MainItem is cdmCompoundObject)
            {
                // With a compound object the parent itself is selected first, and replacing it is
                // not offered. setCurrentItem turns Replace back on when a page is selected.
                EnableReplace = false;
                var cdmParent = (cdmCompoundObject) p_MainItem;
                // The structure is loaded only if it is not loaded yet. Calling End right after
                // Begin blocks until loading finishes, so the viewer built below always sees the
                // pages.
                if (!cdmParent.CompoundObjectLoaded)
                {
                    // Null callback and null state: completion is collected by the End call that
                    // follows, not by a callback.
                    IAsyncResult Iar = cdmParent.BeginGetCompoundObject(null, null);
                    try
                    {
                        cdmParent.EndGetCompoundObject(Iar);
                    }
                    catch (FileNotFoundException fnfEx)
                    {
                        SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.UnableToOpenItem, 
                            cdmParent.Title, fnfEx.Message));
                        // Each handler shows the message and then rethrows, so the constructor
                        // fails and the caller gets the original exception rather than a
                        // half-built form.
                        throw;
                    }
                    catch (XmlException xEx)
                    {
                        SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.UnableToOpenItem,
                            cdmParent.Title, xEx.Message));
                        throw;
                    }
                    catch (WebException wEx)
                    {
                        SOLRINORMessageBox.ShowError(wEx.Message);
                        throw;
                    }
                }
            }
            else
            {
                EnableReplace = true;
            }
            // CurrentItem is set only after the structure has loaded, so it always starts as the
            // main item, never a page.
            CurrentItem = item;

            //
            // Displays the itms XML and the item's image
            taskPane = new FrameTaskPaneItemViewer(p_MainItem);
            // A Form must have TopLevel set to false before it can be given a Parent. Each
            // embedded frame below follows the same pattern: TopLevel false, Parent, Dock Fill,
            // Show.
            taskPane.TopLevel = false;
            taskPane.Parent = splitContainerItemViewer.Panel1;
            taskPane.Dock = DockStyle.Fill;
            taskPane.Show();

            //
            // Displays the item's metadata.
            if (null == metaFieldsEditor)
            {
                // metaFieldsEditor is still null at this point in the constructor, so this block
                // always runs. A failure to build the editor is shown and rethrown, which aborts
                // construction.
                try
                {
                    metaFieldsEditor = new FrameMetadataFields(CurrentItem, p_Profile);
                }
                catch (ApplicationException aEx)
                {
                    SOLRINORMessageBox.ShowError(aEx.Message);
                    throw;
                }
                // The editor goes into Panel1 of splitContainerInstructions. InitializeComponent
                // collapses Panel2 of that container, so the editor fills it.
                metaFieldsEditor.TopLevel = false;
                metaFieldsEditor.Parent = splitContainerInstructions.Panel1;
                metaFieldsEditor.Dock = DockStyle.Fill;
                metaFieldsEditor.Show();
            }

            //
            // If the item is a compound object, then the view of the compound structure must be created, otherwise
            // it is a single item and I don't need the structure.
            if (p_MainItem is cdmCompoundObject)
            {
                // The view drop-down toolbar appears only for compound objects, and the
                // structure/metadata container is placed 10 pixels below it.
                toolStripView.Visible = true;
                splitContainerCpd.Top = toolStripView.Bottom + 10;

                // The viewer receives this form as well as the parent object.
                cmpdViewer = new FrameCmpdObjectViewer((cdmCompoundObject) p_MainItem, this);
                cmpdViewer.TopLevel = false;
                cmpdViewer.Height = splitContainerCpd.Panel1.Height;
                cmpdViewer.Width  = splitContainerCpd.Panel1.Width;
                cmpdViewer.Parent = splitContainerCpd.Panel1;
                cmpdViewer.Dock = DockStyle.Fill;
                // Multicast handlers run in the order they are added. On page selection the order
                // is: metadata editor, the parent's OnPageSelected, setCurrentItem, then the task
                // pane. On object selection it is: metadata editor, setCurrentItem, task pane. For
                // each event the compiler picks the setCurrentItem overload that matches that
                // event's delegate signature.
                cmpdViewer.CompoundObjectPageSelected +=
                    metaFieldsEditor.OnPageSelected;
                cmpdViewer.CompoundObjectSelected +=
                    metaFieldsEditor.OnPageSelected;
                cmpdViewer.CompoundObjectSelected += setCurrentItem;
                cmpdViewer.CompoundObjectPageSelected +=
                    ((cdmCompoundObject)p_MainItem).OnPageSelected;
                cmpdViewer.CompoundObjectPageSelected += setCurrentItem;
                cmpdViewer.Show();
                cmpdViewer.CompoundObjectPageSelected += taskPane.NewItem;
                cmpdViewer.CompoundObjectSelected += taskPane.NewItem;

                // Panel1 is shown so that the structure viewer is visible.
                splitContainerCpd.Panel1Collapsed = false;

                // Built disabled and with no parent. LoadCompoundObjectSpreadsheet attaches and
                // enables it when the user picks the spreadsheet view.
                frameCompoundObjectEditingSpreadsheet =
                    new FrameCompoundObjectEditingSpreadsheet((cdmCompoundObject)p_MainItem);
                frameCompoundObjectEditingSpreadsheet.TopLevel = false;
                frameCompoundObjectEditingSpreadsheet.Enabled = false;
                // Uses the same selection wiring as the structure viewer, except that the metadata
                // editor is not subscribed.
                frameCompoundObjectEditingSpreadsheet.CompoundObjectSelected += setCurrentItem;
                frameCompoundObjectEditingSpreadsheet.CompoundObjectSelected += taskPane.NewItem;
                frameCompoundObjectEditingSpreadsheet.CompoundObjectPageSelected += setCurrentItem;
                frameCompoundObjectEditingSpreadsheet.CompoundObjectPageSelected += taskPane.NewItem;
                frameCompoundObjectEditingSpreadsheet.CompoundObjectPageSelected += 
                    ((cdmCompoundObject)p_MainItem).OnPageSelected;
            }
            else
            {
                // Single items have no structure, so the view toolbar is hidden, the container
                // moves up under toolStrip1, and the structure panel is collapsed.
                toolStripView.Visible = false;
                splitContainerCpd.Top = toolStrip1.Bottom + 10;
                splitContainerCpd.Panel1Collapsed = true;
            }

            //
            // Show controlled vocablary options for Subjects and Places
            controlledVocabularyFrame = new FrameControlledVocabulary();
            controlledVocabularyFrame.TopLevel = false;
            controlledVocabularyFrame.Parent = splitContainerMetadata.Panel2;
            controlledVocabularyFrame.Dock = DockStyle.Fill;
            controlledVocabularyFrame.Show();
            // Two-way link between the frames: a field change in the editor refreshes the term
            // list, and double-clicking a term sends it back to the editor.
            metaFieldsEditor.MetadataFieldChangeEvent += controlledVocabularyFrame.UpdateVocab;
            controlledVocabularyFrame.ControlledVocabularyTermSelectedEvent += 
                metaFieldsEditor.OnControlledVocabularyDoubleClick;
            // The term list is filled at start-up for the collection's first metadata field, with
            // empty text.
            controlledVocabularyFrame.UpdateVocab(
                cdmProfile.Instance.Collection.MetadataFields[0],
                "");

            //
            // Adjust navigation arrows
            int intIndex = cdmProfile.Instance.WorkspaceItems.IndexOf(p_MainItem);
            // Back is disabled only when the item is at index 0 of the workspace list. For
            // example, index 0 disables Back and index 2 enables it.
            if (0 == intIndex)
            {
                toolStripButtonSaveBack.Enabled = false;
            }
            else
            {
                toolStripButtonSaveBack.Enabled = true;
            }

            // The last valid index is NumItems minus 1. With 5 workspace items, index 4 disables
            // Next and index 3 enables it.
            long MaxElements = prof.WorkspaceItems.NumItems - 1u;
            if (MaxElements == intIndex)
            {
                toolStripButtonSaveNext.Enabled = false;
            }
            else
            {
                toolStripButtonSaveNext.Enabled = true;
            }
            // Panel1 is set as the fixed panel in InitializeComponent, so the item viewer keeps
            // this 210-pixel width when the form is resized.
            splitContainerItemViewer.SplitterDistance = 210;

            Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceVerbose,
                                "frameSingleItemEditor::frameSingleItemEditor() Exiting");
        }

        /// <summary>
        /// Sets the display to the compound story view.
        /// </summary>
        public void LoadCompoundObjectSpreadsheet()
        {
            // Detaches the metadata container and disables it, puts the spreadsheet into Panel2,
            // and collapses the structure panel. Only compound objects build the spreadsheet, so
            // this applies only to them. Callers push pending editor edits first, as the view menu
            // does.
            splitContainerMetadata.Parent = null;
            splitContainerMetadata.Enabled = false;
            frameCompoundObjectEditingSpreadsheet.Enabled = true;
            frameCompoundObjectEditingSpreadsheet.Parent = splitContainerCpd.Panel2;
            frameCompoundObjectEditingSpreadsheet.Dock = DockStyle.Fill;
            splitContainerCpd.Panel1Collapsed = true;
            frameCompoundObjectEditingSpreadsheet.LoadView();
            frameCompoundObjectEditingSpreadsheet.Show();
        }

        /// <summary>
        /// No state of its own: it reads and writes the Replace button's Enabled flag directly.
        /// </summary>
        public bool EnableReplace
        {
            get { return toolStripButtonReplaceItem.Enabled; }
            set { toolStripButtonReplaceItem.Enabled = value; }
        }

        /// <summary>
        /// Runs from the Shown handler, so the parent form's shared menu flags reflect this tab
        /// when it appears. Replace-multiple and upload are always turned off and add-text-file is
        /// always turned on.
        /// </summary>
        private void ActivateMenusAndButtons()
        {
            FormParent p = FormParent.Instance;
            p.EnableReplaceMultipleItems = false;
            p.EnableUploadForApproval = false;
            p.EnableAddTextFile = true;
            addTextFileToolStripMenuItem.Enabled = true;

            // OCR starts out disabled. It is turned on only if the item has a full-text field, the
            // OCR wrapper is active, and the item is an image or a compound object. A PDF, an EAD
            // or any other type leaves it off.
            OCRToolStripMenuItem.Enabled = false;
            p.EnableOcr = false;
            if (p_MainItem.FullText != null && dmOCRWrapper.Instance.Active)
            {
                if (p_MainItem is cdmImage)
                {
                    OCRToolStripMenuItem.Enabled = true;
                    p.EnableOcr = true;
                }
                else if (p_MainItem is cdmPDFDocument || p_MainItem is cdmEad)
                {
                    OCRToolStripMenuItem.Enabled = false;
                    p.EnableOcr = false;
                }
                else if (p_MainItem is cdmCompoundObject)
                {
                    OCRToolStripMenuItem.Enabled = true;
                    p.EnableOcr = true;
                }
                else
                {
                    OCRToolStripMenuItem.Enabled = false;
                    p.EnableOcr = false;
                }
            }
        }
        /// <summary>
        /// The method used to display the metadata of the selected CONTENTdm item.
        /// </summary>
        /// <param name="async"></param>
        public void LoadMetadataCallback(IAsyncResult async)
        {
            // Completion callback for the BeginGetMetadata call started in
            // frameSingleItemEditor_Load. It only ends the call on CurrentItem and reports
            // failures; it does not rethrow.
            try
            {
                // Check paramters before using them
                if (async == null)
                {
                    // The null check sits inside the try, so a null argument is caught by the
                    // ArgumentNullException handler below and shown as a generic unexpected-error
                    // message.
                    throw new ArgumentNullException("async");
                }

                CurrentItem.EndGetMetadata(async);
            }
            catch (WebException we)
            {
                // The web exception is turned into a readable message, then traced and shown.
                String errorMessage = CONTENTdmWebAccess.GetWebExceptionErrorMessage(we);
                Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceError,
                                  String.Format("FrameSingleItemEditor::LoadMetadataCallback WebException msg is {0}", errorMessage));
                SOLRINORMessageBox.ShowError(errorMessage);
            }
            catch (ArgumentNullException ane)
            {
                Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceError,
                                "frameWorkspace::LoadMetadataCallback Argument null exception " + ane.Message);
                SOLRINORMessageBox.ShowError(ErrorMessages.UnexpectedError);
            }
        }



        /// <summary>
        /// Handler for whole-object selection. Replace is turned off when a compound object is
        /// selected and on for any other item, then the selection becomes CurrentItem.
        /// </summary>
        private void setCurrentItem(cdmItem item)
        {
            if (item is cdmCompoundObject)
            {
                EnableReplace = false;
            }
            else
            {
                EnableReplace = true;
            }
            CurrentItem = item;
        }

        /// <summary>
        /// Handler for page selection. When the main item is a PDF or EAD, both Replace and OCR are
        /// turned off. Otherwise Replace is turned on, and OCR is turned on when full text and the
        /// OCR wrapper allow it; this branch never turns OCR off. The page's item becomes
        /// CurrentItem.
        /// </summary>
        private void setCurrentItem(cdmCompoundObject.Page page)
        {
            if (MainItem is cdmPDFDocument || MainItem is cdmEad)
            {
                EnableReplace = false;
                OCRToolStripMenuItem.Enabled = false;
                FormParent.Instance.EnableOcr = false;
            }
            else
            {
                if (MainItem.FullText != null && dmOCRWrapper.Instance.Active)
                {
                    OCRToolStripMenuItem.Enabled = true;
                    FormParent.Instance.EnableOcr = true;
                }
                EnableReplace = true;
            }
            CurrentItem = page.Item;
        }

        /// <summary>
        /// This method is used when creating the screen to display the metadata for an item.
        /// </summary>
        /// <param name="item"></param>
        private void LoadItem(cdmItem item)
        {
            // CurrentItem is set before the editor loads the item, so both point to the same item.
            // Callers then poll metaFieldsEditor.LoadingItem until the load completes.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            
            CurrentItem = item;
            metaFieldsEditor.LoadItem(item);

            Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceInfo, "frameSingleItemEditor::load() Exiting");
        }

        /// <summary>
        /// Saves the items being edited.
        /// </summary>
        /// <returns>True if successful, otherwise false</returns>
        public bool SaveItems()
        {
            // Pending edits are flushed first from whichever view is active. If the spreadsheet is
            // enabled it ends its current edit; otherwise the metadata editor pushes its fields
            // into the item. Then the main item, any dirty pages, the structure and the workspace
            // list are saved, in that order.
            if (frameCompoundObjectEditingSpreadsheet != null)
            {
                if (frameCompoundObjectEditingSpreadsheet.Enabled)
                {
                    frameCompoundObjectEditingSpreadsheet.EndCurrentEdit();
                }
                else
                {
                    metaFieldsEditor.PushMetadata();
                }
            }
            else
            {
                metaFieldsEditor.PushMetadata();
            }

            //
            // Save the metadata for the selected item and all of its children if it is a compoundobject
            try
            {
                // An IOException on the main item stops the save and returns false, which Close
                // and the Save-and-Next/Back buttons use to stop. An ArgumentException is shown,
                // and the save goes on.
                p_MainItem.SaveMetadata();                
            }
            catch (IOException ioe)
            {
                SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.UnableToSaveMetadata, ioe.Message));
                return false;
            }
            catch (ArgumentException aEx)
            {
                SOLRINORMessageBox.ShowError(aEx.Message);
            }

            // Only pages marked dirty are written. A page that fails shows its error, and the loop
            // continues with the next page without changing the return value.
            if (p_MainItem.IsCompoundObject)
            {
                var parent = (cdmCompoundObject) p_MainItem;
                foreach (cdmCompoundObject.Page page in parent.Pages)
                {
                    if (page.Item.IsItemDirty)
                    {
                        try
                        {
                            page.Item.SaveMetadata();
                        }
                        catch (IOException ioe)
                        {
                            SOLRINORMessageBox.ShowError(String.Format(ErrorMessages.UnableToSaveMetadata, ioe.Message));
                        }
                        catch (ArgumentException agEx)
                        {
                            SOLRINORMessageBox.ShowError(agEx.Message);
                        }
                    }
                }

                // The viewer writes its structure into the parent object before SaveDocument
                // stores the parent.
                cmpdViewer.PushStructure();
                parent.SaveDocument();
            }
            // The workspace list is saved on every call that gets this far.
            cdmProfile.Instance.WorkspaceItems.Save();
            return true;
        }

        /// <summary>
        /// Called from the menus and toolbar of the form.
        /// </summary>
        private void findAndReplace()
        {
            // The replace handlers depend on the mode. In spreadsheet mode the spreadsheet's own
            // selection and replace-all handlers are used; otherwise the metadata editor's
            // selection handler and this form's ReplaceAll are used. FindNext is always this
            // form's method. The last argument is true only for compound objects. The dialog is
            // modal and owned by this form.
            DialogFindandReplace dfr;
            if (p_MainItem is cdmCompoundObject)
            {
                if (frameCompoundObjectEditingSpreadsheet.Enabled)
                {
                    dfr = new DialogFindandReplace(FindNext,
                        frameCompoundObjectEditingSpreadsheet.ReplaceSelection,
                        frameCompoundObjectEditingSpreadsheet.ReplaceAll,
                        true);
                }
                else
                {
                    dfr = new DialogFindandReplace(FindNext,
                                                   metaFieldsEditor.ReplaceSelection,
                                                   ReplaceAll,
                                                   true);
                }
            }
            else
            {
                dfr = new DialogFindandReplace(FindNext,
                                               metaFieldsEditor.ReplaceSelection,
                                               ReplaceAll,
                                               false);
            }
            dfr.TopLevel = true;
            dfr.ShowDialog(this);
        }

        /// <summary>
        /// This is the method called to find the next term in an item or compound object.
        /// </summary>
        public void FindNext(Regex termToFind, cdmMetadata fieldSearch)
        {
            Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceInfo,
                                "FrameSingleItemEditorTrace::FindNext Entering");
            // Rejects a null pattern before any search starts.
            if (termToFind == null)
            {
                throw new ArgumentNullException();
            }

            // A null field means search every field, walking the pages of a compound object. A
            // given field means search only that field of the current item.
            if (fieldSearch == null)
            {
                if (p_MainItem is cdmCompoundObject)
                {
                    // The cover (the parent item) is treated as an extra slot at index
                    // Pages.Length, so the search cycles through Pages.Length + 1 slots.
                    var cpd = (cdmCompoundObject) p_MainItem;
                    int startIndex = 0;
                    startIndex = Array.FindIndex(cpd.Pages, p => p.Item == CurrentItem);

                    //
                    // If the page is not in the compound object, just start at the cover page 
                    // and begin the search over the entire object.   This will happen if a JP2
                    // is edited and then a different JP2 within the workspace is selected without
                    // saving the changes made in the first edit.
                    if (-1 == startIndex)
                    {
                        // The current item is not one of the pages (it is the parent itself, or
                        // something else), so the search starts at the cover slot.
                        startIndex = cpd.Pages.Length;
                    }
                    // Each slot is visited once, starting at the current one, so matches left in
                    // the current item are found first. For example, with 3 pages and page 1
                    // current, the slots visited are 1, 2, 3 (cover) and 0.
                    for (int index = 0; index < (cpd.Pages.Length + 1); index++)
                    {
                        int pos = ((startIndex + index) % (cpd.Pages.Length + 1));
                        // The cover slot loads the parent item, unless the parent is already the
                        // item shown.
                        if (cpd.Pages.Length == pos)
                        {
                            //
                            // save the current metadata
                            //
                            if ((CurrentItem != null) && (CurrentItem.IsItemDirty))
                            {
                                metaFieldsEditor.PushMetadata();
                            }

                            if (p_MainItem != CurrentItem)
                            {
                                // The metadata is fetched synchronously: End right after Begin
                                // blocks until it arrives.
                                IAsyncResult res = p_MainItem.BeginGetMetadata(null,
                                    cdmMetadata.MetadataTypes.All, null);
                                p_MainItem.EndGetMetadata(res);
                                LoadItem(p_MainItem);
                                // Polls the editor's loading flag every 500 milliseconds. The UI
                                // thread is blocked until loading finishes.
                                while (metaFieldsEditor.LoadingItem)
                                {
                                    Thread.Sleep(500);
                                }
                                taskPane.NewItem(p_MainItem);
                            }
                        }
                        else if (cpd.Pages[pos].Item != CurrentItem)
                        {
                            // A page slot is loaded only when it differs from the item already
                            // shown. The same flush, fetch and wait sequence is used as for the
                            // cover.
                            if ((CurrentItem != null) && (CurrentItem.IsItemDirty))
                            {
                                metaFieldsEditor.PushMetadata();
                            }
                            IAsyncResult res = cpd.Pages[pos].Item.BeginGetMetadata(null,
                                cdmMetadata.MetadataTypes.All, null);
                            cpd.Pages[pos].Item.EndGetMetadata(res);
                            LoadItem(cpd.Pages[pos].Item);
                            while (metaFieldsEditor.LoadingItem)
                            {
                                Thread.Sleep(1000);
                            }
                            // Calls the parent's page handler directly instead of raising the
                            // viewer event, so only the parent's selection is updated.
                            // setCurrentItem does not run here, because LoadItem has already set
                            // CurrentItem.
                            taskPane.NewItem(cpd.Pages[pos]);
                            ((cdmCompoundObject)p_MainItem).OnPageSelected(cpd.Pages[pos]);
                        }

                        // Searches the item now loaded in the editor. A match ends the search with
                        // that item on screen. After a full cycle with no match, control falls
                        // through to the no-more-occurrences message.
                        bool blnFound = metaFieldsEditor.FindNextItem(termToFind);
                        if (blnFound)
                        {
                            return;
                        } // Otherwise, we're OK, it will loop by starting at the coer page again.
                    }                    
                }
                else
                {
                    //
                    // item is not a compound object
                    bool blnFound = metaFieldsEditor.FindNextItem(termToFind);
                    // A single item has only one place to search.
                    if (blnFound)
                    {
                        return;
                    }
                }
            }
            else if (metaFieldsEditor.FindNextInField(termToFind, fieldSearch))
            {
                // The field-specific search covers only the current item.
                return;
            }
            // Reached whenever no search path returned early.
            MessageBox.Show(ApplicationStrings.FindNoMoreOccurrences, 
                Application.ProductName);
        }

        //
        // Called by the frame handling the Find and Replace operations - events are attached when the dialog is created and raised when a term is selected
        //  for replacement.
        public void ReplaceAll(Regex findTerm, string replaceTerm, cdmMetadata field, bool replaceAllPages)
        {
            // Sums the replacements made in every item visited, and the total decides which
            // message is shown at the end.
            int count = 0;
            // Replaces across all pages only for a compound object when the dialog requests it.
            // Otherwise only the item now in the editor is changed.
            if (p_MainItem is cdmCompoundObject && replaceAllPages==true)
            {
                var cpd = (cdmCompoundObject) p_MainItem;
                int startIndex = 0;
                startIndex = Array.FindIndex(cpd.Pages, p => p.Item == CurrentItem);

                //
                // If the page is not in the compound object, just start at the cover page 
                // and begin the search over the entire object.   This will happen if a JP2
                // is edited and then a different JP2 within the workspace is selected without
                // saving the changes made in the first edit.
                if (-1 == startIndex)
                {
                    startIndex = cpd.Pages.Length;
                }
                for (int index = 0; index < (cpd.Pages.Length + 1); index++)
                {
                    int pos = ((startIndex + index) % (cpd.Pages.Length + 1));
                    // Any dirty item is pushed before each slot is handled, so edits are not lost
                    // when the editor switches to another item.
                    if (CurrentItem != null && CurrentItem.IsItemDirty)
                    {
                        metaFieldsEditor.PushMetadata();
                    }
                    // Cover slot: the parent item is loaded when it is not the item now shown.
                    if (cpd.Pages.Length == pos)
                    {
                        if (p_MainItem != CurrentItem)
                        {
                            // Ensure that the metadata for the item has been fetched.
                            if (false == CurrentItem.MetadataFetched)
                            {
                                IAsyncResult res = p_MainItem.BeginGetMetadata(null, 
                                    cdmMetadata.MetadataTypes.All, null);
                                p_MainItem.EndGetMetadata(res);
                            }
                            // The wait loop polls every 250 milliseconds until the editor finishes
                            // loading.
                            LoadItem(p_MainItem);
                            while (metaFieldsEditor.LoadingItem)
                            {
                                //It takes a long enough time in load the metadata fields that you don't need to
                                // sleep at all.
                                Thread.Sleep(250);
                            }
                            taskPane.NewItem(p_MainItem);
                        }
                    }
                    else if (cpd.Pages[pos].Item != CurrentItem)
                    {
                        // Ensure that the metadata for the item has been fetched.
                        if (false == cpd.Pages[pos].Item.MetadataFetched)
                        {
                            // Metadata is fetched only for pages that have not been fetched
                            // before; pages already fetched are loaded from memory.
                            IAsyncResult res = cpd.Pages[pos].Item.BeginGetMetadata(null,
                                cdmMetadata.MetadataTypes.All, null);
                            cpd.Pages[pos].Item.EndGetMetadata(res);
                        }
                        LoadItem(cpd.Pages[pos].Item);
                        while (metaFieldsEditor.LoadingItem)
                        {
                            //It takes a long enough time in load the metadata fields that you don't need to
                            // sleep at all.
                            Thread.Sleep(250);
                        }
                        taskPane.NewItem(cpd.Pages[pos]);
                        ((cdmCompoundObject)p_MainItem).OnPageSelected(cpd.Pages[pos]);
                    }
                    // Replaces in whichever item is loaded now. The loop ends on the slot just
                    // before the start slot. For example, with 3 pages and start slot 1, the last
                    // slot is 0, so page 0 is left on screen.
                    count += metaFieldsEditor.ReplaceAll(findTerm, replaceTerm, field);
                }                    
            }
            else
            {
                count += metaFieldsEditor.ReplaceAll(findTerm, replaceTerm, field);
            }
            // Picks one of three messages: no matches, exactly one replacement, or the count of
            // replacements.
            if (0 == count)
            {
                MessageBox.Show(ApplicationStrings.NoOccurrencesFound, 
                    Application.ProductName);
            }
            else if (1 == count)
            {
                MessageBox.Show(ApplicationStrings.OneOccurenceReplaced, 
                    Application.ProductName);
            }
            else
            {
                MessageBox.Show(String.Format(ApplicationStrings.OccurencesReplaced, count), 
                    Application.ProductName);
            }
        }

        /// <summary>
        /// Save the changes made to the item or cmpound item so long as the user wants to save them.
        /// </summary>
        /// <param name="prompt"></param>
        /// <returns></returns>
        public bool Close(bool prompt)
        {
            // Finish any cell edits in the metadata fields
            metaFieldsEditor.EndEdit();

            // EndEdit runs first so that a cell still being edited counts toward IsDirty. When
            // prompt is false, dirty changes are neither saved nor reset before the form is
            // disposed.
            if (IsDirty)
            {
                if (prompt)
                {
                    // Yes saves, and a failed save keeps the tab open. No clears the fetched flags
                    // so the next open fetches the metadata again.
                    DialogResult res = MessageBox.Show(String.Format(ApplicationStrings.CloseTabConfirmation, p_MainItem.Title),
                        Application.ProductName, MessageBoxButtons.YesNoCancel);
                    // Cancel, or a save that fails, keeps the tab open (returns false). Every
                    // other path disposes the form.
                    if (DialogResult.Cancel == res)
                    {
                        //
                        // This will abort the close operation in FormParent.cs
                        return false;
                    }
                    else if (DialogResult.No == res)
                    {
                        // Discard changes clean up.
                        p_MainItem.MetadataFetched = false;
                        p_MainItem.MetadataPreviewFetched = false;
                        // For a compound object, every page's MetadataFetched flag is cleared and
                        // the structure is reloaded synchronously, replacing the in-memory pages.
                        if (p_MainItem.IsCompoundObject)
                        {
                            foreach (cdmCompoundObject.Page cdmPage in ((cdmCompoundObject)p_MainItem).Pages)
                            {
                                cdmPage.Item.MetadataFetched = false;
                                p_MainItem.MetadataPreviewFetched = false;
                            }
                            IAsyncResult ar = ((cdmCompoundObject) p_MainItem).BeginGetCompoundObject(null, null);
                            ((cdmCompoundObject) p_MainItem).EndGetCompoundObject(ar);
                        }
                    }
                    else if (!SaveItems())
                    {
                        return false;
                    }
                }
            }
            // Every path that reaches this line disposes the form, and returning true lets the
            // close go ahead.
            Dispose();
            return true;
        }

        /// <summary>
        /// Replaces the file of the current item with one selected by the user.
        /// </summary>
        public void ReplaceItem()
        {
            // Nothing changes unless the user confirms with OK.
            DialogReplaceSingleItem dlg = new DialogReplaceSingleItem();
            DialogResult res = dlg.ShowDialog(this);
            if (DialogResult.OK == res)
            {
                // The old item is kept because CurrentItem is reassigned below, and the workspace
                // list needs the old item to find the entry to swap.
                cdmItem currentItem = CurrentItem;

                Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceVerbose,
                                        String.Format("FrameSingleItemEditor::toolStripButtonReplaceItem_Click Replace Item {0} with item {1}.",
                                        currentItem.ObjectFileName, dlg.ReplacementFileName));

                try
                {
                    // A page of a compound object is replaced inside its parent. A null result
                    // shows an error and leaves the current page unchanged. On success, the task
                    // pane, CurrentItem and the editor's CurrentItem are all pointed at the new
                    // page.
                    if (p_MainItem is cdmCompoundObject && !(CurrentItem is cdmCompoundObject))
                    {
                        var parent = (cdmCompoundObject) p_MainItem;
                        cdmCompoundObject.Page newPage = parent.ReplacePage(
                            dlg.ReplacementFileName, CurrentItem, dlg.ApplyTemplate, dlg.CreateDerivative);
                        if (newPage == null)
                        {
                            SOLRINORMessageBox.ShowError(ErrorMessages.CPDNoReplace);
                        }
                        else
                        {
                            taskPane.NewItem(newPage);
                            CurrentItem = newPage.Item;
                            metaFieldsEditor.CurrentItem = CurrentItem;
                        }
                    }
                    else
                    {
                        // A single item, or a compound parent that is itself selected, is replaced
                        // as a whole. Both item references move to the result, and the workspace
                        // entry is swapped.
                        p_MainItem = CurrentItem = currentItem.ReplaceItem(dlg.ReplacementFileName, dlg.ApplyTemplate, dlg.CreateDerivative);
                        cdmProfile.Instance.WorkspaceItems.ReplaceItem(currentItem, CurrentItem);
                    }
                    // The profile is saved after either branch, including when the page
                    // replacement returned null.
                    cdmProfile.Instance.SaveProfile();
                }
                catch (NotSupportedException nse)
                {
                    SOLRINORMessageBox.ShowError(nse.Message);
                }
            }
        }

        /// <summary>
        /// Performs OCR on the item, or on the selected pages of a compound object.
        /// </summary>
        public void OcrItem()
        {
            // OCR output has nowhere to go without a full-text field, so the command stops with an
            // error.
            if (p_MainItem.FullText == null)
            {
                SOLRINORMessageBox.ShowError(ErrorMessages.NoFullTextFieldForOCR);
                return;
            }

            if (p_MainItem is cdmCompoundObject)
            {
                // For a compound object, the options dialog chooses between every page and a
                // selection of pages. The size of the progress dialog matches the number of pages
                // to process.
                var dlgOcrOptions =
                    new DialogOcrExistingCompoundObject((cdmCompoundObject) p_MainItem);
                DialogResult res = dlgOcrOptions.ShowDialog(this);
                if (DialogResult.OK == res)
                {
                    DialogProgress dpOcr;
                    if (dlgOcrOptions.OcrEntireCompoundObject)
                    {
                        // The progress dialog is passed as the last argument; ocrFinished reads it
                        // from the last element of the AsyncState array.
                        dpOcr = new DialogProgress((uint) ((cdmCompoundObject) p_MainItem).PageCount,
                                                   ApplicationStrings.ProgressOCRItems);
                        ((cdmCompoundObject) p_MainItem).BeginPerformOCR(ocrFinished, dlgOcrOptions.CreatePDF, dpOcr);
                    }
                    else
                    {
                        dpOcr = new DialogProgress((uint) dlgOcrOptions.SelectPages.Length,
                                                   ApplicationStrings.ProgressOCRItems);
                        ((cdmCompoundObject) p_MainItem).BeginPerformOCR(ocrFinished, dlgOcrOptions.SelectPages, dpOcr);
                    }
                    // The modal progress dialog is shown after the asynchronous OCR starts, and
                    // ocrFinished disposes it. Item types other than images and compound objects
                    // do nothing here.
                    dpOcr.ShowDialog(this);
                }
            }
            else if (p_MainItem is cdmImage)
            {
                var dspOcr =
                    new DialogSingleOperationProgress(String.Format(ApplicationStrings.PerformOCRSingleItem,
                                                                    p_MainItem.Title));
                ((cdmImage) p_MainItem).BeginPerformOCR(ocrFinished, cdmProfile.Instance.ProfileLocation, dspOcr);
                dspOcr.ShowDialog(this);
            }
        }

        /// <summary>
        /// Completion callback for both BeginPerformOCR overloads. It expects AsyncState to be an
        /// object array whose last element is the progress dialog.
        /// </summary>
        private void ocrFinished(IAsyncResult async)
        {
            //
            // We need the progress dialog created so that we may cancel.
            var stateParam = (Object[]) async.AsyncState;
            // Reads the last element, which works whatever number of arguments came before the
            // dialog.
            var dp = (IProgress)stateParam[stateParam.Length-1];

            //
            // closes the progress dialog
            this.BeginInvoke((MethodInvoker)delegate {((IDisposable)dp).Dispose();});
            // Disposal is queued through BeginInvoke before End is called, so the dialog closes on
            // this form's thread even if End throws.
            try
            {
                // End is called on the same type that started the OCR: the compound object or the
                // image.
                if (p_MainItem is cdmCompoundObject)
                {
                    ((cdmCompoundObject) p_MainItem).EndPerformOCR(async);
                }
                else
                {
                    ((cdmImage) p_MainItem).EndPerformOCR(async);
                }
            }
            catch (OCRLibraryException ocrEx)
            {
                Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceError,
                                    String.Format("FrameSingleItemEditor::ocrFinished OCRLibraryException - {0}",
                                    ocrEx.Message));
                SOLRINORMessageBox.ShowError(ocrEx.Message);
                // OCR-library, image-library and abort errors return without refreshing the text.
                // Web and IO errors are shown and then fall through, so UpdateOcrText still runs.
                return;
            }
            catch (ImageLibraryException iba)
            {
                Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceError,
                                    String.Format("FrameSingleItemEditor::ocrFinished ImageLibraryException - {0}",
                                    iba.Message));
                SOLRINORMessageBox.ShowError(iba.Message);
                return;
            }
            catch (WebException we)
            {
                var strMsg = String.Format(ErrorMessages.OcrUnableToLoadImage,
                                           CONTENTdmWebAccess.GetWebExceptionErrorMessage(we));
                Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceError,
                                    String.Format("FrameSingleItemEditor::ocrFinished WebException - {0}",
                                    strMsg));
                SOLRINORMessageBox.ShowError(strMsg);
            }
            catch (IOException ioe)
            {
                var strMsg = String.Format(ErrorMessages.OcrUnableToLoadImage, ioe.Message);
                Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceError,
                                    String.Format("FrameSingleItemEditor::ocrFinished WebException - {0}",
                                    strMsg));
                SOLRINORMessageBox.ShowError(strMsg);
            }
            catch (AbortOperationException aoe)
            {
                Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceError,
                                    String.Format("FrameSingleItemEditor::ocrFinished AbortOperationException - {0}",
                                    aoe.Message));
                SOLRINORMessageBox.ShowError(aoe.Message);
                return;
            }
            // Queued on this form's thread so the editor shows the new full text.
            this.BeginInvoke((MethodInvoker)metaFieldsEditor.UpdateOcrText);
        }

        /// <summary>
        /// Lets the user select a text file and imports its contents into the item.
        /// </summary>
        public void AddTextFile()
        {
            // In structure or icon mode the editor imports the file into CurrentItem using UTF-8.
            // In spreadsheet mode the spreadsheet runs its own import.
            if (metaFieldsEditor.Enabled)
            {
                var dlgTextFileSelect = new DialogImportTextFile(CurrentItem);
                dlgTextFileSelect.ShowDialog(this);
                if (DialogResult.OK == dlgTextFileSelect.DialogResult)
                {
                    metaFieldsEditor.AddTextFile(dlgTextFileSelect.Textfile, dlgTextFileSelect.ImportMetadata,
                                                 Encoding.UTF8);
                }
            }
            else if(frameCompoundObjectEditingSpreadsheet.Enabled)
            {
                frameCompoundObjectEditingSpreadsheet.AddTextFile();
            }
        }

        /// <summary>
        /// Called by the framework when completely drawing the formaular.
        /// </summary>
        private void frameSingleItemEditor_Load(object sender, EventArgs e)
        {
            // Fires when the form is first loaded. It starts the asynchronous metadata fetch for
            // CurrentItem, which LoadMetadataCallback completes.
            Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceInfo,
                                "FrameSingleItemEditor::frameSingleItemEditor_Load(object sender, EventArgs e) Entering");
            //
            // Use double buffered drawing to improve performance.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,
                     true);
            UpdateStyles();
            cdmMetadata.MetadataTypes metadataType = cdmMetadata.MetadataTypes.All;
            CurrentItem.BeginGetMetadata(LoadMetadataCallback, metadataType, null);

            Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceVerbose,
                                "FrameSingleItemEditor::frameSingleItemEditor_Load() Exiting");
        }

        #region Toolbar & Menu Commands

        private void toolStripButtonFindandReplace_Click(object sender, System.EventArgs e)
        {
            findAndReplace();
        }

        private void toolStripButtonSave_Click(object sender, System.EventArgs e)
        {
            // The return value is ignored because SaveItems has already shown any error.
            this.SaveItems();
        }
        
        private void addTextFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddTextFile();
        }

        private void toolStripButtonReplaceItem_Click(object sender, EventArgs e)
        {
            Trace.WriteLineIf(tsFrameSingleItemEditorTrace.TraceInfo, 
                "FrameSingleItemEditor::toolStripButtonReplaceItem_Click Enter");
            ReplaceItem();
        }

        private void toolStripButtonSaveNext_Click(object sender, EventArgs e)
        {
            // If the save fails, the user stays on this item. At the end of the list GetNextItem
            // gives null, and nothing more happens.
            bool saved = SaveItems();
            if (!saved)
            {
                return;
            }
            cdmItem nextItem = cdmProfile.Instance.WorkspaceItems.GetNextItem(p_MainItem);
            if (nextItem != null)
            {
                // The form's Parent is cast to TabPage. That tab is closed before the neighbouring
                // item opens in a new tab.
                FormParent.Instance.CloseFrame((TabPage)Parent, true);
                FormParent.Instance.LoadItemTab(nextItem);
            }
        }

        private void toolStripButtonSaveBack_Click(object sender, EventArgs e)
        {
            // Mirror of Save-and-Next, using the previous workspace item.
            bool saved = SaveItems();
            if (!saved)
            {
                return;
            }
            cdmItem nextItem = cdmProfile.Instance.WorkspaceItems.GetPreviousItem(p_MainItem);
            if (nextItem != null)
            {
                FormParent.Instance.CloseFrame((TabPage) Parent, true);
                FormParent.Instance.LoadItemTab(nextItem);
            }
        }

        public void SpellCheckItem()
        {
            // Spell checking goes to whichever editor is active, chosen the same way as for text
            // import.
            if (metaFieldsEditor.Enabled)
            {
                metaFieldsEditor.SpellCheckItem();
            }
            else if(frameCompoundObjectEditingSpreadsheet.Enabled)
            {
                frameCompoundObjectEditingSpreadsheet.SpellCheckWorkspace();
            }
        }
        
        private void oCRToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OcrItem();
        }

        private void FrameSingleItemEditor_Shown(object sender, EventArgs e)
        {
            // Runs on Shown rather than in the constructor, so the shared menu state is set when
            // this tab becomes visible.
            ActivateMenusAndButtons();
        }
        
        #endregion

        private void toolStripButtonClose_Click(object sender, EventArgs e)
        {
            // Asks the main form to close the tab that holds this main item.
            FormParent.Instance.CloseFrame(p_MainItem, true);
        }

        private void toolStripButtonSpellcheck_Click(object sender, EventArgs e)
        {
            SpellCheckItem();
        }
        #endregion



        private void viewStructureToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void toolStripDropDownButtonChangeView_DropDownItemClicked(object sender, 
            ToolStripItemClickedEventArgs e)
        {
            // Structure and icon views share the same steps. Editor edits are pushed only when the
            // spreadsheet is inactive, the metadata container goes back into Panel2, and the
            // spreadsheet is disabled and hidden. The editor then reloads CurrentItem.
            if (e.ClickedItem == viewStructureToolStripMenuItem)
            {
                if (!frameCompoundObjectEditingSpreadsheet.Enabled)
                {
                    metaFieldsEditor.PushMetadata();
                }
                splitContainerMetadata.Parent = splitContainerCpd.Panel2;
                frameCompoundObjectEditingSpreadsheet.Enabled = false;
                splitContainerMetadata.Enabled = true;
                frameCompoundObjectEditingSpreadsheet.Parent = null;
                splitContainerCpd.Panel1Collapsed = false;
                frameCompoundObjectEditingSpreadsheet.Hide();
                splitContainerMetadata.Dock = DockStyle.Fill;
                cmpdViewer.DisplayStructure();
                toolStripDropDownButtonChangeView.Text =
                    ApplicationStrings.CompoundObjectViewStructure;
                metaFieldsEditor.LoadItem(CurrentItem);
                // The fill menu is disabled only when the structure view is chosen.
                FormParent.Instance.EnableFillMenu = false;
            }
            else if (e.ClickedItem == viewSpreadsheetToolStripMenuItem)
            {
                // Pushes the editor's pending edits before the spreadsheet takes over the panel.
                metaFieldsEditor.PushMetadata();
                LoadCompoundObjectSpreadsheet();
                toolStripDropDownButtonChangeView.Text =
                    ApplicationStrings.CompoundObjectViewSpreadsheet;
            }
            else
            {
                if (!frameCompoundObjectEditingSpreadsheet.Enabled)
                {
                    metaFieldsEditor.PushMetadata();
                }
                splitContainerMetadata.Parent = splitContainerCpd.Panel2;
                frameCompoundObjectEditingSpreadsheet.Enabled = false;
                splitContainerMetadata.Enabled = true;
                frameCompoundObjectEditingSpreadsheet.Parent = null;
                splitContainerCpd.Panel1Collapsed = false;
                frameCompoundObjectEditingSpreadsheet.Hide();
                splitContainerMetadata.Dock = DockStyle.Fill;
                cmpdViewer.DisplayIcons();
                toolStripDropDownButtonChangeView.Text =
                    ApplicationStrings.CompoundObjectViewIcons;
                metaFieldsEditor.LoadItem(CurrentItem);
            }
        }

        /// <summary>
        /// Indicates the item has unsaved changes.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // A compound object is dirty if the parent or any page is dirty. The check stops
                // at the first dirty item it finds.
                if (p_MainItem.IsCompoundObject)
                {
                    if (p_MainItem.IsItemDirty)
                        return true;

                    foreach (cdmCompoundObject.Page page in ((cdmCompoundObject)p_MainItem).Pages)
                    {
                        if (page.Item.IsItemDirty)
                            return true;
                    }
                    return false;
                }
                else
                {
                    return p_MainItem.IsItemDirty;
                }
            }
        }

        #region Designer generated code

        /// <summary>
        /// Container for designer components, disposed in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripButton toolCmdShowAll;
        private System.Windows.Forms.ToolStripButton toolCmdSpellCheck;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripComboBox toolStripDropDownZoomLvl;
        private System.Windows.Forms.ToolStripButton toolCmdZoomIn;
        private System.Windows.Forms.ToolStripButton toolCmdZoomOut;
        private System.Windows.Forms.ToolStripButton toolCmdInsert;
        /// <summary>
        /// Panel1 holds the task pane at a fixed width. Panel2 holds the toolbars and
        /// splitContainerCpd.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainerItemViewer;
        /// <summary>
        /// Main toolbar with find/replace, replace item, close, Save-and-Next/Back, spell check and
        /// the more-actions menu.
        /// </summary>
        private System.Windows.Forms.ToolStrip toolStripOCREditor;
        private System.Windows.Forms.ToolStripButton toolStripButtonFindandReplace;
        private System.Windows.Forms.ToolStripButton toolStripButtonReplaceItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveBack;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveNext;
        /// <summary>
        /// Panel1 holds the structure viewer. Panel2 holds either the metadata container or the
        /// spreadsheet, depending on the view.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainerCpd;
        /// <summary>
        /// Panel1 holds the instructions container with the metadata editor. Panel2 holds the
        /// vocabulary frame.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainerMetadata;
        private System.Windows.Forms.SplitContainer splitContainerInstructions;
        private System.Windows.Forms.ToolStripButton toolStripButtonSpellcheck;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonMoreActions;
        private System.Windows.Forms.ToolStripMenuItem addTextFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OCRToolStripMenuItem;
        private System.Windows.Forms.ToolStripLabel toolStripLabelProjectTabItems;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripButtonClose;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        /// <summary>
        /// Holds the view drop-down. It is visible only for compound objects.
        /// </summary>
        private System.Windows.Forms.ToolStrip toolStripView;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonChangeView;
        private System.Windows.Forms.ToolStripMenuItem viewStructureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewIconsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewSpreadsheetToolStripMenuItem;
        /// <summary>
        /// Holds the Save button. The constructor uses its bottom edge to position
        /// splitContainerCpd for single items.
        /// </summary>
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonSave;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on explicit disposal, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                                new System.ComponentModel.ComponentResourceManager(typeof(FrameSingleItemEditor));
            this.splitContainerMetadata = new System.Windows.Forms.SplitContainer();
            this.splitContainerInstructions = new System.Windows.Forms.SplitContainer();
            this.splitContainerItemViewer = new System.Windows.Forms.SplitContainer();
            this.toolStripView = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButtonChangeView = new System.Windows.Forms.ToolStripDropDownButton();
            this.viewStructureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewSpreadsheetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.splitContainerCpd = new System.Windows.Forms.SplitContainer();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownZoomLvl = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripOCREditor = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFindandReplace = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonReplaceItem = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClose = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSaveNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSpellcheck = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButtonMoreActions = new System.Windows.Forms.ToolStripSplitButton();
            this.addTextFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OCRToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLabelProjectTabItems = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolCmdShowAll = new System.Windows.Forms.ToolStripButton();
            this.toolCmdSpellCheck = new System.Windows.Forms.ToolStripButton();
            this.toolCmdZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolCmdZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolCmdInsert = new System.Windows.Forms.ToolStripButton();
            this.splitContainerMetadata.Panel1.SuspendLayout();
            this.splitContainerMetadata.SuspendLayout();
            this.splitContainerInstructions.SuspendLayout();
            this.splitContainerItemViewer.Panel2.SuspendLayout();
            this.splitContainerItemViewer.SuspendLayout();
            this.toolStripView.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.splitContainerCpd.Panel2.SuspendLayout();
            this.splitContainerCpd.SuspendLayout();
            this.toolStripOCREditor.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerMetadata
            // 
            resources.ApplyResources(this.splitContainerMetadata, "splitContainerMetadata");
            this.splitContainerMetadata.Name = "splitContainerMetadata";
            // 
            // splitContainerMetadata.Panel1
            // 
            this.splitContainerMetadata.Panel1.Controls.Add(this.splitContainerInstructions);
            // 
            // splitContainerInstructions
            // 
            resources.ApplyResources(this.splitContainerInstructions, "splitContainerInstructions");
            this.splitContainerInstructions.Name = "splitContainerInstructions";
            this.splitContainerInstructions.Panel2Collapsed = true;
            // 
            // splitContainerItemViewer
            // 
            resources.ApplyResources(this.splitContainerItemViewer, "splitContainerItemViewer");
            this.splitContainerItemViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainerItemViewer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerItemViewer.Name = "splitContainerItemViewer";
            // 
            // splitContainerItemViewer.Panel2
            // 
            this.splitContainerItemViewer.Panel2.Controls.Add(this.splitContainerCpd);
            this.splitContainerItemViewer.Panel2.Controls.Add(this.toolStripView);
            this.splitContainerItemViewer.Panel2.Controls.Add(this.toolStrip1);
            // 
            // toolStripView
            // 
            this.toolStripView.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonChangeView});
            resources.ApplyResources(this.toolStripView, "toolStripView");
            this.toolStripView.Name = "toolStripView";
            // 
            // toolStripDropDownButtonChangeView
            // 
            this.toolStripDropDownButtonChangeView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButtonChangeView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewStructureToolStripMenuItem,
            this.viewIconsToolStripMenuItem,
            this.viewSpreadsheetToolStripMenuItem});
            resources.ApplyResources(this.toolStripDropDownButtonChangeView, "toolStripDropDownButtonChangeView");
            this.toolStripDropDownButtonChangeView.Name = "toolStripDropDownButtonChangeView";
            this.toolStripDropDownButtonChangeView.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripDropDownButtonChangeView_DropDownItemClicked);
            // 
            // viewStructureToolStripMenuItem
            // 
            this.viewStructureToolStripMenuItem.Name = "viewStructureToolStripMenuItem";
            resources.ApplyResources(this.viewStructureToolStripMenuItem, "viewStructureToolStripMenuItem");
            // 
            // viewIconsToolStripMenuItem
            // 
            this.viewIconsToolStripMenuItem.Name = "viewIconsToolStripMenuItem";
            resources.ApplyResources(this.viewIconsToolStripMenuItem, "viewIconsToolStripMenuItem");
            // 
            // viewSpreadsheetToolStripMenuItem
            // 
            this.viewSpreadsheetToolStripMenuItem.Name = "viewSpreadsheetToolStripMenuItem";
            resources.ApplyResources(this.viewSpreadsheetToolStripMenuItem, "viewSpreadsheetToolStripMenuItem");
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSave});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.Image = global::SOLRINOR.Properties.Resources.save_16x16;
            resources.ApplyResources(this.toolStripButtonSave, "toolStripButtonSave");
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Click += new System.EventHandler(this.toolStripButtonSave_Click);
            // 
            // splitContainerCpd
            // 
            resources.ApplyResources(this.splitContainerCpd, "splitContainerCpd");
            this.splitContainerCpd.Name = "splitContainerCpd";
            // 
            // splitContainerCpd.Panel2
            // 
            this.splitContainerCpd.Panel2.Controls.Add(this.splitContainerMetadata);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripDropDownZoomLvl
            // 
            this.toolStripDropDownZoomLvl.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.toolStripDropDownZoomLvl.Name = "toolStripDropDownZoomLvl";
            resources.ApplyResources(this.toolStripDropDownZoomLvl, "toolStripDropDownZoomLvl");
            // 
            // toolStripOCREditor
            // 
            this.toolStripOCREditor.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripOCREditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFindandReplace,
            this.toolStripSeparator2,
            this.toolStripButtonReplaceItem,
            this.toolStripButtonClose,
            this.toolStripSeparator4,
            this.toolStripButtonSaveNext,
            this.toolStripButtonSaveBack,
            this.toolStripButtonSpellcheck,
            this.toolStripSplitButtonMoreActions,
            this.toolStripLabelProjectTabItems,
            this.toolStripSeparator3});
            resources.ApplyResources(this.toolStripOCREditor, "toolStripOCREditor");
            this.toolStripOCREditor.Name = "toolStripOCREditor";
            // 
            // toolStripButtonFindandReplace
            // 
            this.toolStripButtonFindandReplace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonFindandReplace, "toolStripButtonFindandReplace");
            this.toolStripButtonFindandReplace.Name = "toolStripButtonFindandReplace";
            this.toolStripButtonFindandReplace.Click += new System.EventHandler(this.toolStripButtonFindandReplace_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButtonReplaceItem
            // 
            this.toolStripButtonReplaceItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonReplaceItem, "toolStripButtonReplaceItem");
            this.toolStripButtonReplaceItem.Name = "toolStripButtonReplaceItem";
            this.toolStripButtonReplaceItem.Click += new System.EventHandler(this.toolStripButtonReplaceItem_Click);
            // 
            // toolStripButtonClose
            // 
            this.toolStripButtonClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonClose.Image = global::SOLRINOR.Properties.Resources.close_active_over;
            resources.ApplyResources(this.toolStripButtonClose, "toolStripButtonClose");
            this.toolStripButtonClose.Name = "toolStripButtonClose";
            this.toolStripButtonClose.Click += new System.EventHandler(this.toolStripButtonClose_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolStripButtonSaveNext
            // 
            this.toolStripButtonSaveNext.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonSaveNext.Image = global::SOLRINOR.Properties.Resources.GoLtrHS;
            resources.ApplyResources(this.toolStripButtonSaveNext, "toolStripButtonSaveNext");
            this.toolStripButtonSaveNext.Name = "toolStripButtonSaveNext";
            this.toolStripButtonSaveNext.Click += new System.EventHandler(this.toolStripButtonSaveNext_Click);
            // 
            // toolStripButtonSaveBack
            // 
            this.toolStripButtonSaveBack.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonSaveBack.Image = global::SOLRINOR.Properties.Resources.GoRtlHS;
            resources.ApplyResources(this.toolStripButtonSaveBack, "toolStripButtonSaveBack");
            this.toolStripButtonSaveBack.Name = "toolStripButtonSaveBack";
            this.toolStripButtonSaveBack.Click += new System.EventHandler(this.toolStripButtonSaveBack_Click);
            // 
            // toolStripButtonSpellcheck
            // 
            this.toolStripButtonSpellcheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonSpellcheck, "toolStripButtonSpellcheck");
            this.toolStripButtonSpellcheck.Name = "toolStripButtonSpellcheck";
            this.toolStripButtonSpellcheck.Click += new System.EventHandler(this.toolStripButtonSpellcheck_Click);
            // 
            // toolStripSplitButtonMoreActions
            // 
            this.toolStripSplitButtonMoreActions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripSplitButtonMoreActions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addTextFileToolStripMenuItem,
            this.OCRToolStripMenuItem});
            resources.ApplyResources(this.toolStripSplitButtonMoreActions, "toolStripSplitButtonMoreActions");
            this.toolStripSplitButtonMoreActions.Name = "toolStripSplitButtonMoreActions";
            // 
            // addTextFileToolStripMenuItem
            // 
            this.addTextFileToolStripMenuItem.Name = "addTextFileToolStripMenuItem";
            resources.ApplyResources(this.addTextFileToolStripMenuItem, "addTextFileToolStripMenuItem");
            this.addTextFileToolStripMenuItem.Click += new System.EventHandler(this.addTextFileToolStripMenuItem_Click);
            // 
            // OCRToolStripMenuItem
            // 
            this.OCRToolStripMenuItem.Name = "OCRToolStripMenuItem";
            resources.ApplyResources(this.OCRToolStripMenuItem, "OCRToolStripMenuItem");
            this.OCRToolStripMenuItem.Click += new System.EventHandler(this.oCRToolStripMenuItem_Click);
            // 
            // toolStripLabelProjectTabItems
            // 
            this.toolStripLabelProjectTabItems.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabelProjectTabItems.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.toolStripLabelProjectTabItems.Name = "toolStripLabelProjectTabItems";
            resources.ApplyResources(this.toolStripLabelProjectTabItems, "toolStripLabelProjectTabItems");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolCmdShowAll
            // 
            this.toolCmdShowAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolCmdShowAll, "toolCmdShowAll");
            this.toolCmdShowAll.Name = "toolCmdShowAll";
            // 
            // toolCmdSpellCheck
            // 
            this.toolCmdSpellCheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolCmdSpellCheck, "toolCmdSpellCheck");
            this.toolCmdSpellCheck.Name = "toolCmdSpellCheck";
            // 
            // toolCmdZoomIn
            // 
            this.toolCmdZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolCmdZoomIn, "toolCmdZoomIn");
            this.toolCmdZoomIn.Name = "toolCmdZoomIn";
            // 
            // toolCmdZoomOut
            // 
            this.toolCmdZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolCmdZoomOut, "toolCmdZoomOut");
            this.toolCmdZoomOut.Name = "toolCmdZoomOut";
            // 
            // toolCmdInsert
            // 
            this.toolCmdInsert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolCmdInsert, "toolCmdInsert");
            this.toolCmdInsert.Name = "toolCmdInsert";
            // 
            // FrameSingleItemEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerItemViewer);
            this.Controls.Add(this.toolStripOCREditor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrameSingleItemEditor";
            this.Load += new System.EventHandler(this.frameSingleItemEditor_Load);
            this.Shown += new System.EventHandler(this.FrameSingleItemEditor_Shown);
            this.splitContainerMetadata.Panel1.ResumeLayout(false);
            this.splitContainerMetadata.ResumeLayout(false);
            this.splitContainerInstructions.ResumeLayout(false);
            this.splitContainerItemViewer.Panel2.ResumeLayout(false);
            this.splitContainerItemViewer.Panel2.PerformLayout();
            this.splitContainerItemViewer.ResumeLayout(false);
            this.toolStripView.ResumeLayout(false);
            this.toolStripView.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainerCpd.Panel2.ResumeLayout(false);
            this.splitContainerCpd.ResumeLayout(false);
            this.toolStripOCREditor.ResumeLayout(false);
            this.toolStripOCREditor.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

    }
}
