/*
 * Defines a class whose sole member is an empty parameterless constructor.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Dorrira.Modules.Books.Models;

namespace Dorrira.Modules.Books.Services;

public class BookSearchService
{
    public BookSearchService()
    {
    }
}
