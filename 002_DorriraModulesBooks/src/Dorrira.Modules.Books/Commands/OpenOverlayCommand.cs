using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.Models;
using Dorrira.Core.Services;
using Dorrira.Modules.Books.Enums;
using Dorrira.Modules.Books.ViewModels.Overlays;

namespace Dorrira.Modules.Books.Commands
{
    internal class OpenOverlayCommand
    {
    }
}
