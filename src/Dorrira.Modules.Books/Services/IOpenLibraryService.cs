/*
 * Defines an ISBN lookup whose BookInfo result is nullable, so callers must handle null.
 */
using System.Threading.Tasks;

namespace Dorrira.Modules.Books.Services;

public interface IOpenLibraryService
{
    Task<BookInfo?> LookupAsync(string isbn);
}
