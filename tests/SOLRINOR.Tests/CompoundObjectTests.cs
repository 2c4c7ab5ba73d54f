/*
 * Drives compound-object creation end to end and checks the workspace items and .cpd structure
 * files that result. The sources are the queue dialog's wizards (folder, directory structure,
 * object list), the add-items wizard with a PDF, and the EAD import menu, followed by editing in
 * the structure view. The tests share cdmProfile.Instance.MCOW's queue and the profile's
 * workspace; the constructor empties the queue, and each test adds files only under its own
 * temporary folder, which Dispose removes. queueWizard takes a wizard from the dialog's list, the
 * wizard fills the queue, and buildQueue runs the build on a worker thread and returns the items
 * added after the count taken before it. answering and the fixture's WhenShown reply to modal
 * windows while a command blocks the UI thread, and outline flattens a saved .cpd so a structure
 * can be compared as one string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SOLRINOR;
using Xunit;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// Compound objects made through the queue dialog's wizards and built by the queue, edited in
    /// the structure view, and EAD finding aids.
    /// </summary>
    [Collection("Project")]
    public class CompoundObjectTests : IDisposable
    {
        /// <summary>
        /// The fixture shared by the "Project" collection; its Profile is handed to the dialogs,
        /// and settings changed on it (ConvertPDF) are put back by the test that changed them.
        /// </summary>
        private readonly ProjectFixture p_Project;
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// folder.
        /// </summary>
        private readonly string p_Dir;

        public CompoundObjectTests(ProjectFixture project)
        {
            p_Project = project;
            // Eight hex digits of a dashless Guid keep the name short and distinct, e.g.
            // "cpdtest-3f2a9c1b".
            p_Dir = Path.Combine(Path.GetTempPath(), "cpdtest-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(p_Dir);
            // The queue lives in the shared profile, so objects left by an earlier test (the
            // object-list test leaves its missing box pending) are removed first; counts such as
            // the two pending objects assert from an empty queue.
            foreach (cdmPendingCompoundObject left in cdmProfile.Instance.MCOW.PendingCompoundObjects)
            {
                cdmProfile.Instance.MCOW.RemoveDocument(left);
            }
        }

        public void Dispose()
        {
            try
            {
                // Recursive delete; an IOException (a file still open) is ignored so cleanup can't
                // fail a test that passed, while other exceptions still surface.
                Directory.Delete(p_Dir, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void FolderOfThreeImagesBecomesOneDocumentWithThreePagesAndItsCpd()
        {
            // MakePageImages returns the folder it filled; the folder's name, "Letter one", is
            // expected as the object's title.
            string scans = ModelSupport.MakePageImages(Path.Combine(p_Dir, "Letter one"), 3);

            cdmBatchAddWizardCompoundObjects wizard = queueWizard(0);
            wizard.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Document;
            wizard.ImportUsingAscii = false;
            wizard.ImportDirectory = scans;
            wizard.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Filenames;
            wizard.PageTranscripts = cdmItem.EnumPageTranscripts.NoTranscripts;
            wizard.StartImport();
            Assert.Empty(wizard.Errors);

            cdmCompoundObject[] built = buildQueue();
            Assert.Empty(cdmProfile.Instance.MCOW.Errors);

            cdmCompoundObject document = Assert.Single(built);
            Assert.IsType<cdmDocument>(document);
            Assert.Equal("Letter one", document.Title);
            Assert.Equal(new[] { "page1", "page2", "page3" }, document.Pages.Select(p => p.Title).ToArray());
            string cpd = Directory.GetFiles(document.CompoundObjectDirectory, "*.cpd").Single();
            string structure = File.ReadAllText(cpd);
            Assert.Contains("<type>Document</type>", structure);
            // Splitting on "<page>" gives one piece more than the tag occurs, so three pages give
            // four pieces and 4 - 1 = 3.
            Assert.Equal(3, structure.Split(new[] { "<page>" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void DirectoryStructureOfTwoFoldersBecomesTwoObjects()
        {
            string root = Path.Combine(p_Dir, "batch");
            // Each object's folder holds its pages in a "scans" subfolder, which
            // ScansDirectoryName names below.
            ModelSupport.MakePageImages(Path.Combine(root, "Diary 1901", "scans"), 2);
            ModelSupport.MakePageImages(Path.Combine(root, "Diary 1902", "scans"), 3);

            // The cast depends on the order in which the dialog lists its wizards: index 1 is the
            // directory-structure wizard, index 2 the object-list one.
            cdmBatchAddWizardDirectoryStructure wizard = (cdmBatchAddWizardDirectoryStructure)queueWizard(1);
            wizard.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Document;
            wizard.ImportDirectory = root;
            wizard.ScansDirectoryName = "scans";
            wizard.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Sequence;
            // With Sequence titles, root "Page" and start 1 number the pages "Page 1", "Page 2",
            // ..., as asserted for the first diary.
            wizard.PageSequenceRoot = "Page";
            wizard.PageSequenceStart = 1;
            wizard.PageTranscripts = cdmItem.EnumPageTranscripts.NoTranscripts;
            wizard.StartImport();
            Assert.Empty(wizard.Errors);
            // The import only queues: one pending object per subfolder, none built yet.
            Assert.Equal(2, cdmProfile.Instance.MCOW.PendingCompoundObjects.Length);

            // Sorted by title so the assertions don't depend on the order in which the build added
            // the objects.
            cdmCompoundObject[] built = buildQueue().OrderBy(c => c.Title).ToArray();
            Assert.Empty(cdmProfile.Instance.MCOW.Errors);

            Assert.Equal(new[] { "Diary 1901", "Diary 1902" }, built.Select(c => c.Title).ToArray());
            Assert.Equal(new[] { "Page 1", "Page 2" }, built[0].Pages.Select(p => p.Title).ToArray());
            Assert.Equal(3, built[1].Pages.Length);
            // A build with no errors leaves the queue empty.
            Assert.Empty(cdmProfile.Instance.MCOW.PendingCompoundObjects);
        }

        [Fact]
        public void ObjectListBuildsTheObjectsItNamesAndReportsAMissingFolder()
        {
            string scans = Path.Combine(p_Dir, "scans");
            ModelSupport.MakePageImages(Path.Combine(scans, "box1"), 2);
            ModelSupport.MakePageImages(Path.Combine(scans, "box2"), 1);
            string list = Path.Combine(p_Dir, "objects.txt");
            // A tab-separated list with a header row; the third row names box3, a folder that is
            // never created.
            File.WriteAllText(list, "Title\tFolder\r\nFirst box\tbox1\r\nSecond box\tbox2\r\nLost box\tbox3\r\n");

            cdmBatchAddWizardObjectList wizard = (cdmBatchAddWizardObjectList)queueWizard(2);
            wizard.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Document;
            wizard.ImportDirectory = scans;
            wizard.AsciiImportFile = list;
            wizard.ObjectListField = "Folder";
            wizard.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Filenames;
            wizard.PageTranscriptDirectory = null;
            wizard.PageTranscripts = cdmItem.EnumPageTranscripts.NoTranscripts;
            wizard.StartImport();
            string missing = Path.Combine(scans, "box3");
            // The import reports the missing folder with its full path in the DirectoryNotFound
            // message, yet still queues all three rows.
            Assert.Equal(string.Format(ModelSupport.ErrorMessage("DirectoryNotFound"), missing), Assert.Single(wizard.Errors));
            Assert.Equal(3, cdmProfile.Instance.MCOW.PendingCompoundObjects.Length);

            // The queue dialog maps the list's columns on its second tab (Title to the title
            // field, the last column to the object's file name) and keeps the maps for the build.
            ProjectFixture.Ui(delegate
            {
                // Only opening the dialog on its second tab is needed; that sets the queue's field
                // maps, and the dialog is disposed at once.
                using (DialogMCOW dialog = new DialogMCOW(p_Project.Profile, ProjectFixture.Parent))
                {
                    ((TabControl)dialog.Controls.Find("tabControlMCOW", true).Single()).SelectedIndex = 1;
                }
            });
            Assert.Equal(new[] { "title", "CISOFILENAME" }, cdmProfile.Instance.MCOW.FieldMaps);

            cdmCompoundObject[] built = buildQueue();

            Assert.Equal(new[] { "First box", "Second box" }, built.Select(c => c.Title).ToArray());
            Assert.Equal(2, built[0].Pages.Length);
            // The build reports the missing folder again, builds only the two boxes, and leaves
            // the lost box in the queue with the scan folder it was given.
            Assert.Equal(string.Format(ModelSupport.ErrorMessage("DirectoryNotFound"), missing), Assert.Single(cdmProfile.Instance.MCOW.Errors));
            Assert.Equal(missing, Assert.Single(cdmProfile.Instance.MCOW.PendingCompoundObjects).ScanDirectory);
        }

        [Fact]
        public void QueueDialogOpensOnAnEmptyQueueAndQueuesTheRowAUserTypes()
        {
            // As in the program, an exception in a window's event goes to Application.ThreadException.
            Exception failure = null;
            // Captures any exception the dialog's events raise, so it can be checked after the UI
            // work returns.
            ThreadExceptionEventHandler report = delegate (object sender, ThreadExceptionEventArgs e) { failure = e.Exception; };
            ProjectFixture.Ui(delegate
            {
                // Hooked on the UI thread around the dialog's lifetime and always unhooked, so
                // later tests are not affected.
                Application.ThreadException += report;
                try
                {
                    using (DialogMCOW dialog = new DialogMCOW(p_Project.Profile, ProjectFixture.Parent))
                    {
                        dialog.Show();
                        Assert.Empty(cdmProfile.Instance.MCOW.PendingCompoundObjects);
                        DataGridView grid = WorkspaceSupport.Named<DataGridView>(dialog, "dataGridViewMCOW");
                        // Typing into the first cell of the grid's only row is how a user starts a
                        // new queued object.
                        grid.CurrentCell = grid.Rows[0].Cells[0];
                        grid.BeginEdit(true);
                        grid.EditingControl.Text = "Box of letters";
                        grid.EndEdit();
                        // The row has no folder yet, and says so.
                        Assert.NotEqual("", grid.Rows[0].ErrorText);
                        dialog.Close();
                    }
                }
                finally
                {
                    Application.ThreadException -= report;
                }
            });
            Assert.Null(failure);
            // Even with its error text, the typed row reaches the queue as one object with that
            // title.
            Assert.Equal("Box of letters", Assert.Single(cdmProfile.Instance.MCOW.PendingCompoundObjects).Title);
        }

        [Fact]
        public void TwoPagePdfBecomesAPdfDocumentWithTwoPagesAndTheirText()
        {
            string pdf = Path.Combine(p_Dir, "minutes.pdf");
            writePdf(pdf, "Opening of the harbour", "Closing of the mill");
            // The original setting is saved and restored in finally, since the profile is shared
            // with later tests.
            bool convert = p_Project.Profile.ConvertPDF;
            p_Project.Profile.ConvertPDF = true;
            // Items are numbered from 1, so the item the wizard adds is expected at before + 1.
            uint before = p_Project.Profile.WorkspaceItems.NumItems;
            try
            {
                ProjectFixture.Ui(delegate
                {
                    // The answers are registered before StartWizard, which blocks while its modal
                    // windows are shown.
                    ProjectFixture.WhenShown<DialogAddItems>(delegate (DialogAddItems dialog)
                    {
                        ListBox files = dialog.Controls.OfType<ListBox>().Single();
                        files.Items.Add(pdf);
                        files.SelectedIndex = 0;
                        dialog.AcceptButton.PerformClick();
                    });
                    ProjectFixture.WhenShown<DialogSummary>(delegate (DialogSummary summary) { summary.Close(); });
                    new cdmAddSingleItem().StartWizard(ProjectFixture.Parent);
                });
            }
            finally
            {
                p_Project.Profile.ConvertPDF = convert;
            }

            Assert.Equal(before + 1, p_Project.Profile.WorkspaceItems.NumItems);
            cdmCompoundObject document = (cdmCompoundObject)p_Project.Profile.WorkspaceItems.GetItem(before + 1);
            Assert.Equal("cdmPDFDocument", document.GetType().Name);
            // Opened again as its item tab opens it: each page reads its own files.
            document.EndGetCompoundObject(document.BeginGetCompoundObject(null, null));
            foreach (cdmCompoundObject.Page page in document.Pages)
            {
                page.Item.EndGetMetadata(page.Item.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null));
            }
            Assert.Equal(2, document.Pages.Length);
            // Each page's "full" field holds the text taken from its own PDF page, in page order.
            Assert.Contains("Opening of the harbour", document.Pages[0].Item.GetMetadata("full").FieldValue);
            Assert.Contains("Closing of the mill", document.Pages[1].Item.GetMetadata("full").FieldValue);
            // The PDF itself is kept in the object's folder as index.pdf.
            Assert.True(File.Exists(Path.Combine(document.CompoundObjectDirectory, "index.pdf")));
        }

        [Fact]
        public void MonographNodesAndPagesAreAddedMovedAndRenamedInTheStructureViewAndSaved()
        {
            WorkspaceSupport.OpenInMainWindow();
            string book = Path.Combine(p_Dir, "Annual report");
            // With the Monograph type, each subfolder of the book becomes a node holding that
            // folder's pages.
            ModelSupport.MakePageImages(Path.Combine(book, "Part A"), 2);
            ModelSupport.MakePageImages(Path.Combine(book, "Part B"), 1);
            cdmBatchAddWizardCompoundObjects wizard = queueWizard(0);
            wizard.CompoundObjectType = cdmCompoundObject.CompoundObjectType.Monograph;
            wizard.ImportUsingAscii = false;
            wizard.ImportDirectory = book;
            wizard.PageTitles = cdmBatchAddWizardCompoundObjects.EnumPageTitles.Filenames;
            wizard.PageTranscripts = cdmItem.EnumPageTranscripts.NoTranscripts;
            wizard.StartImport();
            cdmMonograph monograph = Assert.IsType<cdmMonograph>(Assert.Single(buildQueue()));
            Assert.Empty(cdmProfile.Instance.MCOW.Errors);
            Assert.Equal("<node>Part A<page>page1<page>page2</node><node>Part B<page>page1</node>", outline(monograph));

            FrameSingleItemEditor tab = WorkspaceSupport.OpenTab(monograph);
            ProjectFixture.Ui(delegate
            {
                TreeView tree = WorkspaceSupport.Named<TreeView>(tab.cmpdViewer, "treeViewStructure");
                ToolStrip tools = WorkspaceSupport.Named<ToolStrip>(tab.cmpdViewer, "toolStripStructure");
                Func<string, ToolStripItem> button = text => tools.Items.Cast<ToolStripItem>().Single(b => b.Text == text);
                // Nodes[0] is the tree's root; its children are the monograph's parts.
                TreeNode partA = tree.Nodes[0].Nodes[0];

                // The second page of part A moves up, before the first.
                tree.SelectedNode = partA.Nodes[1];
                // Moves page2 above page1 within Part A.
                button("Up").PerformClick();

                // Part A and its (now) second page are renamed in place.
                rename(tree, partA, button("Rename"), "Part One");
                // After the move Nodes[1] is the former page1, so "Cover" replaces its title, as
                // the saved outline shows.
                rename(tree, partA.Nodes[1], button("Rename"), "Cover");

                // A node is added after part B's page and moved up before it.
                tree.SelectedNode = tree.Nodes[0].Nodes[1].Nodes[0];
                ProjectFixture.WhenShown<DialogCreateNode>(delegate (DialogCreateNode dialog)
                {
                    dialog.Controls.OfType<TextBox>().Single().Text = "Inset";
                    dialog.AcceptButton.PerformClick();
                });
                button("Add Node").PerformClick();
                button("Up").PerformClick();

                // The spreadsheet shows the pages in the order the structure has, before a save.
                tab.LoadCompoundObjectSpreadsheet();
                DataGridView sheet = WorkspaceSupport.Named<DataGridView>(tab.frameCompoundObjectEditingSpreadsheet, "dataGridViewPages");
                // The first row is left out; the remaining rows list the pages in structure order
                // even though nothing has been saved yet.
                Assert.Equal(new[] { "page2", "Cover", "page1" }, sheet.Rows.Cast<DataGridViewRow>().Skip(1).Select(r => r.Cells[0].Value).ToArray());
            });

            // A page whose file can't be written is reported, and the rest of the object is saved.
            cdmItem locked = monograph.Pages[0].Item;
            locked.IsItemDirty = true;
            bool saved = false;
            List<string> messages;
            // Opening the first page's metadata file with FileShare.None makes writing it fail
            // while the stream stays open.
            using (new FileStream(locked.MetadataFileName, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                messages = WorkspaceSupport.Answering(() => saved = tab.SaveItems());
            }
            Assert.True(saved);
            // The save still returns true and produces exactly one message, the one for the page
            // that could not be written.
            Assert.Single(messages);

            // The saved outline carries the move, both renames and the new node.
            Assert.Equal("<node>Part One<page>page2<page>Cover</node><node>Part B<node>Inset</node><page>page1</node>", outline(monograph));
            // Closing the tab through Answering replies to any prompts the close raises.
            WorkspaceSupport.Answering(() => FormParent.Instance.CloseFrame(tab.Parent as TabPage, true));
        }

        [Fact]
        public void SmallEadFileImportsAsAFindingAidWithDescriptionContentsListAndFullText()
        {
            WorkspaceSupport.OpenInMainWindow();
            string file = Path.Combine(p_Dir, "harbour.xml");
            File.WriteAllText(file,
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                "<ead><eadheader><eadid>harbour-1</eadid><filedesc><titlestmt><titleproper>Harbour Board papers</titleproper></titlestmt></filedesc></eadheader>" +
                "<archdesc level=\"collection\"><did><unittitle>Papers of the Harbour Board</unittitle><unitdate>1890-1920</unitdate>" +
                "<abstract>Minutes and letters of the board.</abstract></did>" +
                "<scopecontent><p>The papers record the building of the north pier.</p></scopecontent>" +
                "<dsc><c01><did><unittitle>Minutes, 1890-1900</unittitle></did></c01><c01><did><unittitle>Letters, 1901-1920</unittitle></did></c01></dsc>" +
                "</archdesc></ead>");
            uint before = p_Project.Profile.WorkspaceItems.NumItems;
            string summary = null;
            bool mapShown = false;

            // Import EAD Finding Aid from the Items menu: the finding aid and the default icon,
            // the proposed field map, one page for the description and one for the contents list.
            answering(delegate
            {
                // Searched by its text, with its "&" mnemonic, anywhere in the menu tree.
                ToolStripMenuItem menu = menuItem(FormParent.Instance.MainMenuStrip.Items, "Import &EAD Finding Aid...");
                Assert.True(menu.Enabled);
                menu.PerformClick();
            },
            delegate (Form form)
            {
                if (form is WizardImportEad1)
                {
                    WorkspaceSupport.Named<TextBox>(form, "textBoxEadFile").Text = file;
                    WorkspaceSupport.Named<RadioButton>(form, "radioButtonDefaultIcon").Checked = true;
                }
                else if (form is WizardImportEad2)
                {
                    // The field map lies in the page's content area, below its header, and holds
                    // its grid whole and usable.
                    Panel panel = WorkspaceSupport.Named<Panel>(form, "panelMetadataMap");
                    DataGridView map = WorkspaceSupport.Named<DataGridView>(form, "dataGridViewMetadataMap");
                    // The panel's rectangle, taken to screen and back to the form's client
                    // coordinates, must lie inside the wizard's content area, and the grid must
                    // lie whole inside the panel.
                    mapShown = map.Enabled && new Rectangle(WizardTemplate.MainTextPanelLocation, WizardTemplate.MainTextPanelSize)
                        .Contains(form.RectangleToClient(panel.RectangleToScreen(panel.ClientRectangle)))
                        && new Rectangle(Point.Empty, panel.ClientSize).Contains(map.Bounds);
                }
                else if (form is WizardImportEad3)
                {
                    WorkspaceSupport.Named<RadioButton>(form, "radioButtonCollectionSinglePage").Checked = true;
                    WorkspaceSupport.Named<RadioButton>(form, "radioButtonContainerSinglePage").Checked = true;
                }
                else if (form is DialogSummary)
                {
                    // The summary's labels and text are kept so a failing count at the end can
                    // show what the import reported.
                    summary = string.Join(" | ", WorkspaceSupport.allLabels(form).Select(l => l.Text))
                        + string.Join(" | ", form.Controls.Find("textBoxSummary", true).Select(c => c.Text));
                    form.Close();
                    return;
                }
                else if (!(form is WizardTemplate))
                {
                    return;
                }
                WizardTemplate page = (WizardTemplate)form;
                WorkspaceSupport.find<Button>(page, b => b.Text == page.NextButtonText).PerformClick();
            });

            // Asserted with the summary as its message instead of Assert.Equal, so a failure
            // explains itself.
            Assert.True(before + 1 == p_Project.Profile.WorkspaceItems.NumItems, summary);
            Assert.True(mapShown);
            cdmCompoundObject aid = (cdmCompoundObject)p_Project.Profile.WorkspaceItems.GetItem(before + 1);
            Assert.Equal("cdmEad", aid.GetType().Name);
            Assert.Equal("Papers of the Harbour Board", aid.Title);
            // Its pages are read from its structure file as its item tab reads them.
            aid.EndGetCompoundObject(aid.BeginGetCompoundObject(null, null));
            foreach (cdmCompoundObject.Page page in aid.Pages)
            {
                page.Item.EndGetMetadata(page.Item.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null));
            }
            Assert.Equal(new[] { "Collection Description", "Contents List" }, aid.Pages.Select(p => p.Title).ToArray());
            Assert.Contains("north pier", aid.Pages[0].Item.GetMetadata("full").FieldValue);
            Assert.Contains("Letters, 1901-1920", aid.Pages[1].Item.GetMetadata("full").FieldValue);
            // The description's text also appears in the object's index.html.
            Assert.Contains("north pier", File.ReadAllText(Path.Combine(aid.CompoundObjectDirectory, "index.html")));
        }

        /// <summary>
        /// Depth-first through the menus and their drop-downs; returns the first item whose text
        /// matches exactly, or null if none does.
        /// </summary>
        private static ToolStripMenuItem menuItem(ToolStripItemCollection items, string text)
        {
            foreach (ToolStripItem item in items)
            {
                ToolStripMenuItem menu = item as ToolStripMenuItem;
                if (null == menu)
                {
                    continue;
                }
                if (menu.Text == text)
                {
                    return menu;
                }
                ToolStripMenuItem found = menuItem(menu.DropDownItems, text);
                if (null != found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs a command on the UI thread while a UI timer hands each modal window it opens, once,
        /// to answer (progress windows are left to close by themselves). After 40 s every modal
        /// window left is closed, so nothing waits on a person.
        /// </summary>
        private static void answering(Action command, Action<Form> answer)
        {
            // The timer is created on the UI thread, so its ticks run inside the modal loops that
            // command opens and blocks on.
            ProjectFixture.Ui(delegate
            {
                HashSet<Form> seen = new HashSet<Form>();
                // One deadline for the whole command; after it, each tick closes every visible
                // modal form.
                DateTime end = DateTime.Now.AddSeconds(40);
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    // ToList takes a snapshot, since answering or closing a form changes
                    // Application.OpenForms.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        if (DateTime.Now > end)
                        {
                            f.Close();
                        }
                        else if (!(f is DialogSingleOperationProgress) && seen.Add(f))
                        {
                            answer(f);
                            // Only one window is answered per tick; the next tick reads the open
                            // forms again after that answer.
                            return;
                        }
                    }
                };
                timer.Start();
                try
                {
                    command();
                }
                finally
                {
                    // Stopped in finally so no tick runs after the command, even when it throws.
                    timer.Stop();
                    timer.Dispose();
                }
            });
        }

        /// <summary>
        /// Renames a node of the structure tree as a user does: Rename, type, Enter.
        /// </summary>
        private static void rename(TreeView tree, TreeNode node, ToolStripItem renameButton, string title)
        {
            tree.SelectedNode = node;
            renameButton.PerformClick();
            // Rename must put the node into label editing, or the edit box below would not exist.
            Assert.True(node.IsEditing);
            tree.Controls.OfType<TextBox>().Single(t => t.Visible).Text = title;
            // EndEdit(false) commits the typed text as Enter does; true would cancel it.
            node.EndEdit(false);
            Assert.Equal(title, node.Text);
        }

        /// <summary>
        /// The nodes and pages of a monograph's saved structure file, in order.
        /// </summary>
        private static string outline(cdmCompoundObject monograph)
        {
            XmlDocument cpd = new XmlDocument();
            // Reads the saved file, not the object in memory, so the outline shows what the save
            // wrote.
            cpd.Load(monograph.ObjectFileName);
            StringBuilder text = new StringBuilder();
            // Starts from the root's first "node" element; its children are the parts, which
            // recurse.
            foreach (XmlElement child in cpd.DocumentElement["node"].ChildNodes.OfType<XmlElement>())
            {
                outline(child, text);
            }
            return text.ToString();
        }

        private static void outline(XmlElement element, StringBuilder text)
        {
            // A page adds "<page>" and its title; a node adds its title, its children and a
            // closing "</node>"; any other element adds nothing.
            if ("page" == element.Name)
            {
                text.Append("<page>").Append(element["pagetitle"].InnerText);
            }
            else if ("node" == element.Name)
            {
                text.Append("<node>").Append(element["nodetitle"].InnerText);
                foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
                {
                    outline(child, text);
                }
                text.Append("</node>");
            }
        }

        /// <summary>
        /// One of the queue dialog's wizards, as the dialog offers them in its wizard list.
        /// </summary>
        private cdmBatchAddWizardCompoundObjects queueWizard(int index)
        {
            // The wizard is taken from the dialog's list and used after the dialog is disposed.
            cdmBatchAddWizardCompoundObjects wizard = null;
            ProjectFixture.Ui(delegate
            {
                using (DialogMCOW dialog = new DialogMCOW(p_Project.Profile, ProjectFixture.Parent))
                {
                    ComboBox wizards = (ComboBox)dialog.Controls.Find("comboBoxChooseWizard", true).Single();
                    wizard = (cdmBatchAddWizardCompoundObjects)wizards.Items[index];
                }
            });
            return wizard;
        }

        /// <summary>
        /// Builds the queued objects as the queue dialog's Finish does: on a worker thread that is
        /// handed the progress form; returns what reached the workspace.
        /// </summary>
        private cdmCompoundObject[] buildQueue()
        {
            cdmMCOW mcow = cdmProfile.Instance.MCOW;
            uint before = cdmProfile.Instance.WorkspaceItems.NumItems;
            // The progress form is sized to the queue's current length and passed to the worker as
            // its start argument.
            using (DialogProgressCompoundObjects progress = new DialogProgressCompoundObjects(
                (uint)mcow.PendingCompoundObjects.Length, "{0} of {1}", "{0} of {1}"))
            {
                Thread worker = new Thread(mcow.BuildCompoundObjects);
                worker.Start(progress);
                // A build that runs past 60 s fails the test instead of hanging it.
                Assert.True(worker.Join(TimeSpan.FromSeconds(60)), "the build did not end");
            }
            // Items are numbered from 1: with 5 items before and 2 added, i runs over 5 and 6 and
            // the items read are 6 and 7.
            return Enumerable.Range((int)before, (int)(cdmProfile.Instance.WorkspaceItems.NumItems - before))
                .Select(i => (cdmCompoundObject)cdmProfile.Instance.WorkspaceItems.GetItem((uint)i + 1)).ToArray();
        }

        /// <summary>
        /// A PDF with one line of text (Helvetica, not embedded) on each page.
        /// </summary>
        private static void writePdf(string path, params string[] pageTexts)
        {
            int pages = pageTexts.Length;
            List<string> objects = new List<string>();
            // Objects 1 to 3 are the catalog, the page tree and the font; page k (counting from 0)
            // is object 4 + 2k and its content stream 5 + 2k.
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add(string.Format("<< /Type /Pages /Count {0} /Kids [{1}] >>", pages,
                string.Join(" ", Enumerable.Range(0, pages).Select(i => (4 + 2 * i) + " 0 R"))));
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            foreach (string text in pageTexts)
            {
                // Before a page is added the list holds 3 + 2k objects, so the page becomes object
                // Count + 1 and its stream Count + 2; for the first page, 4 and 5.
                int content = objects.Count + 2;
                objects.Add(string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 200] /Resources << /Font << /F1 3 0 R >> >> /Contents {0} 0 R >>", content));
                string stream = "BT /F1 12 Tf 20 100 Td (" + text + ") Tj ET";
                // /Length is the stream's character count, which matches its byte count because
                // the file is written as ASCII.
                objects.Add(string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", stream.Length, stream));
            }
            File.WriteAllText(path, ModelSupport.PdfFromObjects(objects), Encoding.ASCII);
        }
    }
}
