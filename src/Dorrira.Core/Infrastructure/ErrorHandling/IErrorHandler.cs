/*
 * Contract for converting an exception, with optional context text, into a DorriraError.
 */
using System;

namespace Dorrira.Core.Infrastructure.ErrorHandling
{
    public interface IErrorHandler
    {
        DorriraError Handle(Exception ex, string? context = null);
    }
}
