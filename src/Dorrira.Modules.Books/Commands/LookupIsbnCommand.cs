/*
 * Declares an empty public class for ISBN lookup, with no members, state or behavior of its own.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.Models;
using Dorrira.Modules.Books.Models;
using Dorrira.Modules.Books.Services;

namespace Dorrira.Modules.Books.Commands
{
    public class LookupIsbnCommand
    {
    }
}
