/*
 * Declares a class holding nothing but an empty parameterless constructor.
 */
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using Dorrira.Core.Interfaces;
using Dorrira.Modules.Books.Interfaces;
using Dorrira.Modules.Books.Models;

namespace Dorrira.Modules.Books.ViewModels;

public class OverlayHistoryViewModel
{
    public OverlayHistoryViewModel()
    {
    }
}
