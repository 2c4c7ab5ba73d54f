/*
 * Checks model rules of the program against the shared test project that ProjectFixture opens on
 * the server's photos collection. One test sets cdmDateMetadata values and reads back how year
 * ranges, month-years and bad dates are stored and checked. A second builds a monograph tree
 * through its add methods, reorders it in a FrameCmpdObjectViewer and PushStructure, deletes a
 * page and reads the saved .cpd into a fresh cdmMonograph. A third compares the JPEG template's
 * EXIF and IPTC child types with the exe config sections. A last one drives the item-type wizard
 * page's Next and Back buttons and watches what reaches the cdmBatchAddWizardItems.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Common;
using SOLRINOR;
using SOLRINOR.MetadataTemplates;
using Xunit;
using static SOLRINOR.Tests.WorkspaceSupport;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// Model rules of the first commit: date fields, the monograph tree, the template field types
    /// read from the exe config, and a wizard page's Next/Back. They work in the shared test project
    /// (its collection is the test server's "photos").
    /// </summary>
    [Collection("Project")]
    public class ModelTests
    {
        /// <summary>
        /// The fixture xUnit hands to every class in the "Project" collection, so all these tests
        /// share one open cdmProfile.
        /// </summary>
        private readonly ProjectFixture p_Project;

        public ModelTests(ProjectFixture project)
        {
            p_Project = project;
        }

        [Fact]
        public void DateFieldExpandsYearRangesKeepsMonthYearAndRejectsBadDates()
        {
            // The RFC1123 month and day names compared below ("Mar", "Mon") must not depend on the
            // machine's culture, so the test runs under InvariantCulture and the finally block
            // puts the old culture back.
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // A standalone date field with no collection or item behind it; only its name and
                // nickname are set.
                cdmDateMetadata date = new cdmDateMetadata();
                date.FieldName = "Date";
                date.NickName = "date";

                // Three entries split on ';': a year range, a year-month and a full date.
                date.FieldValue = "1990-1992; 2004-03; 2004-03-15";
                // The range 1990-1992 becomes the three years 1990, 1991 and 1992, while 2004-03
                // is kept as year-month rather than being read as a range.
                Assert.Equal("1990; 1991; 1992; 2004-03; 2004-03-15", date.FieldValue);
                // With the RFC1123 pattern a bare year stays as it is, a year-month prints as "Mar
                // 2004", and a full date gets the whole RFC1123 form with weekday and midnight
                // GMT.
                Assert.Equal("1990; 1991; 1992; Mar 2004; Mon, 15 Mar 2004 00:00:00 GMT",
                    date.ToString(cdmDateMetadata.DatePattern.RFC1123Pattern));
                // An empty string from CheckField means the value is accepted; the tests below
                // expect a non-empty text for values that are refused.
                Assert.Equal("", date.CheckField("1990-1992; 2004-03"));
                // A month-year written month first is one date, and an empty entry is dropped.
                date.FieldValue = "03-2004; ; 1990";
                Assert.Equal("2004-03; 1990", date.FieldValue);

                // A value that is no date is kept as typed, and the check says why.
                date.FieldValue = "soon";
                Assert.Equal("soon", date.FieldValue);
                Assert.NotEqual("", date.CheckField("soon"));
                // A backwards range is no date either.
                date.FieldValue = "1995-1990";
                Assert.Equal("1995-1990", date.FieldValue);
                Assert.NotEqual("", date.CheckField("1995-1990"));

                // An empty value is stored as empty and does not raise the error a non-date would.
                date.FieldValue = "";
                Assert.Equal("", date.FieldValue);

                // Once the field is read-only, setting FieldValue throws NotSupportedException
                // rather than being ignored.
                date.ReadOnly = true;
                Assert.Throws<NotSupportedException>(() => date.FieldValue = "2001");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        /// <summary>
        /// The structure of a monograph: nodes and pages in order, written as "title(children)".
        /// </summary>
        private static string Outline(INode parent)
        {
            // Each child is written on its own and the parts are joined with single spaces, so an
            // empty node comes out as "Appendix()".
            List<string> parts = new List<string>();
            foreach (INode child in parent.DirectChildren)
            {
                // Every child's Data is expected to be either a page or a MonographNode; anything
                // else would fail the cast in the else branch.
                cdmCompoundObject.Page page = child.Data as cdmCompoundObject.Page;
                if (page != null)
                {
                    parts.Add(page.Title);
                }
                else
                {
                    // Nodes recurse, so nested structure appears as nested parentheses.
                    parts.Add(((cdmMonograph.MonographNode)child.Data).Title + "(" + Outline(child) + ")");
                }
            }
            return string.Join(" ", parts);
        }

        private static cdmCompoundObject.Page NewPage(cdmCollection coll, string dir, string title)
        {
            // The page file holds its own title as text, which gives every page a distinct file
            // named after it, such as p2.txt.
            string file = Path.Combine(dir, title + ".txt");
            File.WriteAllText(file, title);
            // Every page of a compound object has its icon beside it.
            using (System.Drawing.Bitmap icon = new System.Drawing.Bitmap(8, 8))
            {
                icon.Save(Path.Combine(dir, "icon" + title + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            // The page's item points at the text file, which is what DeletePage later removes and
            // what the reading monograph reports as ObjectFileName.
            return new cdmCompoundObject.Page { Title = title, Item = new cdmItem(coll, file) };
        }

        private static INode NodeOf(cdmMonograph mono, object data)
        {
            // Matches by reference on Data and throws if no node in the whole tree carries that
            // object.
            return mono.RootNode.AllChildren.Cast<INode>().First(n => n.Data == data);
        }

        [Fact]
        public void MonographTreeAddsMovesAndRemovesNodesAndPagesAndReadsBackItsCpd()
        {
            cdmCollection coll = p_Project.Profile.Collection;
            // A fresh temp folder keeps this monograph's files and its index.cpd apart from other
            // runs.
            string dir = ModelSupport.NewDirectory();
            cdmMonograph mono = new cdmMonograph(coll);
            mono.CompoundObjectDirectory = dir;
            mono.ObjectFileName = Path.Combine(dir, "index.cpd");
            mono.SetMetadata("title", "Book");

            cdmCompoundObject.Page p0 = NewPage(coll, dir, "p0");
            cdmCompoundObject.Page p1 = NewPage(coll, dir, "p1");
            cdmCompoundObject.Page p2 = NewPage(coll, dir, "p2");
            cdmCompoundObject.Page p3 = NewPage(coll, dir, "p3");

            // The order of these calls builds Preface, Chapter 1 and Appendix: p2 is put after p1,
            // giving p1 p2 p3, and Preface goes before the chapter while Appendix goes after it.
            INode chapter = mono.AddNodeChild("Chapter 1", mono.RootNode);
            mono.AddPageChild(p1, chapter);
            mono.AddPageChild(p3, chapter);
            mono.AddPageNext(p2, NodeOf(mono, p1));
            INode preface = mono.AddNodePrevious("Preface", chapter);
            mono.AddPageChild(p0, preface);
            mono.AddNodeNext("Appendix", chapter);
            // Four pages in all: p0 under Preface and p1 to p3 under Chapter 1; the empty Appendix
            // adds none.
            Assert.Equal("Preface(p0) Chapter 1(p1 p2 p3) Appendix()", Outline(mono.RootNode));
            Assert.Equal(4, mono.PageCount);

            // Moving is done in the structure tree of the item pane, then written back into the
            // monograph (PushStructure: Clear, then the nodes and pages in their new order).
            using (FrameCmpdObjectViewer viewer = new FrameCmpdObjectViewer(mono, null))
            {
                // The viewer's TreeView mirrors the monograph in the same order, so index 1 under
                // the root is Chapter 1 and its index 2 is p3.
                viewer.Show();
                TreeView tree = viewer.Controls.OfType<TreeView>().Single();
                ToolStripItem up = viewer.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Text == "Up");
                TreeNode root = tree.Nodes[0];

                // Up on p3 swaps it with p2 inside the chapter, giving p1 p3 p2.
                tree.SelectedNode = root.Nodes[1].Nodes[2];   // p3
                up.PerformClick();
                // Appendix is now the third top node; Up puts it before Chapter 1.
                tree.SelectedNode = root.Nodes[2];            // Appendix
                up.PerformClick();
                // Until PushStructure runs, the moves exist only in the viewer's tree and the
                // monograph is unchanged.
                viewer.PushStructure();
            }
            Assert.Equal("Preface(p0) Appendix() Chapter 1(p1 p3 p2)", Outline(mono.RootNode));
            Assert.Equal(4, mono.PageCount);

            // Deleting a page takes its file off disk, removes it from the tree and lowers
            // PageCount from 4 to 3.
            mono.DeletePage(p2);
            Assert.False(File.Exists(Path.Combine(dir, "p2.txt")));
            Assert.Equal("Preface(p0) Appendix() Chapter 1(p1 p3)", Outline(mono.RootNode));
            Assert.Equal(3, mono.PageCount);

            // DeletePage saved the document: a new monograph reads the same tree from it.
            cdmMonograph read = new cdmMonograph(coll);
            read.CompoundObjectDirectory = dir;
            read.ObjectFileName = mono.ObjectFileName;
            // Begin and End are called back to back, so the read finishes before the asserts.
            read.EndGetCompoundObject(read.BeginGetCompoundObject(null, null));
            Assert.Equal("Preface(p0) Appendix() Chapter 1(p1 p3)", Outline(read.RootNode));
            // Pages follow document order (p0, p1, p3), so index 2 is p3, and its item must point
            // back at the same file in dir.
            Assert.Equal(Path.Combine(dir, "p3.txt"), ((cdmCompoundObject.Page)NodeOf(read, read.Pages[2]).Data).Item.ObjectFileName);
            Assert.Same(read, read.Pages[0].Item.CmpdParent);
        }

        [Fact]
        public void JpegTemplateTakesItsExifAndIptcTypesFromTheExeConfig()
        {
            // The template is built over the shared project's collection fields.
            cdmTemplateCollection template = new cdmTemplateCollectionJpeg(p_Project.Profile.Collection.MetadataFields);

            NameValueCollection exifSection = (NameValueCollection)ConfigurationManager.GetSection("exif");
            // Exactly one EXIF group type is expected among the default text types, and one IPTC
            // group further down.
            TemplateFieldExifDataType exif = template.DefaultTextTypes.OfType<TemplateFieldExifDataType>().Single();
            AbstractTemplateFieldDataType[] exifFields = exif.GetChildren();
            // Each entry of the exe config's "exif" section becomes one child type, so the two
            // counts must match.
            Assert.Equal(exifSection.Count, exifFields.Length);
            Assert.Equal(500, exif.DefaultChild.Identifier);
            AbstractTemplateFieldDataType artist = exifFields.Single(f => f.Identifier == 561);
            Assert.Equal("Artist", artist.Name);
            Assert.Same(exif, artist.Parent);

            TemplateFieldIptcDataType iptc = template.DefaultTextTypes.OfType<TemplateFieldIptcDataType>().Single();
            Assert.Equal(((NameValueCollection)ConfigurationManager.GetSection("iptc")).Count, iptc.GetChildren().Length);
            Assert.Equal("Title", iptc.GetChildren().Single(f => f.Identifier == 204).Name);

            // A template file names a group type and its child's id: the field gets the child.
            template.SetField("descri", exif.Identifier, "", "561");
            // The same lookup works for IPTC: a group identifier plus the child id given as text.
            template.SetField("subjec", iptc.Identifier, "", "204");
            ITemplateFieldEx[] fields = template.Cast<ITemplateFieldEx>().ToArray();
            // The indexer and the enumeration must give the same field object at the same
            // position.
            Assert.Same(fields[1], template[1]);
            // The field ends up with the very child object the EXIF group holds, not a copy.
            Assert.Same(artist, fields.Single(f => f.NickName == "descri").DefaultType);
            Assert.Equal(204, fields.Single(f => f.NickName == "subjec").DefaultType.Identifier);
            Assert.Same(iptc, fields.Single(f => f.NickName == "subjec").DefaultType.Parent);
        }

        [Fact]
        public void ItemTypeWizardPageStoresTheChoiceOnNextAndNothingOnBack()
        {
            // A batch on the shared profile; its object type starts as Object, so a later URL
            // value can only come from the page.
            cdmBatchAddWizardItems batch = new cdmBatchAddWizardItems(p_Project.Profile, null);
            batch.ObjectType = cdmBatchAddWizardBaseClass.EnumObjectType.Object;
            // An existing empty folder, used as the import directory when the files choice is
            // stored.
            string importDir = ModelSupport.NewDirectory();

            using (WizardBatchAddItemsItemType page = new WizardBatchAddItemsItemType(batch))
            {
                List<Button> buttons = AllControls(page).OfType<Button>().ToList();
                Button next = buttons.Single(b => b.Text == "&Next >");
                Button back = buttons.Single(b => b.Text == "< &Back");
                RadioButton urls = (RadioButton)page.Controls.Find("radioButtonURLs", true).Single();
                RadioButton files = (RadioButton)page.Controls.Find("radioButtonImportFiles", true).Single();
                TextBox directory = (TextBox)page.Controls.Find("textBoxImportDirectory", true).Single();

                page.Show();
                // A page that has just been shown starts with the import-files choice checked and
                // a WizardResult of Cancel until a button is pressed.
                Assert.True(files.Checked);
                Assert.Equal(WizardTemplate.WizardResultType.Cancel, page.WizardResult);
                urls.Checked = true;
                // Next writes the choice into the batch and hides the page.
                next.PerformClick();
                Assert.Equal(WizardTemplate.WizardResultType.Next, page.WizardResult);
                Assert.Equal(cdmBatchAddWizardBaseClass.EnumObjectType.URL, batch.ObjectType);
                Assert.False(page.Visible);

                // Shown again (the user came back to it): the page shows what was stored.
                page.Show();
                Assert.True(urls.Checked);
                Assert.Equal(WizardTemplate.WizardResultType.Cancel, page.WizardResult);
                files.Checked = true;
                directory.Text = importDir;
                // Back leaves the batch as it was, even with the files choice and a valid
                // directory filled in: ObjectType stays URL.
                back.PerformClick();
                Assert.Equal(WizardTemplate.WizardResultType.Back, page.WizardResult);
                Assert.Equal(cdmBatchAddWizardBaseClass.EnumObjectType.URL, batch.ObjectType);

                page.Show();
                files.Checked = true;
                directory.Text = importDir;
                next.PerformClick();
                Assert.Equal(WizardTemplate.WizardResultType.Next, page.WizardResult);
                Assert.Equal(cdmBatchAddWizardBaseClass.EnumObjectType.Object, batch.ObjectType);
                // Next stores the directory typed into the page as well as the object type.
                Assert.Equal(importDir, batch.AsciiImportDirectory);
            }
        }
    }
}
