/*
 * Declares PdfExportService, an empty class deriving from the empty IExportService class.
 */
using Dorrira.Core;

namespace Dorrira.Modules.Books.Services
{
    public class PdfExportService : IExportService
    {
        public PdfExportService()
        {
        }
    }
}
