/*
 * Declares IBookSearchService as an empty class with a parameterless constructor.
 */
using Dorrira.Core;

namespace Dorrira.Modules.Books.Services
{
    public class IBookSearchService
    {
        public IBookSearchService()
        {
        }
    }
}
