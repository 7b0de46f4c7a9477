/*
 * Turns an exception into a DorriraError: ExceptionMapper picks category, code and message, then
 * the handler adds a new trace id and local timestamp, logs the error and returns it.
 */
using System;
using Dorrira.Core.Interfaces;

namespace Dorrira.Core.Infrastructure.ErrorHandling
{
    public class ErrorHandler : IErrorHandler
    {
        private readonly ILoggingService _logging;

        public ErrorHandler(ILoggingService logging)
        {
            _logging = logging;
        }

        public DorriraError Handle(Exception ex, string? context = null)
        {
            var (category, code, message) = ExceptionMapper.Map(ex);

            // A non-null context prefixes the message, so context "Login" with message "Timeout"
            // gives "Login: Timeout"; an empty context still adds the ": " prefix.
            var error = new DorriraError
            {
                Category = category,
                Code = code,
                Message = context is null ? message : $"{context}: {message}",
                TraceId = Guid.NewGuid().ToString(),
                Timestamp = DateTime.Now
            };

            _logging.LogError(error);

            return error;
        }
    }
}
