// Stand-in for the maker's own shared library vsoftware_comman_api (not published): Product carries
// the title the dialogs show, Lisense is only a type here (no licence can be had, so the start runs
// the program as "Trial").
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
        public void CreatePDFFromHTMLFile(Aspose.Email.Mapi.MapiMessage message, string pdfPath)
        {
            throw new System.NotImplementedException();
        }
    }
}
