using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SOLRINOR;
using SOLRINOR.MetadataTemplates;
using Xunit;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// Items of an open project: add one, add many with mapped metadata, replace, thumbnail,
    /// permissions and the image viewer.
    /// </summary>
    [Collection("Project")]
    public class ItemTests
    {
        private readonly ProjectFixture p_Project;

        public ItemTests(ProjectFixture project)
        {
            p_Project = project;
        }

        [Fact]
        public void AnImageAddedAsASingleItemHasItsThumbnailAndTemplateMetadata()
        {
            string file = Path.Combine(newFolder(), "harbour.jpg");
            writeJpeg(file, Color.SteelBlue, "Acme Camera");
            cdmTemplateCollection template = p_Project.Profile.GetTemplateCollection(cdmTemplateCollection.TemplateNames.JPG);
            template.Active = true;
            template.SetField("subjec", 4, "", null);
            template.SetField("descri", 3, "", null);
            template.SetField("creato", 50, "", "558");
            cdmItem item = addSingle(file);

            Assert.Equal("harbour", item.GetMetadata("title").FieldValue);
            Assert.Equal("harbour.jpg", item.GetMetadata("subjec").FieldValue);
            Assert.Equal(new FileInfo(file).Length + " bytes", item.GetMetadata("descri").FieldValue);
            Assert.Equal("Acme Camera", item.GetMetadata("creato").FieldValue);
            Assert.True(File.Exists(item.IconFileName), item.IconFileName);
        }

        [Fact]
        public void AReplacedFileAndAReplacedThumbnailShowAndTheViewerRotatesTheImage()
        {
            string dir = newFolder();
            string first = Path.Combine(dir, "first.jpg");
            string second = Path.Combine(dir, "second.jpg");
            writeJpeg(first, Color.Red, "Acme Camera");
            writeJpeg(second, Color.Blue, "Acme Camera");
            cdmItem item = addSingle(first);
            Assert.True(colorOf(item.IconFileName).R > 200);

            // What the item tab's Replace Item does with the dialog's answers.
            cdmItem replaced = null;
            ProjectFixture.Ui(delegate
            {
                replaced = item.ReplaceItem(second, false, true);
                cdmProfile.Instance.WorkspaceItems.ReplaceItem(item, replaced);
                cdmProfile.Instance.SaveProfile();
            });
            Assert.Equal(p_Project.Profile.WorkspaceItems.IndexOf(replaced) + 1,
                (int)p_Project.Profile.WorkspaceItems.NumItems);
            Assert.True(colorOf(replaced.ObjectFileName).B > 200);
            Assert.True(colorOf(replaced.IconFileName).B > 200);

            // What the Change Thumbnail dialog does with a chosen file and OK.
            string icon = Path.Combine(p_Project.Profile.ProfileLocation, "icon" + cdmItem.GetUniqueNumber() + ".jpg");
            CaldaLix.dmImageLibWrapper.GetIcon(first, icon, false);
            replaced.ReplaceIcon(icon);
            Assert.True(colorOf(replaced.IconFileName).R > 200);

            // The task pane's Show Image, then the viewer's Rotate button.
            ProjectFixture.Ui(delegate
            {
                using (FormItemViewer viewer = new FormItemViewer(replaced))
                {
                    viewer.LoadItem(replaced);
                    viewer.Show();
                    ToolStripItem rotate = viewer.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>())
                        .Single(b => b.Name == "toolStripButtonRotate90");
                    Assert.True(rotate.Enabled);
                    rotate.PerformClick();
                    viewer.Close();
                }
            });
            using (Image rotated = Image.FromStream(new MemoryStream(File.ReadAllBytes(replaced.ObjectFileName))))
            {
                Assert.Equal(new Size(48, 64), rotated.Size);
            }
        }

        [Fact]
        public void PermissionsGivenToAUserAreTheItemsOwnAndReopenWithIt()
        {
            string file = Path.Combine(newFolder(), "gate.jpg");
            writeJpeg(file, Color.Gray, "Acme Camera");
            cdmItem item = addSingle(file);
            string permissions = null;

            // The task pane's Permissions link: add a user name, OK, and the item takes the string.
            ProjectFixture.Ui(delegate
            {
                ProjectFixture.WhenShown<DialogInputBox>(delegate (DialogInputBox input)
                {
                    allControls(input).OfType<TextBox>().Single().Text = "editor";
                    button(input, "OK").PerformClick();
                });
                ProjectFixture.WhenShown<DialogPermissions>(delegate (DialogPermissions dialog)
                {
                    named<Button>(dialog, "buttonAddUsername").PerformClick();
                    named<Button>(dialog, "buttonOK").PerformClick();
                });
                using (DialogPermissions dialog = new DialogPermissions(item))
                {
                    Assert.Equal("", dialog.PermissionString);
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog(ProjectFixture.Parent));
                    permissions = dialog.PermissionString;
                    item.PermissionsField.FieldValue = permissions;
                }
                using (DialogPermissions dialog = new DialogPermissions(item))
                {
                    Assert.Equal(permissions, dialog.PermissionString);
                }
            });
            Assert.Equal("editor", permissions);
        }

        [Fact]
        public void AFolderAndATabDelimitedFileAddThreeItemsWithMappedMetadataAndAMissingColumnIsRefused()
        {
            string dir = newFolder();
            Color[] colors = { Color.Red, Color.Green, Color.Blue };
            StringBuilder text = new StringBuilder("Title\tDescription\tFile\n");
            for (int i = 0; i < 3; i++)
            {
                writeJpeg(Path.Combine(dir, "scan" + i + ".jpg"), colors[i], "Acme Camera");
                text.AppendFormat("Scan {0}\t{1} square\tscan{0}.jpg\n", i, colors[i].Name);
            }
            string delimited = Path.Combine(newFolder(), "items.txt");
            File.WriteAllText(delimited, text.ToString());
            uint before = p_Project.Profile.WorkspaceItems.NumItems;

            cdmBatchAddWizardItems batch = importDelimited(delimited, dir);

            Assert.Empty(batch.Errors);
            Assert.Equal(before + 3, p_Project.Profile.WorkspaceItems.NumItems);
            // The items are added as their imports finish, in any order.
            cdmItem[] added = Enumerable.Range(1, 3).Select(i => p_Project.Profile.WorkspaceItems.GetItem(before + (uint)i))
                .OrderBy(item => item.GetMetadata("title").FieldValue).ToArray();
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal("Scan " + i, added[i].GetMetadata("title").FieldValue);
                Assert.Equal(colors[i].Name + " square", added[i].GetMetadata("descri").FieldValue);
            }

            // The same mapping on a file whose File column is missing.
            File.WriteAllText(delimited, "Title\tDescription\nScan 9\tno file\n");
            batch = importDelimited(delimited, dir);

            Assert.Equal(new[] { "The field mapping does not match the columns of the tab-delimited file." }, batch.Errors);
            Assert.Equal(before + 3, p_Project.Profile.WorkspaceItems.NumItems);
        }

        /// <summary>
        /// What the batch-add pages set for a tab-delimited import of items (file, folder, item
        /// type, display images, metadata map), then the import the final page starts.
        /// </summary>
        private static cdmBatchAddWizardItems importDelimited(string delimited, string dir)
        {
            cdmBatchAddWizardItems batch = null;
            ProjectFixture.Ui(delegate
            {
                batch = new cdmBatchAddWizardItems(cdmProfile.Instance, ProjectFixture.Parent);
                batch.ImportUsingAscii = true;
                batch.AsciiImportFile = delimited;
                batch.AsciiImportDirectory = dir;
                batch.ObjectType = cdmBatchAddWizardBaseClass.EnumObjectType.Item;
                batch.AutoGenerateDerivative = true;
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
            uint before = p_Project.Profile.WorkspaceItems.NumItems;
            cdmAddSingleItem add = null;
            ProjectFixture.Ui(delegate
            {
                ProjectFixture.WhenShown<DialogAddItems>(delegate (DialogAddItems dialog)
                {
                    ListBox files = dialog.Controls.OfType<ListBox>().Single();
                    files.Items.Add(file);
                    files.SelectedIndex = 0;
                    button(dialog, "OK").PerformClick();
                });
                ProjectFixture.WhenShown<DialogSummary>(delegate (DialogSummary summary) { summary.Close(); });
                add = new cdmAddSingleItem();
                add.StartWizard(ProjectFixture.Parent);
            });
            Assert.Empty(add.Errors);
            Assert.Equal(before + 1, p_Project.Profile.WorkspaceItems.NumItems);
            return p_Project.Profile.WorkspaceItems.GetItem(before + 1);
        }

        private static Color colorOf(string imageFile)
        {
            using (Bitmap bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(imageFile))))
            {
                return bmp.GetPixel(bmp.Width / 2, bmp.Height / 2);
            }
        }

        private static T named<T>(Control parent, string name) where T : Control
        {
            return allControls(parent).OfType<T>().Single(c => c.Name == name);
        }

        private static Button button(Form form, string text)
        {
            return allControls(form).OfType<Button>().First(b => b.Text.Replace("&", "") == text);
        }

        private static IEnumerable<Control> allControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in allControls(c))
                {
                    yield return child;
                }
            }
        }

        private static string newFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "solrinor-items-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A small JPEG with an EXIF block naming the camera maker (tag 0x010F).
        /// </summary>
        private static void writeJpeg(string path, Color color, string make)
        {
            byte[] jpeg;
            using (Bitmap bmp = new Bitmap(64, 48))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(color);
                }
                bmp.Save(ms, ImageFormat.Jpeg);
                jpeg = ms.ToArray();
            }
            byte[] text = Encoding.ASCII.GetBytes(make + "\0");
            List<byte> tiff = new List<byte> { 0x49, 0x49, 0x2A, 0x00, 8, 0, 0, 0, 1, 0 };
            tiff.AddRange(new byte[] { 0x0F, 0x01, 2, 0 });
            tiff.AddRange(BitConverter.GetBytes(text.Length));
            tiff.AddRange(BitConverter.GetBytes(8 + 2 + 12 + 4));
            tiff.AddRange(new byte[] { 0, 0, 0, 0 });
            tiff.AddRange(text);
            List<byte> app1 = new List<byte>(Encoding.ASCII.GetBytes("Exif\0\0"));
            app1.AddRange(tiff);
            int length = app1.Count + 2;
            using (FileStream fs = File.Create(path))
            {
                fs.Write(jpeg, 0, 2);
                fs.Write(new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }, 0, 4);
                fs.Write(app1.ToArray(), 0, app1.Count);
                fs.Write(jpeg, 2, jpeg.Length - 2);
            }
        }
    }
}
