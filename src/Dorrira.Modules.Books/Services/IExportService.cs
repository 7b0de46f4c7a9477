/*
 * Declares IExportService as an empty class with a parameterless constructor.
 */
using Dorrira.Core;
namespace Dorrira.Modules.Books.Services
{
    public class IExportService
    {
        public IExportService()
        {
        }
    }
}
