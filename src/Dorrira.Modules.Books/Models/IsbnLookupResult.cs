/*
 * Declares IsbnLookupResult, an empty class with only a parameterless constructor.
 */
namespace Dorrira.Modules.Books.Models
{
    public class IsbnLookupResult
    {
        public IsbnLookupResult()
        {
        }
    }
}
