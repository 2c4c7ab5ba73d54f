/*
 * Drives the project's settings dialogs on the UI thread of ProjectFixture and checks the saved
 * profile or server state afterwards. Each test opens a dialog with Show or ShowDialog inside
 * ProjectFixture.Ui. Dialogs that open later are handled by WhenShown timers, which must be armed
 * before the click that opens them, and closeMessageBoxes collects any message box texts while it
 * is active. The private helpers add items through the add-item wizard, create watermarks through
 * the image rights dialog, build a one-page PDF and read a JPEG's quantization table. The tests
 * share one project with ModelTests, and those that change settings restore them in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRINOR;
using SOLRINOR.ImageRights;
using SOLRINOR.MetadataTemplates;
using Xunit;
using static SOLRINOR.Tests.WorkspaceSupport;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// Project settings, export and import, image rights and the thumbnail mapper, driven through
    /// the dialogs' own save code on the open project.
    /// </summary>
    [Collection("Project")]
    public class SettingsTests
    {
        /// <summary>
        /// The fixture of the "Project" collection; Profile always returns the current
        /// cdmProfile.Instance, so it follows an import that replaces the project.
        /// </summary>
        private readonly ProjectFixture p_Project;

        public SettingsTests(ProjectFixture project)
        {
            p_Project = project;
            // The settings downloads of a new project (thumbnail map, image rights, templates) end on their own.
            DateTime end = DateTime.Now.AddSeconds(30);
            // Polls every 100 ms for up to 30 seconds, then goes on whether or not ProjectLoaded
            // has turned true.
            while (!project.Profile.ProjectLoaded && DateTime.Now < end)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        [Fact]
        public void ChangedDisplaySizeAndJpegQualityAreSavedAndUsedByTheNextAddedImage()
        {
            // The dialog is created and shown on the UI thread that owns the main window, and its
            // OK click runs the dialog's own save code.
            ProjectFixture.Ui(delegate
            {
                using (DialogProjectSettings dialog = new DialogProjectSettings(DialogProjectSettings.SettingsFrame.ImagesAndIcons))
                {
                    dialog.Show(ProjectFixture.Parent);
                    FindControl<ComboBox>(dialog, "comboBoxDerivativeImageType").SelectedItem = cdmFileType.FileType.JPEG;
                    // The asserts below expect this entry to give a display width of 800.
                    FindControl<ComboBox>(dialog, "comboBoxDisplayDimensions").SelectedIndex = 1;
                    FindControl<TextBox>(dialog, "textBoxJPEGQuality").Text = "55";
                    ((Button)dialog.AcceptButton).PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
            });
            cdmProfile profile = p_Project.Profile;
            Assert.Equal(800u, profile.DerivativeImageSettings.DisplayWidth);
            // Quality 55 gives a scale of 200 - 2 × 55 = 90, so the first table entry should be 16
            // × 90 / 100 = 14 in integer division.
            Assert.Equal(55u, profile.DerivativeImageSettings.JPEGQuality);

            string source = Path.Combine(ModelSupport.NewDirectory("solrinor-settings-"), "wide.jpg");
            // A 1600 × 1200 picture is wider than the display size, so the derivative has to be
            // scaled down.
            ModelSupport.WriteJpeg(source, 1600, 1200, Color.DarkOliveGreen);
            // The callback does nothing; the test waits on the async handle instead.
            IAsyncResult async = cdmImage.BeginCreateNewImage(delegate { }, source, profile.Collection, null,
                profile.ArchiveFileManager.Enabled, true, profile.ProfileLocation, true,
                cdmItem.EnumPageTranscripts.NoTranscripts, null, null);
            // The wait must succeed before EndCreateImage is called, so a stuck conversion fails
            // here after 30 seconds.
            Assert.True(async.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)));
            cdmImage image = cdmImage.EndCreateImage(async);

            using (Image display = Image.FromFile(image.ObjectFileName))
            {
                // Scaled to width 800 with its 4:3 shape kept, 1600 × 1200 becomes 800 × 600.
                Assert.Equal(new Size(800, 600), display.Size);
            }
            // libjpeg scales its base luminance table (first entry 16) by 200 - 2 * quality percent.
            Assert.Equal(16 * 90 / 100, firstQuantizer(image.ObjectFileName));
        }

        [Fact]
        public void AnExportedProjectIsImportedAgainWithTheSameSettings()
        {
            cdmProfile profile = p_Project.Profile;
            profile.DerivativeImageSettings.DisplayWidth = 720;
            profile.DerivativeImageSettings.DisplayHeight = 540;
            profile.DerivativeImageSettings.JPEGQuality = 42;
            // The values are saved first so the export writes them; the import must bring back
            // 720, 540 and 42.
            profile.SaveProfile();
            string name = profile.ProfileName;
            string folder = ModelSupport.NewDirectory("solrinor-settings-");
            // The export dialog's message box texts are collected here; only the dialog result is
            // asserted.
            List<string> messages = new List<string>();

            // Set inside the nested handler on the UI thread and read after Ui returns.
            DialogResult result = DialogResult.None;
            // Project Settings opens at General (as Tools > Project Settings... shows it), whose
            // Export Settings... opens the export dialog.
            ProjectFixture.Ui(delegate
            {
                // ShowDialog below blocks this delegate, but its modal loop still runs the timer
                // ticks, so both handlers are armed before it.
                ProjectFixture.WhenShown<DialogProjectSettings>(delegate (DialogProjectSettings settings)
                {
                    // Armed from within the settings handler, before Export Settings is clicked,
                    // so it sees the export dialog once that opens.
                    ProjectFixture.WhenShown<DialogExportProject>(delegate (DialogExportProject dialog)
                    {
                        // The export dialog's first TextBox, found with a null name, receives the
                        // target folder.
                        FindControl<TextBox>(dialog, null).Text = folder;
                        // Message boxes raised by the export are closed automatically, so the
                        // modal export dialog can finish.
                        using (closeMessageBoxes(messages))
                        {
                            ((Button)dialog.AcceptButton).PerformClick();
                        }
                        // The dialog result is read after the click, while the dialog is still
                        // reachable.
                        result = dialog.DialogResult;
                    });
                    // After the export dialog returns, Cancel closes the settings dialog, which
                    // ends ShowDialog and lets Ui return within its one-minute limit.
                    FindControl<Button>(settings, "buttonExportSettings").PerformClick();
                    ((Button)settings.CancelButton).PerformClick();
                });
                using (DialogProjectSettings settings = new DialogProjectSettings())
                {
                    settings.ShowDialog(ProjectFixture.Parent);
                }
            });
            Assert.Equal(DialogResult.OK, result);
            // The export writes a folder named after the project inside the chosen folder.
            string exported = Path.Combine(folder, name);
            Assert.True(File.Exists(Path.Combine(exported, "ExportFileInfo.xml")));

            // On another computer: the project is not there yet. Import as FormParent.OpenSharedProject does.
            ProfileInformation original = profile.Collection.GetCollectionProfiles().Single(pi => pi.ProfileName == name);
            // The open project is disposed on the UI thread and Instance cleared, so no profile
            // holds the project while it is deleted and imported.
            ProjectFixture.Ui(delegate
            {
                cdmProfile.Instance.Dispose();
                cdmProfile.Instance = null;
            });
            cdmProfile.DeleteProfile(original);

            // Reads the project information from the exported folder and signs in with the test
            // server's account.
            ProfileInformation exportInfo = cdmProfile.GetExportedProfileInformation(exported, false, "admin", "admin");
            cdmProfile.ImportProfile(exported, exportInfo.ProfileName, exportInfo);
            // After the import the collection lists the project again under its old name.
            ProfileInformation imported = exportInfo.ProfileCollection.GetCollectionProfiles().Single(pi => pi.ProfileName == name);
            // What FormParent.OpenExistingProject does before it puts up the project's frames.
            imported.ProfileCollection.server.SetCredentials("admin", "admin");
            imported.ProfileCollection.EndFetchMetadataFields(imported.ProfileCollection.BeginFetchMetadataFields(null));
            // LoadProfile runs on the UI thread and makes the imported project
            // cdmProfile.Instance, which the asserts and later tests use.
            ProjectFixture.Ui(delegate { cdmProfile.LoadProfile(imported); });

            Assert.Equal(name, cdmProfile.Instance.ProfileName);
            Assert.Equal(720u, cdmProfile.Instance.DerivativeImageSettings.DisplayWidth);
            Assert.Equal(540u, cdmProfile.Instance.DerivativeImageSettings.DisplayHeight);
            Assert.Equal(42u, cdmProfile.Instance.DerivativeImageSettings.JPEGQuality);
        }

        [Fact]
        public void AWatermarkMadeInTheDialogIsStoredOnTheServerAndAnEmptyNameIsRefused()
        {
            string name = "Mark " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Three tries in one edit dialog: an empty name, then the last name with opacity
            // "half", then that name with opacity 30.
            List<string> messages = makeWatermark("", null, name);

            // An opacity that is not a number is refused too, and the dialog stays open.
            Assert.Equal(2, messages.Count);
            // The first message is the program's own resource text for a missing name, so the
            // check holds whatever language the resources hold.
            Assert.Contains(ModelSupport.ErrorMessage("NoImageRightsNameSpecified"), messages[0]);
            // The image rights dialog downloads the rights again after a save.
            Assert.True(p_Project.Profile.Collection.ImageRights.IsImageRightWithName(name));
            // A fresh collection downloaded from the server shows that the save reached the server
            // and not only the local list.
            cdmImageRightsCollection onServer = new cdmImageRightsCollection();
            onServer.EndGetImageRights(onServer.BeginGetImageRights(p_Project.Profile, null));
            Assert.True(onServer.IsImageRightWithName(name));
        }

        [Fact]
        public void ImageRightsReadFromTheServerOpenWithTheirOwnPictureAndValuesAndSaveOnOk()
        {
            string mark = "Mark " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Both names share the same random suffix, which keeps them unique per run.
            string band = "Band " + mark.Substring(5);
            // The band is made through the factory and saved straight to the server, not through
            // the dialog.
            cdmImageRights newBand = cdmImageRightsFactory.CreateImageRights(ImageRightsType.Band, p_Project.Profile.ProfileLocation,
                band, new object[] { "Harbour Board", SystemFonts.MessageBoxFont, Color.AliceBlue, Color.Black, 30u });
            newBand.EndSave(newBand.BeginSave(null));
            // Its save downloads the rights again, so both are read from the server.
            makeWatermark(mark);
            // Collects both message box texts and the edit dialog's result of each round.
            List<string> messages = new List<string>();
            // Edit..., OK: the watermark twice (its picture fetched, then found in the project's
            // folder) with a new opacity, then the band unchanged.
            foreach (string name in new[] { mark, mark, band })
            {
                // Each round opens a fresh image rights dialog, so every Edit reads the rights as
                // they now are.
                ProjectFixture.Ui(delegate
                {
                    using (DialogImageRights dialog = new DialogImageRights())
                    {
                        dialog.Show(ProjectFixture.Parent);
                        // The rights list is the dialog's first ListView; the row is picked by its
                        // visible name.
                        FindControl<ListView>(dialog, null).Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
                        // Armed before Edit is clicked, since the edit dialog opens from that
                        // click.
                        ProjectFixture.WhenShown<DialogImageRightsEdit>(delegate (DialogImageRightsEdit edit)
                        {
                            if (name == band)
                            {
                                Assert.Equal(ImageRightsType.Band, edit.TypeOfRight);
                                Assert.True(FindControl<RichTextBox>(edit, null).Enabled);
                                // Colours are compared through ToArgb, since Color equality also
                                // compares how the colour was named.
                                Assert.Equal(Color.Black.ToArgb(), edit.FontColor.ToArgb());
                            }
                            else
                            {
                                // The first round has no entries yet and types 45; the second
                                // types 60, which is what the server must hold at the end.
                                FindControl<TextBox>(edit, "textBoxWatermarkOpacity").Text = messages.Count == 0 ? "45" : "60";
                            }
                            using (closeMessageBoxes(messages))
                            {
                                ((Button)edit.AcceptButton).PerformClick();
                            }
                            // Any message box text would have entered the list before these
                            // results, so three "OK" entries alone also prove that no box
                            // appeared.
                            messages.Add(edit.DialogResult.ToString());
                            edit.Close();
                        });
                        AllControls(dialog).OfType<Button>().Single(b => b.Text == "&Edit...").PerformClick();
                        dialog.Close();
                    }
                });
            }
            Assert.Equal(new[] { "OK", "OK", "OK" }, messages);
            cdmImageRightsCollection onServer = new cdmImageRightsCollection();
            onServer.EndGetImageRights(onServer.BeginGetImageRights(p_Project.Profile, null));
            // Only the last opacity, 60, must survive on the server.
            Assert.Equal(60, onServer.OfType<cdmWatermark>().Single(r => r.ImageRightsName == mark).Opacity);
        }

        [Fact]
        public void AFixedValueInTheJpegTemplateFillsThatFieldOnTheNextAddedItem()
        {
            // A random suffix makes the value unique, so the assert cannot pass on a value left by
            // an earlier run.
            string value = "Harbour Board " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The same template object the project uses, so the finally block resets the one the
            // dialog changed.
            cdmTemplateCollection template = p_Project.Profile.GetTemplateCollection(cdmTemplateCollection.TemplateNames.JPG);
            // The first plain text type; the dialog's drop-down is searched for an entry with its
            // name.
            AbstractTemplateFieldDataType text = template.DefaultTextTypes.OfType<cdmTemplateFieldDataTypeText>().First();
            try
            {
                // Project Settings at the templates frame: JPEG checked, Edit, the Creator row's
                // type picked by its name in the drop-down (which opens on the row's type) and
                // its value typed in, OK in both dialogs.
                ProjectFixture.Ui(delegate
                {
                    using (DialogProjectSettings dialog = new DialogProjectSettings(DialogProjectSettings.SettingsFrame.MetadataTemplates))
                    {
                        dialog.Show(ProjectFixture.Parent);
                        // The JPEG row is found by its Tag rather than its text, then checked and
                        // selected so Edit acts on it.
                        ListViewItem jpg = FindControl<ListView>(dialog, null).Items.Cast<ListViewItem>()
                            .Single(i => cdmTemplateCollection.TemplateNames.JPG.Equals(i.Tag));
                        jpg.Checked = true;
                        jpg.Selected = true;
                        // The creator opens from the Edit click below, so it is armed first.
                        ProjectFixture.WhenShown<DialogTemplateCreator>(delegate (DialogTemplateCreator creator)
                        {
                            DataGridView grid = FindControl<DataGridView>(creator, null);
                            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>()
                                .Single(r => ((ITemplateFieldEx)r.Tag).NickName == "creato");
                            // Column 1 holds the type; BeginEdit opens its drop-down, whose
                            // selection must start on the row's current type.
                            grid.CurrentCell = row.Cells[1];
                            grid.BeginEdit(true);
                            ComboBox types = (ComboBox)grid.EditingControl;
                            Assert.Same(row.Cells[1].Tag, types.SelectedItem);
                            types.SelectedItem = types.Items.Cast<object>().Single(t => types.GetItemText(t) == text.Name);
                            // Column 3 holds the fixed value; EndEdit commits the typed text to
                            // the cell before OK.
                            grid.CurrentCell = row.Cells[3];
                            Assert.True(grid.BeginEdit(true));
                            grid.EditingControl.Text = value;
                            grid.EndEdit();
                            ((Button)creator.AcceptButton).PerformClick();
                        });
                        // Edit opens the creator; after it returns, OK saves the project settings.
                        AllControls(dialog).OfType<Button>().Single(b => b.Text == "&Edit...").PerformClick();
                        ((Button)dialog.AcceptButton).PerformClick();
                        Assert.Equal(DialogResult.OK, dialog.DialogResult);
                    }
                });
                // Checking the JPEG row and saving made the template active, which the new item
                // needs to receive the value.
                Assert.True(template.Active);

                string file = Path.Combine(ModelSupport.NewDirectory("solrinor-settings-"), "quay.jpg");
                ModelSupport.WriteJpeg(file, 64, 48, Color.Teal);
                // The JPEG added through the wizard takes the creato field from the template.
                cdmItem item = addItems(file)[0];
                Assert.Equal(value, item.GetMetadata("creato").FieldValue);
            }
            finally
            {
                // Resets the Creator field so later tests in the shared project do not get the
                // fixed value.
                template.SetField("creato", 0, "", null);
            }
        }

        [Fact]
        public void AThumbnailMapEntryGivesAPdfItemItsIconAndWithGenerationOffAJpegItsMappedIcon()
        {
            // The temp folder holds the source files and the expected icons made for comparison.
            cdmProfile profile = p_Project.Profile;
            string dir = ModelSupport.NewDirectory("solrinor-settings-");
            string pdf = Path.Combine(dir, "letter.pdf");
            File.WriteAllText(pdf, onePagePdf());
            string jpeg = Path.Combine(dir, "plain.jpg");
            ModelSupport.WriteJpeg(jpeg, 64, 48, Color.Red);
            // ConvertPDF is changed below, so it is kept here and restored in finally.
            bool convert = profile.ConvertPDF;
            try
            {
                ProjectFixture.Ui(delegate
                {
                    using (DialogThumbnailMapper dialog = new DialogThumbnailMapper())
                    {
                        dialog.Show(ProjectFixture.Parent);
                        // With auto-generation off, icons come from the mapper's mapped pictures
                        // rather than from the files.
                        FindControl<CheckBox>(dialog, "checkBoxAutoGenerate").Checked = false;
                        ((Button)dialog.AcceptButton).PerformClick();
                        Assert.Equal(DialogResult.OK, dialog.DialogResult);
                    }
                });
                Assert.False(profile.ThumbnailMapper.AutoGenerate);
                // The PDF extension maps to pdf.gif.
                Assert.Equal("pdf.gif", Path.GetFileName(profile.ThumbnailMapper.GetMappedThumbnail("letter.pdf")));

                // With conversion off, the PDF is added as a cdmPDFItem.
                profile.ConvertPDF = false;
                cdmItem[] items = addItems(pdf, jpeg);
                foreach (cdmItem item in items)
                {
                    // Each item is matched back to its source by type; Assert.Single below proves
                    // exactly one of the two is a PDF item.
                    string source = item is cdmPDFItem ? pdf : jpeg;
                    string expected = Path.Combine(dir, "expected" + Path.GetFileName(source) + ".jpg");
                    // The expected icon is made from the mapped picture with the same library
                    // call, so the byte comparison needs identical output.
                    CaldaLix.dmImageLibWrapper.GetIcon(profile.ThumbnailMapper.GetMappedThumbnail(source), expected, false);
                    Assert.Equal(File.ReadAllBytes(expected), File.ReadAllBytes(item.IconFileName));
                }
                Assert.Single(items.OfType<cdmPDFItem>());
            }
            finally
            {
                // Puts back ConvertPDF and auto-generation, and saves the mapper so the server
                // copy is restored too.
                profile.ConvertPDF = convert;
                profile.ThumbnailMapper.AutoGenerate = true;
                profile.ThumbnailMapper.Save();
            }
        }

        [Fact]
        public void EverySettingsPageAndTheThumbnailAndPageNamingDialogsShowTheirTextsWhole()
        {
            ProjectFixture.Ui(delegate
            {
                using (DialogProjectSettings dialog = new DialogProjectSettings())
                {
                    dialog.Show(ProjectFixture.Parent);
                    ListBox pages = FindControl<ListBox>(dialog, null);
                    // Every entry of the settings dialog's page list is selected in turn, and each
                    // page is checked under its own list text.
                    for (int i = 0; i < pages.Items.Count; i++)
                    {
                        pages.SelectedIndex = i;
                        AssertLaidOut(dialog, pages.Items[i].ToString());
                    }
                }
                // Each of these dialogs is shown and checked, and the using block disposes it
                // afterwards.
                foreach (Form form in new Form[] { new DialogThumbnailMapper(), new DialogThumbnailMapperEdit(), new DialogPDfDocumentPageNaming() })
                {
                    using (form)
                    {
                        form.Show(ProjectFixture.Parent);
                        AssertLaidOut(form, form.Name);
                    }
                }
            });
        }

        /// <summary>
        /// Adds files as the home page's Add Item link does: the add dialog gets the files and OK,
        /// the summary is closed; returns the new workspace items.
        /// </summary>
        private cdmItem[] addItems(params string[] files)
        {
            // New items are appended to the workspace, so the count before the add locates them
            // afterwards.
            cdmLocalDataSet workspace = p_Project.Profile.WorkspaceItems;
            uint before = workspace.NumItems;
            cdmAddSingleItem add = null;
            ProjectFixture.Ui(delegate
            {
                // The add dialog's list gets all files at once, with the first selected, before
                // OK.
                ProjectFixture.WhenShown<DialogAddItems>(delegate (DialogAddItems dialog)
                {
                    ListBox list = FindControl<ListBox>(dialog, null);
                    list.Items.AddRange(files);
                    list.SelectedIndex = 0;
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                // The summary shown at the end of the wizard is closed so StartWizard can return.
                ProjectFixture.WhenShown<DialogSummary>(delegate (DialogSummary summary) { summary.Close(); });
                add = new cdmAddSingleItem();
                // StartWizard runs inside Ui, so the handlers above act on the dialogs it opens.
                add.StartWizard(ProjectFixture.Parent);
            });
            // The wizard must report no errors and the workspace must grow by exactly the number
            // of files.
            Assert.Empty(add.Errors);
            Assert.Equal(before + (uint)files.Length, workspace.NumItems);
            // Items are numbered from 1: with 5 items before and two files, GetItem(6) and
            // GetItem(7) are returned.
            return Enumerable.Range(1, files.Length).Select(i => workspace.GetItem(before + (uint)i)).ToArray();
        }

        /// <summary>
        /// Adds a watermark as the image rights dialog's Add button does, trying each name in
        /// turn with OK; returns the texts of the message boxes shown.
        /// </summary>
        private static List<string> makeWatermark(params string[] names)
        {
            // The mark picture is a fresh 40 × 20 JPEG in its own folder.
            string mark = Path.Combine(ModelSupport.NewDirectory("solrinor-settings-"), "mark.jpg");
            ModelSupport.WriteJpeg(mark, 40, 20, Color.Black);
            List<string> messages = new List<string>();
            ProjectFixture.Ui(delegate
            {
                using (DialogImageRights dialog = new DialogImageRights())
                {
                    dialog.Show(ProjectFixture.Parent);
                    // Armed before Add is clicked, since the edit dialog opens from that click.
                    ProjectFixture.WhenShown<DialogImageRightsEdit>(delegate (DialogImageRightsEdit edit)
                    {
                        FindControl<TextBox>(edit, "textBoxWatermarkImageFile").Text = mark;
                        // All tries run inside one message-box watch, so each refusal's text is
                        // collected in order.
                        using (closeMessageBoxes(messages))
                        {
                            foreach (string name in names)
                            {
                                // Null stands for the last name typed with an opacity that is not a number.
                                FindControl<TextBox>(edit, "textBoxWatermarkOpacity").Text = name == null ? "half" : "30";
                                FindControl<TextBox>(edit, "textBoxWatermarkName").Text = name ?? names.Last();
                                ((Button)edit.AcceptButton).PerformClick();
                            }
                        }
                        // After the last try the edit dialog must have closed with OK, so the last
                        // name has to be accepted.
                        Assert.Equal(DialogResult.OK, edit.DialogResult);
                    });
                    // Add opens the edit dialog; the image rights dialog is closed once it
                    // returns.
                    AllControls(dialog).OfType<Button>().Single(b => b.Text == "&Add...").PerformClick();
                    dialog.Close();
                }
            });
            return messages;
        }

        /// <summary>
        /// A PDF of one empty page with its cross-reference table.
        /// </summary>
        private static string onePagePdf()
        {
            // Three objects with the catalog first, as PdfFromObjects needs: a page tree of one
            // page and a 200 × 200 page with no content.
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>"
            };
            return ModelSupport.PdfFromObjects(objects);
        }

        /// <summary>
        /// Closes every message box that opens until disposed (from a UI timer) and keeps its text.
        /// </summary>
        private static IDisposable closeMessageBoxes(List<string> texts)
        {
            // Reaches the non-public form class that MessageBox shows, and its field holding the
            // message text, through reflection.
            FieldInfo text = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
                .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // OpenForms is copied first because closing a form changes the collection while it
                // is being walked.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Only visible forms of the message box class are taken; other dialogs stay
                    // open.
                    if (text.DeclaringType.IsInstanceOfType(f) && f.Visible)
                    {
                        // Locks the list, since other code may also add to it.
                        lock (texts)
                        {
                            texts.Add((string)text.GetValue(f));
                        }
                        f.Close();
                    }
                }
            };
            timer.Start();
            // The timer is the handle: disposing it stops the ticks, and message boxes opened
            // after that stay open.
            return timer;
        }

        /// <summary>
        /// The first value of a JPEG's first quantization table.
        /// </summary>
        private static int firstQuantizer(string jpeg)
        {
            byte[] data = File.ReadAllBytes(jpeg);
            // The bound i + 5 < data.Length keeps the read at i + 5 inside the array.
            for (int i = 2; i + 5 < data.Length; i++)
            {
                // FF DB is the JPEG marker of a quantization table segment.
                if (0xFF == data[i] && 0xDB == data[i + 1])
                {
                    // Two length bytes and one precision/table-id byte follow the marker, so i + 5
                    // is the table's first value read as one byte.
                    return data[i + 5];
                }
            }
            // -1 means no quantization table was found, which can never equal the expected 14.
            return -1;
        }
    }
}
