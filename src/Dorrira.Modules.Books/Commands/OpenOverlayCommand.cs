/*
 * Declares an empty internal class, visible only inside this assembly, with no members.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.Models;
using Dorrira.Core.Services;

namespace Dorrira.Modules.Books.Commands
{
    internal class OpenOverlayCommand
    {
    }
}
