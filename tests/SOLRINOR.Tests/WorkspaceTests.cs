/*
 * Drives the main window's project spreadsheet and item tabs end to end against the shared project
 * fixture, checking sorting, editing and saving, vocabulary terms, find and replace, spelling,
 * text files, OCR, fill, clipboard, removal, unlocking and save-and-move. Each test adds its own
 * items through the shared support helpers, acts on the UI thread through Ui, and answers any
 * dialog or message box through Answering. The static helpers at the end locate grid rows by their
 * Tag, select cells, list the project's items by their 1-based indexes and find tool strip buttons
 * by name. Tests close the tabs they open without saving, so the next test starts with no open
 * editors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SOLRINOR;
using Xunit;
using static SOLRINOR.Tests.WorkspaceSupport;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// The project spreadsheet and the item tab, as the main window joins them: sorting, editing
    /// and saving an item, vocabulary terms, find and replace, spelling, text files and OCR.
    /// </summary>
    [Collection("Project")]
    public class WorkspaceTests
    {
        /// <summary>
        /// Held for the life of the test class; the "Project" collection shares one fixture among
        /// its classes.
        /// </summary>
        private readonly ProjectFixture p_Project;

        public WorkspaceTests(ProjectFixture project)
        {
            p_Project = project;
            // A null workspace means the project is not yet open in the main window; once it is
            // open, later instances reuse the same window instead of reopening it.
            if (FormParent.Instance.workspace == null)
            {
                OpenInMainWindow();
            }
        }

        [Fact]
        public void SpreadsheetSortsItemsByTitleAtoZThenZtoA()
        {
            cdmItem[] items = AddItems("sorting", "Charlie sort", "alpha sort", "Bravo sort");
            int title = FieldIndex("title");

            Ui(() => FormParent.Instance.workspace.SortByColumn(title));
            // "alpha sort" comes before "Bravo sort", so the sort ignores case; an ordinal sort
            // would put the capital B first. A second click on the same column reverses the order.
            Assert.Equal(new[] { "alpha sort", "Bravo sort", "Charlie sort" }, titlesInOrder(items));

            Ui(() => FormParent.Instance.workspace.SortByColumn(title));
            Assert.Equal(new[] { "Charlie sort", "Bravo sort", "alpha sort" }, titlesInOrder(items));
        }

        [Fact]
        public void ItemEditedInItsTabIsSavedAndShowsTheNewValueAfterReopening()
        {
            cdmItem item = AddItems("before the edit", "Edited letter")[0];
            FrameSingleItemEditor editor = OpenTab(item);

            Ui(delegate
            {
                // The edit must mark the tab dirty before SaveItems, so the save has something to
                // write.
                EditField(editor, "descri", "after the edit");
                Assert.True(editor.IsDirty);
                Assert.True(editor.SaveItems());
                // The Project tab shows the saved value.
                FormParent.Instance.GotoProjectSpreadsheetTab();
                Assert.Equal("after the edit", rowOf(grid(), item).Cells[FieldIndex("descri")].Value);
            });

            // Opens the project in the main window again, so the value checked next comes from
            // what was saved and not from the old objects.
            OpenInMainWindow(true);

            // The reopened project holds new item objects, so the item is found again by title
            // across indexes 1 to NumItems; Single fails the test if no item or more than one item
            // has that title.
            cdmItem reopened = Enumerable.Range(1, (int)cdmProfile.Instance.WorkspaceItems.NumItems)
                .Select(i => cdmProfile.Instance.WorkspaceItems.GetItem((uint)i))
                .Single(i => i.ReturnTitle() == "Edited letter");
            FrameSingleItemEditor again = OpenTab(reopened);
            Ui(() => Assert.Equal("after the edit", FieldRow(again, "descri").Cells[1].Value));

            // The background check flags a required field left empty.
            Ui(() => EditField(again, "title", ""));
            // Emptying the title is left to the background validation, so the test polls until the
            // row's error text equals the required-field message.
            WaitFor(() => FieldRow(again, "title").ErrorText == ModelSupport.ErrorMessage("RequiredFieldEmpty"), 30);

            // Closing the tab with Yes to saving, when the save fails, keeps the tab and its edits.
            bool closed = true;
            List<string> messages;
            // An open handle with FileShare.None blocks every other open of the metadata file
            // while it is held, so the save during the close fails.
            using (new FileStream(reopened.MetadataFileName, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                messages = Answering(() => closed = FormParent.Instance.CloseFrame(reopened, true),
                    box => box.DialogResult = DialogResult.Yes);
            }
            Assert.False(closed);
            // Split('{')[0] keeps the text before the first format placeholder, so the shown
            // message matches even with its arguments filled in; a template such as "Unable to
            // save {0}" is compared as the prefix "Unable to save ".
            Assert.Contains(messages, m => m.StartsWith(ModelSupport.ErrorMessage("UnableToSaveMetadata").Split('{')[0]));
            Ui(() => Assert.True(again.IsDirty));
            Ui(() => FormParent.Instance.CloseFrame(reopened, false));
        }

        [Fact]
        public void VocabularyTermDoubleClickedLandsInTheField()
        {
            cdmItem item = AddItems("vocabulary", "Letter with a subject")[0];
            FrameSingleItemEditor editor = OpenTab(item);
            ListBox terms = null;
            DataGridViewRow subject = null;
            Ui(delegate
            {
                terms = Named<ListBox>(editor.controlledVocabularyFrame, "listBoxTerms");
                subject = FieldRow(editor, "subjec");
                // Making the subject value cell current is what gives the vocabulary list that
                // field's terms; they arrive asynchronously, so the next step polls until
                // "Bridges" appears.
                subject.DataGridView.CurrentCell = subject.Cells[1];
            });
            WaitFor(() => terms.Items.Cast<object>().Any(t => t.ToString().Contains("Bridges")));

            Ui(delegate
            {
                Action<string> pick = delegate (string term)
                {
                    terms.SelectedIndex = terms.Items.Cast<object>().ToList().FindIndex(t => t.ToString().Contains(term));
                    // OnDoubleClick is protected, so reflection calls it to raise the list's
                    // DoubleClick as a mouse double click would.
                    typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(terms, new object[] { EventArgs.Empty });
                };
                pick("Bridges");
                Assert.Equal("Bridges;", subject.Cells[1].Value);
                // While the field is being typed in, the partly typed last term is the one replaced.
                subject.DataGridView.BeginEdit(true);
                Control typed = subject.DataGridView.EditingControl;
                typed.Text = "Bridges; Tra";
                pick("Trains");
                Assert.Equal("Bridges; Trains;", typed.Text);
                typed.Text = "Sno";
                pick("Snow");
                Assert.Equal("Snow;", typed.Text);
                // Cancelling the edit and closing with false leaves the item unsaved for later
                // tests.
                subject.DataGridView.CancelEdit();
                FormParent.Instance.CloseFrame(item, false);
            });

            // A block smaller than the vocabulary: its range line gives the first term, the total
            // and the count.
            cdmControlledVocabulary block = new cdmControlledVocabulary(
                cdmProfile.Instance.Collection.MetadataFields.Single(f => f.NickName == "subjec"), cdmProfile.Instance.Collection.CollectionAlias);
            // The block size is a profile setting shared by every test, so it is lowered to 5 only
            // for this fetch and put back in finally even when an assertion fails.
            int download = cdmProfile.Instance.CVocabTermsToDownload;
            cdmProfile.Instance.CVocabTermsToDownload = 5;
            try
            {
                // Fetching from term 1 with a block of 5 returns 5 terms; the range reports 10
                // terms in total and an end of 5.
                Assert.Equal(5, block.EndFetch(block.BeginFetch(1, null)).Length);
                Assert.Equal(10u, block.TotalTerms);
                Assert.Equal(5u, block.End);
            }
            finally
            {
                cdmProfile.Instance.CVocabTermsToDownload = download;
            }
        }

        [Fact]
        public void FindAndReplaceChangesTheWordInEveryItemThatHasIt()
        {
            cdmItem[] mills = AddItems("the zorbold mill", "Mill one", "Mill two");
            cdmItem bridge = AddItems("a zorb bridge", "No mill")[0];
            int description = FieldIndex("descri");
            // Starts as true, so the later false assertion holds only if the dialog callback ran
            // and read the checkbox.
            bool compoundOptionShown = true;

            List<string> messages = Answering(() => FormParent.Instance.workspace.FindAndReplace(), dialog =>
            {
                compoundOptionShown = Named<CheckBox>(dialog, "checkBoxReplaceCpd").Visible;
                Named<ComboBox>(dialog, "comboBoxFindTerm").Text = "zorbold";
                Named<ComboBox>(dialog, "comboBoxReplaceTerm").Text = "zorbnew";
                Named<Button>(dialog, "buttonReplaceAll").PerformClick();
                dialog.Close();
            });
            // With wildcards, the other characters of the term match only themselves.
            cdmItem saint = AddItems("St. Paul mill", "Saint mill")[0];
            cdmItem stx = AddItems("Stx Paul mill", "Stx mill")[0];
            messages.AddRange(Answering(() => FormParent.Instance.workspace.FindAndReplace(), dialog =>
            {
                Named<CheckBox>(dialog, "checkBoxUseWildcards").Checked = true;
                Named<ComboBox>(dialog, "comboBoxFindTerm").Text = "St. P*l";
                Named<ComboBox>(dialog, "comboBoxReplaceTerm").Text = "Saint Paul";
                Named<Button>(dialog, "buttonReplaceAll").PerformClick();
                dialog.Close();
            }));
            Assert.Equal("Saint Paul mill", saint.ReturnMetadataField((uint)description));
            // In "St. P*l" the period matches only a period, so "Stx Paul mill" does not match and
            // stays as it was.
            Assert.Equal("Stx Paul mill", stx.ReturnMetadataField((uint)description));

            foreach (cdmItem mill in mills)
            {
                Assert.Equal("the zorbnew mill", mill.ReturnMetadataField((uint)description));
                // The replaced value is checked both in memory and in the item's metadata file, so
                // Replace All also saves.
                Assert.Contains("the zorbnew mill", File.ReadAllText(mill.MetadataFileName));
            }
            Assert.Equal("a zorb bridge", bridge.ReturnMetadataField((uint)description));
            // One message from each Replace All run: two in all over both runs.
            Assert.Equal(2, messages.Count);
            Assert.False(compoundOptionShown);

            // The item tab's Find Next in one field, from that field's row, selects the word. Once
            // it is replaced at the end of the text, the next Find Next finds no more.
            FrameSingleItemEditor editor = OpenTab(mills[0]);
            cdmMetadata field = cdmProfile.Instance.Collection.MetadataFields[description];
            // After the replace the description is "the zorbnew mill"; the first FindNext selects
            // "mill", ReplaceSelection turns it into "works", and the second FindNext, now at the
            // end of the text, shows only the no-more-occurrences message.
            var word = new System.Text.RegularExpressions.Regex("mill");
            // Find Next starts from the current cell, so the description row's value cell is made
            // current first.
            Ui(() => FieldRow(editor, "descri").DataGridView.CurrentCell = FieldRow(editor, "descri").Cells[1]);
            List<string> found = Answering(delegate
            {
                editor.FindNext(word, field);
                editor.metaFieldsEditor.ReplaceSelection(word, "works");
                editor.FindNext(word, field);
            });
            Assert.Equal(new[] { SOLRINOR.Resources.ApplicationStrings.FindNoMoreOccurrences }, found);
            Ui(() => Assert.Equal("the zorbnew works", FieldRow(editor, "descri").DataGridView.EditingControl.Text));
            Ui(() => FormParent.Instance.CloseFrame(mills[0], false));
        }

        [Fact]
        public void SpellCheckOfAnItemFindsTheMisspeltWord()
        {
            // The spell checker is set up on the UI thread before the item's spell check uses it.
            Ui(() => SpellCheck.Instance.Initialize());
            cdmItem item = AddItems("A shrt note", "Spelling letter")[0];
            FrameSingleItemEditor editor = OpenTab(item);

            string shown = null;
            Answering(() => editor.SpellCheckItem(), dialog =>
            {
                // Joins the text of every label in the spelling dialog, so the misspelt word is
                // found whichever label shows it.
                shown = string.Join(" ", allLabels(dialog).Select(l => l.Text));
                dialog.Close();
            });
            Assert.Contains("shrt", shown);
            Ui(() => FormParent.Instance.CloseFrame(item, false));
        }

        [Fact]
        public void TextFileLandsInTheChosenField()
        {
            cdmItem item = AddItems("no transcript yet", "Letter with a transcript")[0];
            // A GUID name keeps the temporary file from clashing with any other file; it is
            // deleted once the dialog has read it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "Dear Sir, the harbor is finished.");
            FrameSingleItemEditor editor = OpenTab(item);

            Answering(() => editor.AddTextFile(), dialog =>
            {
                Named<TextBox>(dialog, "textBoxFile").Text = file;
                ComboBox fields = Named<ComboBox>(dialog, "comboBoxField");
                fields.SelectedItem = fields.Items.Cast<cdmMetadata>().Single(m => m.NickName == "descri");
                Named<Button>(dialog, "buttonOK").PerformClick();
            });
            File.Delete(file);

            Ui(delegate
            {
                Assert.Equal("Dear Sir, the harbor is finished.", FieldRow(editor, "descri").Cells[1].Value);
                // Loading a text file edits the field but does not save it, so the tab is dirty
                // and is closed with false.
                Assert.True(editor.IsDirty);
                FormParent.Instance.CloseFrame(item, false);
            });
        }

        [Fact]
        public void OcrIsOfferedNowhereAndAnOcrThatReachesTheEngineReportsNoLicence()
        {
            string jpg = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            // A blank 60 by 80 JPEG is enough for an image item; its pixels are never checked.
            using (Bitmap page = new Bitmap(60, 80))
            {
                page.Save(jpg, ImageFormat.Jpeg);
            }
            cdmProfile profile = cdmProfile.Instance;
            // The image is created through the Begin and End pair, so EndCreateImage returns only
            // once the item exists.
            cdmImage image = cdmImage.EndCreateImage(cdmImage.BeginCreateNewImage(ar => { }, jpg, profile.Collection, null,
                false, true, profile.ProfileLocation, true, cdmItem.EnumPageTranscripts.NoTranscripts, null, null));
            Ui(delegate
            {
                profile.WorkspaceItems.AddItem(image);
                FormParent.Instance.workspace.LoadView();
            });
            FrameSingleItemEditor editor = OpenTab(image);
            // The main window offers no OCR command for the open image tab.
            Ui(() => Assert.False(FormParent.Instance.EnableOcr));

            // The command run anyway (as a saved path would) meets the engine's refusal.
            string message = null;
            // OcrItem runs on the UI thread and does not return while its message box is open, so
            // this thread polls the open forms every 100 ms for up to 30 seconds, records the
            // box's text and closes it on the box's own thread through BeginInvoke.
            Thread closer = new Thread(delegate()
            {
                DateTime end = DateTime.Now.AddSeconds(30);
                while (message == null && DateTime.Now < end)
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Only a form whose type has a private msgbox_text field gives a non-null
                        // result, so every other open form is skipped.
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null && f.Visible)
                        {
                            message = (string)text.GetValue(f);
                            f.BeginInvoke((MethodInvoker)f.Close);
                        }
                    }
                    Thread.Sleep(100);
                }
            });
            closer.Start();
            Ui(() => editor.OcrItem());
            // The 40 second join outlasts the thread's 30 second loop, so a false result means the
            // thread never finished.
            Assert.True(closer.Join(TimeSpan.FromSeconds(40)));
            Assert.Contains("not licensed", message);
            // The progress dialog the worker ends leaves the main window usable.
            Ui(() => Assert.True(FormParent.Instance.Enabled));
            Ui(() => FormParent.Instance.CloseFrame(image, false));
        }

        [Fact]
        public void FillCopiesTheCurrentCellIntoTheOtherSelectedCellsOfItsColumn()
        {
            // The three descriptions are "filled value", "second old" and empty; the first item's
            // cell is made current, so its value is the one copied.
            cdmItem[] items = AddItems("filled value", "Fill one")
                .Concat(AddItems("second old", "Fill two"))
                .Concat(AddItems("", "Fill three")).ToArray();
            int description = FieldIndex("descri");
            int title = FieldIndex("title");

            Ui(delegate
            {
                DataGridView grid = selectCells(items, description);
                // A title cell of the third item is selected too, to show that the fill writes
                // only into the current cell's column.
                rowOf(grid, items[2]).Cells[title].Selected = true;
                FormParent.Instance.workspace.FillSelectedCells();
            });

            foreach (cdmItem item in items)
            {
                Assert.Equal("filled value", item.ReturnMetadataField((uint)description));
                // The file check shows that the fill also saves each item.
                Assert.Contains("filled value", File.ReadAllText(item.MetadataFileName));
            }
            // A selected cell of another column keeps its own value.
            Assert.Equal("Fill three", items[2].ReturnMetadataField((uint)title));
        }

        [Fact]
        public void CutCopyAndPasteMoveCellValuesBetweenItems()
        {
            // Clip one holds the text; Clip two and Clip three start with an empty description.
            cdmItem[] items = AddItems("clipped words", "Clip one").Concat(AddItems("", "Clip two", "Clip three")).ToArray();
            uint description = (uint)FieldIndex("descri");

            Ui(delegate
            {
                FrameWorkspace workspace = FormParent.Instance.workspace;
                selectCells(new[] { items[0] }, (int)description);
                // Copy from item 0 to item 1, then cut from item 0 to item 2; the cut empties item
                // 0's cell and the paste fills item 2.
                workspace.Copy();
                selectCells(new[] { items[1] }, (int)description);
                workspace.Paste();
                selectCells(new[] { items[0] }, (int)description);
                workspace.Cut();
                selectCells(new[] { items[2] }, (int)description);
                workspace.Paste();
            });

            // After the cut the field may read as null or as empty, so null is treated as empty.
            Assert.Equal("", items[0].ReturnMetadataField(description) ?? "");
            Assert.Equal("clipped words", items[1].ReturnMetadataField(description));
            Assert.Equal("clipped words", items[2].ReturnMetadataField(description));
            Assert.Contains("clipped words", File.ReadAllText(items[2].MetadataFileName));
        }

        [Fact]
        public void RemovedItemLeavesTheProjectWithItsTabAndFilesAndTheOthersStay()
        {
            cdmItem[] items = AddItems("to remove", "Removed letter", "Kept letter");
            // The item's tab is opened first, so the removal below must also close it.
            OpenTab(items[0]);
            string file = items[0].MetadataFileName;
            Assert.True(File.Exists(file));

            // No keeps the item; Yes removes it.
            Answering(delegate
            {
                selectCells(new[] { items[0] }, FieldIndex("title"));
                FormParent.Instance.workspace.RemoveSelectedItems();
            }, box => box.DialogResult = DialogResult.No);
            // Answering No leaves the item in the project; only the second run, answered Yes,
            // removes it.
            Assert.Contains(items[0], workspaceItems());
            Answering(delegate
            {
                selectCells(new[] { items[0] }, FieldIndex("title"));
                FormParent.Instance.workspace.RemoveSelectedItems();
            }, box => box.DialogResult = DialogResult.Yes);

            Assert.DoesNotContain(items[0], workspaceItems());
            Assert.Contains(items[1], workspaceItems());
            // Removal also deletes the item's metadata file from disk.
            Assert.False(File.Exists(file));
            Ui(delegate
            {
                Assert.Null(find<FrameSingleItemEditor>(FormParent.Instance, e => e.MainItem == items[0]));
                Assert.Null(rowOf(grid(), items[0]));
            });
        }

        [Fact]
        public void UnlockedItemCanBeCheckedOutByAnotherUserAndStaysInTheProject()
        {
            cdmProfile profile = cdmProfile.Instance;
            cdmSearchDataSet search = new cdmSearchDataSet(profile);
            // Searches the server and checks out the first hit, as the find tab does, before
            // adding it to the project.
            search.EndGetNext(search.BeginSearch(new[] { "&CISOFIELD1=CISOSEARCHALL&CISOBOX1=lighthouse&CISOOP1=all" }, null));
            cdmItem item = search.GetItem(1);
            cdmItem[] taken;
            cdmItem[] held;
            Assert.True(search.EndLockRecords(search.BeginLockRecords(new[] { item }, null), out taken, out held));
            Ui(delegate
            {
                // As the find tab checks items out into the project.
                profile.WorkspaceItems.AddItem(taken);
                FormParent.Instance.workspace.LoadView();
            });
            // While this user holds the item, the second account cannot check it out.
            Assert.False(lockableByEditor(item));

            Answering(delegate
            {
                selectCells(new[] { item }, FieldIndex("title"));
                FormParent.Instance.workspace.UnlockSelectedItems();
            }, box => box.DialogResult = DialogResult.Yes);
            // The unlock finishes in the background, so the test waits until the workspace drops
            // its wait cursor.
            WaitFor(() => !FormParent.Instance.workspace.UseWaitCursor);

            // After the unlock the item stays in the project and the second account can check it
            // out.
            Assert.Contains(item, workspaceItems());
            Assert.True(lockableByEditor(item));
            // Removes the item from the project and reloads the grid, so later tests do not see
            // it.
            Ui(() => profile.WorkspaceItems.RemoveItem(new[] { item }));
            Ui(() => FormParent.Instance.workspace.LoadView());
        }

        [Fact]
        public void SaveAndNextAndSaveAndBackSaveTheItemAndOpenItsNeighbour()
        {
            cdmItem[] items = AddItems("not yet", "Neighbour one", "Neighbour two");
            FrameSingleItemEditor first = OpenTab(items[0]);
            Ui(delegate
            {
                EditField(first, "descri", "saved on the way");
                // Save and Next saves the first item, closes its tab and opens the next item of
                // the project.
                toolButton(first, "toolStripButtonSaveNext").PerformClick();
            });
            Assert.Contains("saved on the way", File.ReadAllText(items[0].MetadataFileName));

            FrameSingleItemEditor second = null;
            Ui(delegate
            {
                Assert.Null(find<FrameSingleItemEditor>(FormParent.Instance, e => e.MainItem == items[0]));
                second = find<FrameSingleItemEditor>(FormParent.Instance, e => e.MainItem == items[1]);
                Assert.NotNull(second);
                // The last item of the project has nothing after it.
                Assert.False(toolButton(second, "toolStripButtonSaveNext").Enabled);
            });
            // The new tab loads its item asynchronously, and the buttons are used only after
            // loading ends.
            WaitFor(() => !second.metaFieldsEditor.LoadingItem);

            // Save and Back reopens the first item and closes the second item's tab, as the checks
            // below show.
            Ui(() => toolButton(second, "toolStripButtonSaveBack").PerformClick());
            FrameSingleItemEditor again = null;
            Ui(() => again = find<FrameSingleItemEditor>(FormParent.Instance, e => e.MainItem == items[0]));
            Assert.NotNull(again);
            WaitFor(() => !again.metaFieldsEditor.LoadingItem);
            Ui(delegate
            {
                Assert.Equal("saved on the way", FieldRow(again, "descri").Cells[1].Value);
                Assert.Null(find<FrameSingleItemEditor>(FormParent.Instance, e => e.MainItem == items[1]));
                FormParent.Instance.CloseFrame(items[0], false);
            });
        }

        private static DataGridView grid()
        {
            return Named<DataGridView>(FormParent.Instance.workspace, "dataGridViewWorkspace");
        }

        private static DataGridViewRow rowOf(DataGridView grid, cdmItem item)
        {
            // Rows carry their item in Tag and are matched by reference; returns null when the
            // item has no row, for example after removal.
            return grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == item);
        }

        /// <summary>
        /// Selects the items' cells of one column, the first being the current cell (UI thread).
        /// </summary>
        private static DataGridView selectCells(cdmItem[] items, int column)
        {
            DataGridView grid = WorkspaceTests.grid();
            // Clearing first means only the cells chosen here are selected. Setting the current
            // cell also selects it, so the first item's cell is both current and selected; an item
            // without a row throws here.
            grid.ClearSelection();
            grid.CurrentCell = rowOf(grid, items[0]).Cells[column];
            foreach (cdmItem item in items)
            {
                rowOf(grid, item).Cells[column].Selected = true;
            }
            return grid;
        }

        private static cdmItem[] workspaceItems()
        {
            cdmLocalDataSet workspace = cdmProfile.Instance.WorkspaceItems;
            // Project items are indexed from 1 to NumItems, so the range starts at 1.
            return Enumerable.Range(1, (int)workspace.NumItems).Select(i => workspace.GetItem((uint)i)).ToArray();
        }

        private static ToolStripItem toolButton(Control frame, string name)
        {
            // Only each tool strip's top-level items are searched, not drop-down sub-items; a
            // missing name throws, so a misspelt button name fails the test instead of returning
            // null.
            foreach (ToolStrip strip in AllControls(frame).OfType<ToolStrip>())
            {
                foreach (ToolStripItem item in strip.Items)
                {
                    if (item.Name == name)
                    {
                        return item;
                    }
                }
            }
            throw new InvalidOperationException("no button " + name);
        }

        /// <summary>
        /// Whether a second user can check the item out now (released again at once).
        /// </summary>
        private static bool lockableByEditor(cdmItem item)
        {
            cdmServer server = cdmProfile.Instance.Collection.server;
            // Switches the shared server connection to a second account; finally switches it back
            // even when the search or lock throws, so later calls still run as the first account.
            server.SetCredentials("editor", "editor");
            try
            {
                cdmSearchDataSet search = new cdmSearchDataSet(cdmProfile.Instance);
                search.EndGetNext(search.BeginSearch(new[] { "&CISOFIELD1=CISOSEARCHALL&CISOBOX1=lighthouse&CISOOP1=all" }, null));
                cdmItem other = search.GetItem(1);
                cdmItem[] taken;
                cdmItem[] held;
                // Counts as lockable only when the lock call succeeds and exactly one item was
                // taken.
                bool locked = search.EndLockRecords(search.BeginLockRecords(new[] { other }, null), out taken, out held)
                              && taken != null && taken.Length == 1;
                if (locked)
                {
                    // A lock that succeeds is released at once, so the check leaves the item free
                    // again.
                    cdmProfile.Instance.WorkspaceItems.EndUnLockRecords(cdmProfile.Instance.WorkspaceItems.BeginUnlockRecords(taken, null));
                }
                return locked;
            }
            finally
            {
                server.SetCredentials("admin", "admin");
            }
        }

        private static string[] titlesInOrder(cdmItem[] items)
        {
            cdmLocalDataSet workspace = cdmProfile.Instance.WorkspaceItems;
            // Orders the given items by their position in the project's item list, so the result
            // shows the order the sort left there.
            return items.OrderBy(i => workspace.IndexOf(i)).Select(i => i.ReturnTitle()).ToArray();
        }
    }
}
