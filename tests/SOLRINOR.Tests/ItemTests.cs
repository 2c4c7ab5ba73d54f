/*
 * Drives the item features of an open project through their dialogs, wizards and viewer on the UI
 * thread, then checks the workspace items, metadata and image files that result. Each test writes
 * small JPEG files into fresh folders and adds them with addSingle or a batch import. A test works
 * a modal form by registering a WhenShown handler before the call that opens it, so the handler
 * fills the form and presses its button once the form appears. Multi-page flows nest these
 * handlers so that each page registers the next page's handler before pressing Next. All tests
 * share one project, so they read the workspace count before a change and find new items by
 * 1-based position from it, and they restore changes to the shared profile or thumbnails folder in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SOLRINOR;
using SOLRINOR.MetadataTemplates;
using Xunit;
using static SOLRINOR.Tests.WorkspaceSupport;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// Items of an open project: add one, add many with mapped metadata, replace, thumbnail,
    /// permissions and the image viewer.
    /// </summary>
    [Collection("Project")]
    public class ItemTests
    {
        /// <summary>
        /// The project shared by every test in the "Project" collection. xUnit runs tests in one
        /// collection one at a time, so item counts read at a test's start hold until that test
        /// changes them.
        /// </summary>
        private readonly ProjectFixture p_Project;

        /// <summary>
        /// xUnit injects the collection's single fixture instance, so workspace items added by one
        /// test stay visible to the next.
        /// </summary>
        public ItemTests(ProjectFixture project)
        {
            p_Project = project;
        }

        [Fact]
        public void AnImageAddedAsASingleItemHasItsThumbnailAndTemplateMetadata()
        {
            string file = Path.Combine(ModelSupport.NewDirectory("solrinor-items-"), "harbour.jpg");
            // A 64 by 48 image carrying a maker tag, which gives the template below a value to
            // copy into the creator field.
            writeJpeg(file, Color.SteelBlue, "Acme Camera");
            cdmTemplateCollection template = p_Project.Profile.GetTemplateCollection(cdmTemplateCollection.TemplateNames.JPG);
            // The template is changed before the add so the new item is built with these settings.
            // The assertions below tie each setting to its result: the subject takes the file
            // name, the description takes the size, the creator takes the tag and the title takes
            // the fixed text.
            template.Active = true;
            template.SetField("subjec", 4, "", null);
            template.SetField("descri", 3, "", null);
            template.SetField("creato", 50, "", "558");
            template.SetField("title", 0, "Harbour photo", null);
            cdmItem item;
            try
            {
                item = addSingle(file);
            }
            finally
            {
                // Only the title is cleared again and the profile is saved. This keeps "Harbour
                // photo" off items that later tests add through the same shared profile.
                template.SetField("title", 0, "", null);
                ProjectFixture.Ui(() => p_Project.Profile.SaveProfile());
            }

            Assert.Equal("Harbour photo", item.GetMetadata("title").FieldValue);
            Assert.Equal("Harbour photo", item.Title);
            Assert.Equal("harbour.jpg", item.GetMetadata("subjec").FieldValue);
            // The description is the file length followed by " bytes", so a 1234-byte file gives
            // "1234 bytes".
            Assert.Equal(new FileInfo(file).Length + " bytes", item.GetMetadata("descri").FieldValue);
            Assert.Equal("Acme Camera", item.GetMetadata("creato").FieldValue);
            Assert.True(File.Exists(item.IconFileName), item.IconFileName);

            // A file that gets no thumbnail (its type's icon is gone) is added without one, and a
            // thumbnail chosen for it later is kept in the project's folder.
            string notesFile = Path.Combine(Path.GetDirectoryName(file), "notes.txt");
            // A .txt file is used because it is not an image, so it depends on its type's icon for
            // a thumbnail.
            File.WriteAllText(notesFile, "Harbour notes");
            string thumbnails = Path.Combine(p_Project.Profile.ProfileLocation, "thumbnails");
            string aside = ModelSupport.NewDirectory("solrinor-thumbnails-");
            // The list is taken before the move so the finally block can return each file to its
            // own path by name.
            string[] icons = Directory.GetFiles(thumbnails, "*.gif");
            cdmItem notes;
            foreach (string icon in icons)
            {
                // The icons are moved, not deleted, so the folder can be restored exactly for the
                // other tests.
                File.Move(icon, Path.Combine(aside, Path.GetFileName(icon)));
            }
            try
            {
                notes = addSingle(notesFile);
            }
            finally
            {
                // Runs even if the add throws; without it, every later test would see a thumbnails
                // folder with no icons.
                foreach (string icon in icons)
                {
                    File.Move(Path.Combine(aside, Path.GetFileName(icon)), icon);
                }
            }
            Assert.True(string.IsNullOrEmpty(notes.IconFileName));
            // The JPEG becomes the thumbnail, and the path check shows the icon now lives under
            // the project's folder rather than at its source location.
            notes.ReplaceIcon(file);
            Assert.StartsWith(p_Project.Profile.ProfileLocation, notes.IconFileName);
        }

        [Fact]
        public void AReplacedFileAndAReplacedThumbnailShowAndTheViewerRotatesTheImage()
        {
            // The item tab and Save and back below need the main window's workspace, so it is
            // opened only when it is not already open.
            if (FormParent.Instance.workspace == null)
            {
                OpenInMainWindow();
            }
            string dir = ModelSupport.NewDirectory("solrinor-items-");
            string first = Path.Combine(dir, "first.jpg");
            string second = Path.Combine(dir, "second.jpg");
            writeJpeg(first, Color.Red, "Acme Camera");
            writeJpeg(second, Color.Blue, "Acme Camera");
            // The neighbour is added first from the same file, so it sits just before the tested
            // item; Save and back later has to open it.
            cdmItem neighbour = addSingle(first);
            cdmItem item = addSingle(first);
            // Checks the centre pixel of the thumbnail. Red means the thumbnail was made from
            // first.jpg, which lets the later blue checks show that replacing the file changed it.
            Assert.True(colorOf(item.IconFileName).R > 200);
            string folder = p_Project.Profile.ProfileLocation;
            // The file count of the project folder is taken before the replace. It is compared
            // afterwards to show the replace leaves no extra files.
            int files = Directory.GetFiles(folder).Length;

            // The item tab's Replace Item: the file, a display image (the default) and OK.
            FrameSingleItemEditor editor = OpenTab(item);
            ProjectFixture.Ui(delegate
            {
                // Registered before ReplaceItem, because ReplaceItem shows the dialog modally and
                // the call does not return until the handler presses OK.
                ProjectFixture.WhenShown<DialogReplaceSingleItem>(delegate (DialogReplaceSingleItem dialog)
                {
                    AllControls(dialog).OfType<TextBox>().Single().Text = second;
                    button(dialog, "OK").PerformClick();
                });
                editor.ReplaceItem();
            });
            // The item is read back from the editor instead of reusing item, since the editor's
            // main item is the one that reflects the replace.
            cdmItem replaced = editor.MainItem;
            // The title still comes from the old file name, not from second.jpg.
            Assert.Equal("first", replaced.Title);
            // IndexOf is 0-based and NumItems is a count, so the replaced item is still last; with
            // 5 items, index 4 + 1 equals 5.
            Assert.Equal(p_Project.Profile.WorkspaceItems.IndexOf(replaced) + 1,
                (int)p_Project.Profile.WorkspaceItems.NumItems);
            Assert.Equal(files, Directory.GetFiles(folder).Length);
            // Blue at the centre of both the object file and the thumbnail shows that both were
            // rebuilt from second.jpg.
            Assert.True(colorOf(replaced.ObjectFileName).B > 200);
            Assert.True(colorOf(replaced.IconFileName).B > 200);

            // What the Change Thumbnail dialog does with a chosen file and OK, while the tab shows the thumbnail.
            PictureBox shown = named<PictureBox>(editor.taskPane, "pictureBoxIcon");
            // The tab loads its thumbnail without blocking, so the test waits for it before
            // changing the icon.
            WaitFor(() => shown.Image != null);
            // A unique number keeps the new icon from overwriting another file in the project
            // folder.
            string icon = Path.Combine(folder, "icon" + cdmItem.GetUniqueNumber() + ".jpg");
            CaldaLix.dmImageLibWrapper.GetIcon(first, icon, false);
            // The thumbnail is made from red first.jpg, so its colour tells it apart from the blue
            // one it replaces.
            replaced.ReplaceIcon(icon);
            Assert.True(colorOf(replaced.IconFileName).R > 200);
            // The PictureBox belongs to the UI thread, so its image is read there.
            ProjectFixture.Ui(() => Assert.True(shown.Image.Width > 0));

            // Save and back opens the item before it.
            ProjectFixture.Ui(() => toolItem(editor, "toolStripButtonSaveBack").PerformClick());
            ProjectFixture.Ui(delegate
            {
                // Save and back closes this tab and opens the item before it, which is the
                // neighbour added first. Closing that frame keeps the open tabs from piling up
                // across tests.
                Assert.NotNull(find<FrameSingleItemEditor>(FormParent.Instance, e => e.MainItem == neighbour));
                FormParent.Instance.CloseFrame(neighbour, false);
            });

            // The task pane's Show Image, then the viewer's Rotate button.
            ProjectFixture.Ui(delegate
            {
                // The viewer is built, loaded and shown directly, and disposed by the using block
                // even if an assertion fails.
                using (FormItemViewer viewer = new FormItemViewer(replaced))
                {
                    viewer.LoadItem(replaced);
                    viewer.Show();
                    ToolStripItem rotate = toolItem(viewer, "toolStripButtonRotate90");
                    // Rotation is checked as enabled first, so a disabled button fails here rather
                    // than as a wrong size below.
                    Assert.True(rotate.Enabled);
                    rotate.PerformClick();
                    viewer.Close();
                }
            });
            // The file is read into memory first because Image.FromFile keeps the file locked. The
            // 64 by 48 image written earlier must now be 48 by 64, which shows the rotation was
            // saved into the object file itself.
            using (Image rotated = Image.FromStream(new MemoryStream(File.ReadAllBytes(replaced.ObjectFileName))))
            {
                Assert.Equal(new Size(48, 64), rotated.Size);
            }
            // The images the viewer was shown leave no files behind.
            WaitFor(() => !Directory.GetFiles(folder, "*.jpg").Any(f => Guid.TryParse(Path.GetFileNameWithoutExtension(f), out Guid g)));
        }

        [Fact]
        public void PermissionsGivenToAUserAreTheItemsOwnAndReopenWithIt()
        {
            string file = Path.Combine(ModelSupport.NewDirectory("solrinor-items-"), "gate.jpg");
            writeJpeg(file, Color.Gray, "Acme Camera");
            cdmItem item = addSingle(file);
            string permissions = null;

            // The task pane's Permissions link: add a user name, OK, and the item takes the string.
            ProjectFixture.Ui(delegate
            {
                // This handler serves the input box that the Add Username button opens, so it is
                // registered before the permissions dialog is shown.
                ProjectFixture.WhenShown<DialogInputBox>(delegate (DialogInputBox input)
                {
                    AllControls(input).OfType<TextBox>().Single().Text = "editor";
                    button(input, "OK").PerformClick();
                });
                ProjectFixture.WhenShown<DialogPermissions>(delegate (DialogPermissions dialog)
                {
                    // Add Username opens the input box handled above, which enters "editor" into
                    // the list before OK closes the dialog.
                    named<Button>(dialog, "buttonAddUsername").PerformClick();
                    named<Button>(dialog, "buttonOK").PerformClick();
                });
                using (DialogPermissions dialog = new DialogPermissions(item))
                {
                    // A newly added item starts with an empty permission string.
                    Assert.Equal("", dialog.PermissionString);
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog(ProjectFixture.Parent));
                    permissions = dialog.PermissionString;
                    // The dialog only reports the string; the item keeps it once it is stored in
                    // its permissions field.
                    item.PermissionsField.FieldValue = permissions;
                }
                using (DialogPermissions dialog = new DialogPermissions(item))
                {
                    // A new dialog on the same item reads the stored value back, which shows the
                    // item now owns the string.
                    Assert.Equal(permissions, dialog.PermissionString);
                }
            });
            Assert.Equal("editor", permissions);
        }

        [Fact]
        public void AFolderAndATabDelimitedFileAddThreeItemsWithMappedMetadataAndAMissingColumnIsRefused()
        {
            string dir = ModelSupport.NewDirectory("solrinor-items-");
            // The colour names feed the description column. For example, Color.Red.Name is "Red",
            // so row 0 reads "Scan 0", "Red square", "scan0.jpg".
            Color[] colors = { Color.Red, Color.Green, Color.Blue };
            StringBuilder text = new StringBuilder("Title\tDescription\tFile\n");
            for (int i = 0; i < 3; i++)
            {
                writeJpeg(Path.Combine(dir, "scan" + i + ".jpg"), colors[i], "Acme Camera");
                text.AppendFormat("Scan {0}\t{1} square\tscan{0}.jpg\n", i, colors[i].Name);
            }
            string delimited = Path.Combine(ModelSupport.NewDirectory("solrinor-items-"), "items.txt");
            File.WriteAllText(delimited, text.ToString());
            // GetItem is 1-based, so the new items are expected at before + 1 to before + 3.
            uint before = p_Project.Profile.WorkspaceItems.NumItems;

            cdmBatchAddWizardItems batch = importDelimited(delimited, dir);

            Assert.Empty(batch.Errors);
            Assert.Equal(before + 3, p_Project.Profile.WorkspaceItems.NumItems);
            // The items are added as their imports finish, in any order.
            cdmItem[] added = Enumerable.Range(1, 3).Select(i => p_Project.Profile.WorkspaceItems.GetItem(before + (uint)i))
                .OrderBy(item => item.GetMetadata("title").FieldValue).ToArray();
            // An ordinal sort on "Scan 0", "Scan 1" and "Scan 2" puts them back in loop order, so
            // added[i] pairs with colors[i].
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal("Scan " + i, added[i].GetMetadata("title").FieldValue);
                Assert.Equal(colors[i].Name + " square", added[i].GetMetadata("descri").FieldValue);
            }

            // The same mapping on a file whose File column is missing.
            File.WriteAllText(delimited, "Title\tDescription\nScan 9\tno file\n");
            // The map still names three columns but the file has two, so the import has to fail
            // before it adds anything.
            batch = importDelimited(delimited, dir);

            Assert.Equal(new[] { "The field mapping does not match the columns of the tab-delimited file." }, batch.Errors);
            // The count is unchanged from the first import, which shows the refused file added no
            // items.
            Assert.Equal(before + 3, p_Project.Profile.WorkspaceItems.NumItems);
        }

        [Fact]
        public void ItemsReplacedFromAFolderByTheirTitleShowTheNewFileAndAmbiguousOrMissingFilesAreReported()
        {
            // The random 8-character tag keeps these titles unique in the shared project, so
            // matching by title finds only the three items made here.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            string dir = ModelSupport.NewDirectory("solrinor-items-");
            cdmItem[] items = new cdmItem[3];
            for (int i = 0; i < 3; i++)
            {
                string file = Path.Combine(dir, tag + "-" + i + ".jpg");
                writeJpeg(file, Color.Red, "Acme Camera");
                // An added item takes its file name without the extension as its title, so the
                // titles are tag-0, tag-1 and tag-2.
                items[i] = addSingle(file);
            }
            uint count = p_Project.Profile.WorkspaceItems.NumItems;
            // Item 0 has one new file, item 1 two (one name, two extensions), item 2 none.
            string replacements = ModelSupport.NewDirectory("solrinor-items-");
            writeJpeg(Path.Combine(replacements, tag + "-0.jpg"), Color.Blue, "Acme Camera");
            writeJpeg(Path.Combine(replacements, tag + "-1.jpg"), Color.Blue, "Acme Camera");
            // The same name with .jpg and .jpeg gives item 1 two candidates, which the wizard
            // treats as ambiguous and does not replace.
            writeJpeg(Path.Combine(replacements, tag + "-1.jpeg"), Color.Blue, "Acme Camera");

            // Item > Replace multiple items on the rows: the folder and the Title field, Next, Finish.
            cdmBatchReplaceWizard wizard = null;
            ProjectFixture.Ui(delegate
            {
                // The final page's handler is registered inside the first page's handler. This way
                // it exists before Next shows that page, and the summary handler exists before
                // Finish.
                ProjectFixture.WhenShown<WizardReplaceItems1>(delegate (WizardReplaceItems1 page)
                {
                    ProjectFixture.WhenShown<WizardFinalDialog>(delegate (WizardFinalDialog final)
                    {
                        ProjectFixture.WhenShown<DialogSummary>(delegate (DialogSummary summary) { summary.Close(); });
                        button(final, "Finish").PerformClick();
                    });
                    AllControls(page).OfType<TextBox>().Single().Text = replacements;
                    AllControls(page).OfType<ComboBox>().Single().SelectedItem = "Title";
                    button(page, "Next >").PerformClick();
                });
                // The wizard is kept outside the delegate so its Errors and Warnings can be read
                // after it closes.
                wizard = new cdmBatchReplaceWizard(items, cdmProfile.Instance, FormParent.Instance);
                wizard.StartWizard();
            });

            // A replace changes items in place rather than adding new ones, so the count stays the
            // same.
            Assert.Equal(count, p_Project.Profile.WorkspaceItems.NumItems);
            // The three items are the last three, at positions count - 2, count - 1 and count.
            // Item 0 therefore sits at count - 2 as a new object that shows the blue file.
            cdmItem replaced = p_Project.Profile.WorkspaceItems.GetItem(count - 2);
            Assert.NotSame(items[0], replaced);
            Assert.True(colorOf(replaced.ObjectFileName).B > 200);
            // The ambiguous item is still the same object in its slot, and its name appears in the
            // one error. The item without a file appears in the one warning.
            Assert.Same(items[1], p_Project.Profile.WorkspaceItems.GetItem(count - 1));
            Assert.Single(wizard.Errors);
            Assert.Contains(tag + "-1", wizard.Errors[0]);
            Assert.Single(wizard.Warnings);
            Assert.Contains(tag + "-2", wizard.Warnings[0]);
        }

        [Fact]
        public void AnImageRightAppliedInTheViewerIsTheItemsAndIsDrawnOnTheShownImage()
        {
            string file = Path.Combine(ModelSupport.NewDirectory("solrinor-items-"), "tower.jpg");
            writeJpeg(file, Color.Gray, "Acme Camera");
            cdmItem item = addSingle(file);
            FormItemViewer viewer = null;
            ProjectFixture.Ui(delegate
            {
                // The viewer is kept outside the delegate so the finally block can close and
                // dispose it even if an assertion throws.
                viewer = new FormItemViewer(item);
                viewer.LoadItem(item);
                viewer.Show();
            });
            try
            {
                // The first picture the viewer shows. A flat gray image has a green spread of 0,
                // which is the baseline for the watermark check.
                Image plain = shownImage(viewer, null);
                Assert.Equal(0, spread(plain));

                // The viewer's Image Rights button: the collection's sample watermark, OK.
                ProjectFixture.Ui(delegate
                {
                    // The right is picked by the start of its text, and SelectedIndex is set to
                    // its position in the list.
                    ProjectFixture.WhenShown<DialogApplyImageRights>(delegate (DialogApplyImageRights dialog)
                    {
                        ListBox rights = AllControls(dialog).OfType<ListBox>().Single();
                        rights.SelectedIndex = rights.Items.Cast<string>().ToList().FindIndex(r => r.StartsWith("Sample watermark"));
                        button(dialog, "OK").PerformClick();
                    });
                    toolItem(viewer, "toolStripButtonEditImageRights").PerformClick();
                });

                // Applying the right sets the item's own dmimage field to "1".
                Assert.Equal("1", item.GetMetadata("dmimage").FieldValue);
                // The picture is waited for as a new Image object. A spread above 40 on the
                // once-flat gray shows the watermark is drawn onto it.
                Assert.True(spread(shownImage(viewer, plain)) > 40);
            }
            finally
            {
                ProjectFixture.Ui(delegate { viewer.Close(); viewer.Dispose(); });
            }
        }

        [Fact]
        public void ItemTabKeepsBarsFieldsAndPaneTextsApartAndShowImageOpensAScrollingViewer()
        {
            // The item tab needs the main window, so it is opened first.
            OpenInMainWindow();
            string file = Path.Combine(ModelSupport.NewDirectory("solrinor-items-"), "quay.jpg");
            // A 1600 by 1200 image is large enough that the 100 % view below is wider than the
            // viewer and needs scroll bars.
            ModelSupport.WriteJpeg(file, 1600, 1200, Color.Olive);
            cdmItem item = addSingle(file);
            FrameSingleItemEditor editor = OpenTab(item);
            FormItemViewer viewer = null;
            Ui(delegate
            {
                // Each bar lies above what it serves; the field grid fills its panel.
                Assert.True(Named<ToolStrip>(editor, "toolStripOCREditor").Bottom <= Named<Control>(editor, "splitContainerItemViewer").Top);
                // Bottom no greater than Top means each toolbar ends before the panel it serves
                // begins, so the two do not overlap.
                Assert.True(Named<ToolStrip>(editor, "toolStrip1").Bottom <= Named<Control>(editor, "splitContainerCpd").Top);
                DataGridView grid = Named<DataGridView>(editor, "dataGridViewMetadata");
                Assert.Equal(grid.Parent.ClientSize, grid.Size);
                // The task pane's texts show whole and lie apart.
                AssertLaidOut(editor.taskPane, "task pane");
                // A click on the Show image text opens the viewer.
                LinkLabel show = Named<LinkLabel>(editor.taskPane, "linkLabelShowImage");
                // The click lands 5 pixels in and halfway down, on the start of the link text.
                // LinkLabel decides which link was hit from the mouse position, which PerformClick
                // would not supply.
                MouseEventArgs at = new MouseEventArgs(MouseButtons.Left, 1, 5, show.Height / 2, 0);
                foreach (string e in new[] { "OnMouseDown", "OnMouseUp" })
                {
                    // OnMouseDown and OnMouseUp are protected members of Control, so they are
                    // called through reflection to send a real press and release to the label.
                    typeof(Control).GetMethod(e, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(show, new object[] { at });
                }
                // Exactly one viewer must be open, which shows that the click opened one.
                viewer = Application.OpenForms.OfType<FormItemViewer>().Single();
            });
            try
            {
                // The picture starts under the bar; at 100 % (the display image) it is wider than
                // the viewer, and the scroll bars lie beside it.
                PictureBox picture = null;
                // The picture is found on the UI thread, and its image loads without blocking,
                // hence the wait that follows.
                Ui(() => picture = FindControl<PictureBox>(viewer, null));
                WaitFor(() => picture.Image != null);
                Ui(() => ((ToolStripComboBox)Named<ToolStrip>(viewer, "toolStripItemViewer").Items["toolStripComboBoxZoomLvl"]).SelectedIndex = 5);
                // The wait covers both the image loading at full size and the picture box growing
                // to hold it.
                WaitFor(() => picture.Image.Width > 700 && picture.Width >= picture.Image.Width);
                Ui(delegate
                {
                    ScrollBar bar = Named<ScrollBar>(viewer, "vScrollBarImg");
                    // The picture's panel begins at the toolbar's bottom edge, so the toolbar
                    // covers none of it.
                    Assert.Equal(Named<ToolStrip>(viewer, "toolStripItemViewer").Bottom, picture.Parent.Top);
                    Assert.True(Named<ScrollBar>(viewer, "hScrollBarImg").Visible);
                    // The vertical bar may be hidden. When it shows, it must sit to the right of
                    // the picture's panel, not over it.
                    Assert.True(!bar.Visible || picture.Parent.Right <= bar.Left);
                });
            }
            finally
            {
                // Both the viewer and the item's tab are closed so later tests do not find them
                // open.
                Ui(delegate { viewer.Close(); FormParent.Instance.CloseFrame(item, false); });
            }
        }

        [Fact]
        public void TheBatchAddPagesImportATabDelimitedFileWithTheMappingChosenInTheGrid()
        {
            string dir = ModelSupport.NewDirectory("solrinor-items-");
            // Each row's Creator column is placed third, where the mapping page first maps it to
            // Description by its position.
            StringBuilder text = new StringBuilder("Title\tSubject\tCreator\tFile\n");
            for (int i = 0; i < 2; i++)
            {
                writeJpeg(Path.Combine(dir, "page" + i + ".jpg"), Color.Green, "Acme Camera");
                text.AppendFormat("Page {0}\tLeaves\tAnna {0}\tpage{0}.jpg\n", i);
            }
            string delimited = Path.Combine(ModelSupport.NewDirectory("solrinor-items-"), "pages.txt");
            File.WriteAllText(delimited, text.ToString());
            uint before = p_Project.Profile.WorkspaceItems.NumItems;

            // The home page's Add Multiple Items link, each page filled and left with Next; the
            // mapping page builds its grid in FrameMapMetadata, which the import above does not reach.
            // There the Creator column, mapped to Description by its place, is mapped to Creator.
            cdmBatchAddWizardItems batch = null;
            string title = null;
            // -1 and false stay in place if a page never appears, so the assertions below fail
            // rather than pass by default.
            int folderBrowseOffset = -1;
            bool gridUsable = false;
            string listOpenedOn = null;
            ProjectFixture.Ui(delegate
            {
                // Each page handler registers the next page's handler before it presses Next,
                // because each page opens modally from the one before it.
                ProjectFixture.WhenShown<WizardBatchAddItems>(delegate (WizardBatchAddItems source)
                {
                    // The wizard's title is its name from the resources; the folder's Browse sits by the folder box.
                    title = source.Text;
                    // The vertical distance between the Browse button and the folder box, which
                    // must be at most 10 pixels.
                    folderBrowseOffset = Math.Abs(named<Button>(source, "buttonBrowse").Top - named<TextBox>(source, "textBoxImportDirectory").Top);
                    ProjectFixture.WhenShown<WizardBatchAddItemsItemType>(delegate (WizardBatchAddItemsItemType type)
                    {
                        // A single delegate serves whichever full-resolution page the project's
                        // archive setting brings up. It registers the mapper handler and moves on
                        // with Next.
                        Action<Form> display = delegate (Form page)
                        {
                            ProjectFixture.WhenShown<WizardMetadataMapper>(delegate (WizardMetadataMapper mapper)
                            {
                                DataGridView grid = AllControls(mapper).OfType<DataGridView>().Single();
                                // The grid counts as usable when it is enabled and its bottom edge
                                // fits within its parent's client height.
                                gridUsable = grid.Enabled && grid.Parent.ClientSize.Height >= grid.Bottom;
                                // The row's list, opened the first time, shows the row's field; Creator is picked in it.
                                grid.CurrentCell = grid.Rows[2].Cells[1];
                                // BeginEdit opens the cell's editor, a ComboBox, whose text on
                                // opening is the field the row is already mapped to.
                                grid.BeginEdit(true);
                                ComboBox list = (ComboBox)grid.EditingControl;
                                // Records the row index and the list text, for example "2
                                // Description" for the third row.
                                listOpenedOn = grid.CurrentCell.RowIndex + " " + list.Text;
                                list.SelectedIndex = list.FindStringExact("Creator");
                                // EndEdit commits the choice to the grid before Next reads the
                                // mapping.
                                grid.EndEdit();
                                ProjectFixture.WhenShown<WizardFinalDialog>(delegate (WizardFinalDialog final)
                                {
                                    ProjectFixture.WhenShown<DialogSummary>(delegate (DialogSummary summary) { summary.Close(); });
                                    button(final, "Finish").PerformClick();
                                });
                                button(mapper, "Next >").PerformClick();
                            });
                            button(page, "Next >").PerformClick();
                        };
                        // Which full-resolution page follows the item type page depends on whether
                        // the project's archive file manager is enabled.
                        if (cdmProfile.Instance.ArchiveFileManager.Enabled)
                        {
                            ProjectFixture.WhenShown<WizardBatchAddFullResArchive>(display);
                        }
                        else
                        {
                            ProjectFixture.WhenShown<WizardBatchAddFullResNoArchive>(display);
                        }
                        named<RadioButton>(type, "radioButtonImportFiles").Checked = true;
                        named<TextBox>(type, "textBoxImportDirectory").Text = dir;
                        button(type, "Next >").PerformClick();
                    });
                    named<RadioButton>(source, "radioButtonTabDelimited").Checked = true;
                    named<TextBox>(source, "textBoxAsciiFile").Text = delimited;
                    button(source, "Next >").PerformClick();
                });
                batch = new cdmBatchAddWizardItems(cdmProfile.Instance, ProjectFixture.Parent);
                batch.StartWizard();
                // The wizard has returned once StartWizard ends, and its Errors are still read
                // below.
                batch.Dispose();
            });

            Assert.Equal("Add Multiple Items", title);
            Assert.InRange(folderBrowseOffset, 0, 10);
            Assert.True(gridUsable);
            Assert.Equal("2 Description", listOpenedOn);
            Assert.Empty(batch.Errors);
            Assert.Equal(before + 2, p_Project.Profile.WorkspaceItems.NumItems);
            // The two new items sit at before + 1 and before + 2 in either order, so they are
            // sorted by title before being checked.
            cdmItem[] added = Enumerable.Range(1, 2).Select(i => p_Project.Profile.WorkspaceItems.GetItem(before + (uint)i))
                .OrderBy(item => item.GetMetadata("title").FieldValue).ToArray();
            Assert.Equal(new[] { "Page 0", "Page 1" }, added.Select(item => item.GetMetadata("title").FieldValue));
            Assert.All(added, item => Assert.Equal("Leaves", item.GetMetadata("subjec").FieldValue));
            Assert.Equal(new[] { "Anna 0", "Anna 1" }, added.Select(item => item.GetMetadata("creato").FieldValue));
        }

        /// <summary>
        /// What the batch-add pages set for a tab-delimited import of items (file, folder, item
        /// type, display images, metadata map), then the import the final page starts.
        /// </summary>
        private static cdmBatchAddWizardItems importDelimited(string delimited, string dir)
        {
            // Runs on the UI thread and sets directly the values the pages would set, then starts
            // the import without showing any page.
            cdmBatchAddWizardItems batch = null;
            ProjectFixture.Ui(delegate
            {
                batch = new cdmBatchAddWizardItems(cdmProfile.Instance, ProjectFixture.Parent);
                batch.ImportUsingAscii = true;
                batch.AsciiImportFile = delimited;
                batch.AsciiImportDirectory = dir;
                batch.ObjectType = cdmBatchAddWizardBaseClass.EnumObjectType.Item;
                batch.AutoGenerateDerivative = true;
                // The two tab-separated lists pair by position with the file's columns. The first
                // gives each column's field and the second its type, so the third column is read
                // as the file to add.
                batch.setMaps("title\tdescri\tCISOFILENAME", "text\ttext\tcdmFile");
                batch.StartImport();
            });
            return batch;
        }

        /// <summary>
        /// Adds one file as the home page's Add Item link does: the add dialog gets the file and
        /// OK, the summary is closed; returns the new workspace item.
        /// </summary>
        private cdmItem addSingle(string file)
        {
            // The count is read first because the new item is expected to be appended at before +
            // 1.
            uint before = p_Project.Profile.WorkspaceItems.NumItems;
            cdmAddSingleItem add = null;
            ProjectFixture.Ui(delegate
            {
                ProjectFixture.WhenShown<DialogAddItems>(delegate (DialogAddItems dialog)
                {
                    // The file is put into the dialog's only list and selected, so OK adds exactly
                    // that file.
                    ListBox files = dialog.Controls.OfType<ListBox>().Single();
                    files.Items.Add(file);
                    files.SelectedIndex = 0;
                    button(dialog, "OK").PerformClick();
                });
                // Registered before StartWizard, since the summary opens during the wizard and the
                // call returns only after it closes.
                ProjectFixture.WhenShown<DialogSummary>(delegate (DialogSummary summary) { summary.Close(); });
                add = new cdmAddSingleItem();
                add.StartWizard(ProjectFixture.Parent);
            });
            Assert.Empty(add.Errors);
            Assert.Equal(before + 1, p_Project.Profile.WorkspaceItems.NumItems);
            // GetItem is 1-based, so before + 1 is the item just added.
            return p_Project.Profile.WorkspaceItems.GetItem(before + 1);
        }

        /// <summary>
        /// The viewer's picture once one other than previous has arrived (it is fetched in the background).
        /// </summary>
        private static Image shownImage(FormItemViewer viewer, Image previous)
        {
            // Polls up to 100 times, 100 ms apart, about 10 seconds in all. It stops as soon as
            // the picture holds an image other than previous; the asserts then fail if the wait
            // ran out.
            Image shown = null;
            for (int i = 0; i < 100 && (shown == null || shown == previous); i++)
            {
                System.Threading.Thread.Sleep(100);
                ProjectFixture.Ui(delegate { shown = AllControls(viewer).OfType<PictureBox>().Single().Image; });
            }
            Assert.NotNull(shown);
            Assert.NotSame(previous, shown);
            return shown;
        }

        /// <summary>
        /// The difference between the brightest and the darkest pixel's green value.
        /// </summary>
        private static int spread(Image image)
        {
            // min starts at 255 and max at 0, so the first pixel sets both. An image with no
            // pixels would return 0 - 255 = -255.
            int min = 255;
            int max = 0;
            ProjectFixture.Ui(delegate
            {
                // The image belongs to the viewer's PictureBox, so its pixels are read on the UI
                // thread. For example, green values from 128 to 255 give a spread of 127.
                Bitmap bmp = (Bitmap)image;
                for (int x = 0; x < bmp.Width; x++)
                {
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        int g = bmp.GetPixel(x, y).G;
                        min = Math.Min(min, g);
                        max = Math.Max(max, g);
                    }
                }
            });
            return max - min;
        }

        /// <summary>
        /// Returns the centre pixel, for example (32, 24) for a 64 by 48 image. The file is read
        /// into memory first, so it is not held open and can be replaced or rotated afterwards.
        /// </summary>
        private static Color colorOf(string imageFile)
        {
            using (Bitmap bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(imageFile))))
            {
                return bmp.GetPixel(bmp.Width / 2, bmp.Height / 2);
            }
        }

        /// <summary>
        /// Looks through the items of every ToolStrip under the parent. Single throws if no item or
        /// more than one item has the name.
        /// </summary>
        private static ToolStripItem toolItem(Control parent, string name)
        {
            return AllControls(parent).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(b => b.Name == name);
        }

        /// <summary>
        /// Single throws when no control or more than one control of type T has the name, which
        /// catches layout renames.
        /// </summary>
        private static T named<T>(Control parent, string name) where T : Control
        {
            return AllControls(parent).OfType<T>().Single(c => c.Name == name);
        }

        /// <summary>
        /// Ampersands are removed so a caption such as "&amp;OK" matches "OK". First takes the
        /// earliest match in AllControls order.
        /// </summary>
        private static Button button(Form form, string text)
        {
            return AllControls(form).OfType<Button>().First(b => b.Text.Replace("&", "") == text);
        }

        /// <summary>
        /// A small JPEG with an EXIF block naming the camera maker (tag 0x010F).
        /// </summary>
        private static void writeJpeg(string path, Color color, string make)
        {
            // 64 wide and 48 high. The rotate check depends on these sizes swapping to 48 by 64.
            ModelSupport.WriteJpeg(path, 64, 48, color);
            ModelSupport.AddExifText(path, 0x010F, make);
        }
    }
}
