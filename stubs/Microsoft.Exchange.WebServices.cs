// Stand-in for the EWS managed API (Microsoft.Exchange.WebServices), which NuGet does not serve
// here: a type only, since nothing but a field of GmailMigration uses it.
namespace Microsoft.Exchange.WebServices.Data
{
    public class Folder
    {
    }
}
