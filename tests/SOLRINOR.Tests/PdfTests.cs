/*
 * Small PDFs are built by hand through ModelSupport.PdfFromObjects and read two ways. The PDF
 * template fills an item's title, creator and description from the document information and page
 * count. Import through cdmPDFDocument splits the file into page items, each with an icon, its
 * page's full text and a one-page PDF cut from the document. A PDF whose pages hold only a drawn
 * square still reports its page count, and its pages get icons but empty text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using OCLC.PDFWrapper;
using SOLRINOR;
using SOLRINOR.MetadataTemplates;
using Xunit;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// PDF files through the first commit's PDF document, PDF page and PDF template field type.
    /// </summary>
    [Collection("Project")]
    public class PdfTests
    {
        /// <summary>
        /// Supplied by xUnit and shared with the other classes of the "Project" collection.
        /// </summary>
        private readonly ProjectFixture p_Project;

        public PdfTests(ProjectFixture project)
        {
            p_Project = project;
        }

        /// <summary>
        /// Writes a PDF with one page per entry of pages: a string is the page's text (Helvetica),
        /// null a page with only a filled square (no text layer). Title and author go into the
        /// document information.
        /// </summary>
        private static string BuildPdf(string file, string title, string author, params string[] pages)
        {
            // Numbering follows the order of Add, since PdfFromObjects numbers the list from 1:
            // catalog 1, page tree 2, then two numbers per page (page, contents) from 3, then the
            // font, then the info. With two pages that gives pages 3 and 5, contents 4 and 6, font
            // 7, info 8.
            List<string> objects = new List<string>();
            int firstPage = 3;
            int font = firstPage + 2 * pages.Length;
            int info = font + 1;
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add(string.Format("<< /Type /Pages /Kids [{0}] /Count {1} >>",
                string.Join(" ", pages.Select((p, i) => (firstPage + 2 * i) + " 0 R")), pages.Length));
            for (int i = 0; i < pages.Length; i++)
            {
                // A null page only fills a blue rectangle, with no text operators, so it has
                // nothing to extract; a text page draws one line in 18-point F1.
                string content = pages[i] == null
                    ? "0 0 1 rg 50 50 200 100 re f"
                    : "BT /F1 18 Tf 30 120 Td (" + pages[i] + ") Tj ET";
                // Every page points at the same font object, the text-free ones included.
                objects.Add(string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 200] /Resources << /Font << /F1 {0} 0 R >> >> /Contents {1} 0 R >>",
                    font, firstPage + 2 * i + 1));
                // /Length counts characters, which equals bytes because the file is written as
                // ASCII below.
                objects.Add(string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", content.Length, content));
            }
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            objects.Add(string.Format("<< /Title ({0}) /Author ({1}) >>", title, author));

            // The info reference is appended to the trailer after /Root.
            File.WriteAllBytes(file, Encoding.ASCII.GetBytes(ModelSupport.PdfFromObjects(objects, " /Info " + info + " 0 R")));
            return file;
        }

        private static cdmPDFDocument Import(cdmCollection coll, string pdf, string dir)
        {
            // The Begin result goes straight to EndCreatePDF, with an empty callback.
            return cdmPDFDocument.EndCreatePDF(cdmPDFDocument.BeginCreateNewPDF(delegate { }, pdf, coll, dir, false, false, null));
        }

        private static void AssertImage(string file)
        {
            // The path is the failure message, so a failed check names the file.
            Assert.True(File.Exists(file), file);
            // Loading through Image.FromFile proves the file is a readable picture; disposing
            // releases it.
            using (Image image = Image.FromFile(file))
            {
                Assert.True(image.Width > 0 && image.Height > 0);
            }
        }

        [Fact]
        public void TwoPagePdfGivesItsMetadataAndTextAndIsSplitIntoPagesWithImages()
        {
            cdmProfile profile = p_Project.Profile;
            cdmCollection coll = profile.Collection;
            string dir = ModelSupport.NewDirectory();
            string pdf = BuildPdf(Path.Combine(dir, "report.pdf"), "Annual Report", "A. Tester",
                "First page words", "Second page words");

            // The PDF template's types, chosen for fields as the template editor chooses them.
            cdmTemplateCollection template = new cdmTemplateCollectionPdf(coll.MetadataFields);
            // ToDictionary throws if two fields share a nickname.
            Dictionary<string, ITemplateFieldEx> fields = template.Cast<ITemplateFieldEx>().ToDictionary(f => f.NickName);
            // Each Single needs exactly one type with that identifier under the PDF data type; the
            // asserts show 8 gives the title, 10 the author and 18 the page count.
            fields["title"].DefaultType = template.DefaultTextTypes.Single(t => t.Identifier == 8 && t.Parent is TemplateFieldPdfDataType);
            fields["creato"].DefaultType = template.DefaultTextTypes.Single(t => t.Identifier == 10 && t.Parent is TemplateFieldPdfDataType);
            fields["descri"].DefaultType = template.DefaultTextTypes.Single(t => t.Identifier == 18 && t.Parent is TemplateFieldPdfDataType);
            cdmItem item = new cdmItem(coll);
            template.ApplyTemplate(item, pdf, true);
            Assert.Equal("Annual Report", item.GetMetadata("title").FieldValue);
            Assert.Equal("A. Tester", item.GetMetadata("creato").FieldValue);
            Assert.Equal("2", item.GetMetadata("descri").FieldValue);

            cdmPDFDocument doc = Import(coll, pdf, dir);
            Assert.Equal(2, doc.PageCount);
            AssertImage(doc.IconFileName);
            string[] text = { "First page words", "Second page words" };
            for (int i = 0; i < 2; i++)
            {
                cdmCompoundObject.Page page = doc.Pages[i];
                // Titles are checked only when the profile numbers pages as a series: with root R
                // and start 1 the pages read "R 1" and "R 2".
                if (profile.PDFDocumentTitlePagesUsingSeries)
                {
                    Assert.Equal(profile.PDFDocumentSeriesRoot + " " + (profile.PDFDocumentSeriesBeginWith + i), page.Title);
                }
                // IsType both checks the item's type and returns it cast.
                cdmPDFPage pdfPage = Assert.IsType<cdmPDFPage>(page.Item);
                AssertImage(pdfPage.IconFileName);
                Assert.Contains(text[i], pdfPage.GetMetadata("full").FieldValue);

                // A page not yet on the server is its own one-page PDF, cut from the document.
                string pagePdf = pdfPage.GetItemURL();
                using (PdfFile cut = new PdfFile(pagePdf))
                {
                    // GetNumberOfPages takes the path again and returns the count as a string.
                    Assert.Equal("1", cut.GetNumberOfPages(pagePdf));
                    // Page indexes start at 0 here; only containment is checked, not the exact
                    // extracted text.
                    Assert.Contains(text[i], cut.GetTextPage(0, 128000));
                }
            }
        }

        [Fact]
        public void PdfWithoutTextStillGivesItsPageCount()
        {
            cdmCollection coll = p_Project.Profile.Collection;
            string dir = ModelSupport.NewDirectory();
            string pdf = BuildPdf(Path.Combine(dir, "scan.pdf"), "Scan", "Scanner", null, null, null);

            // The data type is used without a template: its child with identifier 18 is given the
            // file, and Apply returns the page count as text.
            TemplateFieldPdfDataType pdfType = new TemplateFieldPdfDataType();
            AbstractTemplateFieldDataType pages = pdfType.GetChildren().Single(t => t.Identifier == 18);
            pages.File = pdf;
            Assert.Equal("3", pages.Apply(null));

            cdmPDFDocument doc = Import(coll, pdf, dir);
            Assert.Equal(3, doc.PageCount);
            foreach (cdmCompoundObject.Page page in doc.Pages)
            {
                // Trim lets whitespace-only text pass as empty for pages with no text layer.
                Assert.Equal("", page.Item.GetMetadata("full").FieldValue.Trim());
                AssertImage(page.Item.IconFileName);
            }
        }
    }
}
