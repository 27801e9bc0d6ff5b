using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GarreLor;
using Tests.GarreLorTests;
using UnityEngine;
using Xunit;

namespace Tests.PdfTests
{
    /// <summary>098's PDF plug-in: a PDF from a local path or a resource id, its page count and its pages.</summary>
    [Collection("GarreLor")]
    public class PdfTests : IClassFixture<ResPlatformFixture>, IDisposable
    {
        private readonly ResPlatformFixture _platform;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pdf-tests-" + Guid.NewGuid().ToString("N"));

        public PdfTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
            Directory.Delete(_folder, true);
        }

        /// <summary>A PDF of letter-size pages, each with a blue 200x100 box at (50, 50) and the text "Page N".</summary>
        public static byte[] Pdf(int pages)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pages).Select(i => (4 + 2 * i) + " 0 R")) + "] /Count " + pages + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            for (int i = 0; i < pages; i++)
            {
                string content = "0 0 1 rg 50 50 200 100 re f BT /F1 48 Tf 72 300 Td (Page " + (i + 1) + ") Tj ET";
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private static GameObject Load(string buildParam, out bool success)
        {
            bool? ok = null;
            GameObject built = null;
            new PDFFactory().Load(buildParam, (s, go) => { ok = s; built = go; }, p => { });
            Assert.True(ResFactoryTests.Frames(() => ok != null), "no answer for " + buildParam);
            success = ok.Value;
            return built;
        }

        // Jobs 2 and 3: a local PDF becomes a "PDF" object; its pages are counted and rendered at 1920x1080, the page's
        // top at the texture's top (the blue box sits low on the left, the top right is white), each page once.
        [Fact]
        public void ALocalPdfShowsItsPageCountAndPages()
        {
            string path = Path.Combine(_folder, "book.pdf");
            File.WriteAllBytes(path, Pdf(3));

            var built = Load(path, out bool ok);

            Assert.True(ok);
            Assert.Equal("PDF", built.name);
            var pdf = built.GetComponent<PdfObject>();
            Assert.Equal(3, pdf.GetPageAmount());
            var page = pdf.GetPage(2);
            Assert.Equal(1920, page.width);
            Assert.Equal(1080, page.height);
            Assert.Equal(new Color32(0, 0, 255, 255), (Color32)page.GetPixel(300, 1080 * 100 / 792));
            Assert.Equal(new Color32(255, 255, 255, 255), (Color32)page.GetPixel(1800, 1000));
            Assert.Same(page, pdf.GetPage(2));
            Assert.NotSame(page, pdf.GetPage(1));
            Assert.Null(pdf.GetPage(3));
            Assert.Null(pdf.GetPage(-1));
        }

        // Jobs 1 and 2: a build parameter without ':', '/' or '\' is a resource id: the PDF is fetched from the resource
        // platform and read as bytes; the packer gets the id back as the object's build parameter.
        [Fact]
        public void APdfResourceIsFetchedByItsIdAndPacksAsThatId()
        {
            ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, Path.Combine(_folder, "cache") + "/", false, "tests");
            string id = Guid.NewGuid().ToString();
            _platform.Publish(id, "book.pdf", Pdf(2));

            var built = Load(id, out bool ok);

            Assert.True(ok);
            Assert.Equal(2, built.GetComponent<PdfObject>().GetPageAmount());
            Assert.Equal(id, new PDFFactory().GetBuildParam(built));
            Assert.Equal("", new PDFFactory().GetBuildParam(new GameObject("not a pdf")));
        }

        // A path that does not exist fails; the object is still handed back, without pages.
        [Fact]
        public void AMissingFileFails()
        {
            var built = Load(Path.Combine(_folder, "none.pdf"), out bool ok);

            Assert.False(ok);
            Assert.Equal(0, built.GetComponent<PdfObject>().GetPageAmount());
            Assert.Null(built.GetComponent<PdfObject>().GetPage(0));
        }
    }
}
