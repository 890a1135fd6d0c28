// Stand-in for the maker's own shared library vsoftware_comman_api (not published): Product carries
// the title the dialogs show, Lisense is only a type here (no licence can be had, so the start runs
// the program as "Trial"), and PDFCreator is a plain stand-in renderer: the message as the same HTML
// page as the HTML export, rendered to PDF by HtmlRenderer.PdfSharp with Debian's DejaVu fonts.
using System.IO;
using Aspose.Email;
using Aspose.Email.Mapi;
using PdfSharp.Fonts;
using TheArtOfDev.HtmlRenderer.PdfSharp;

namespace vsoftware_comman_api
{
    public class Product
    {
        public string pd_title { get; set; }
    }

    public class Lisense
    {
    }

    public class PDFCreator
    {
        private static readonly object FontLock = new object();

        public void CreatePDFFromHTMLFile(MapiMessage message, string pdfPath)
        {
            lock (FontLock)
            {
                // PdfSharp has no font access of its own here: without a resolver it calls GetDC.
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            }
            using (var document = PdfGenerator.GeneratePdf(MessageWriter.Html(message.Mime), PdfSharp.PageSize.A4))
                document.Save(pdfPath);
        }
    }

    /// <summary>Gives every font family the DejaVu Sans face of the same weight and slant.</summary>
    internal class DejaVuFontResolver : IFontResolver
    {
        private const string Folder = "/usr/share/fonts/truetype/dejavu/";

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string style = (isBold ? "Bold" : "") + (isItalic ? "Oblique" : "");
            return new FontResolverInfo("DejaVuSans" + (style == "" ? "" : "-" + style));
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(Folder + faceName + ".ttf");
        }
    }
}
