/*
 * Maps an exception to a category, code and message by its type, keeping the exception's own
 * message text.
 */
using MySqlConnector;
using System;
using System.IO;
using System.Security.Authentication;

namespace Dorrira.Core.Infrastructure.ErrorHandling
{
    public static class ExceptionMapper
    {
        public static (ErrorCategory, string, string) Map(Exception ex)
        {
            // Arms match top to bottom on the runtime type, so subclasses land in their base's
            // arm: ArgumentOutOfRangeException goes to Validation, FileNotFoundException to
            // Storage, and wrappers such as AggregateException fall to System because inner
            // exceptions are not inspected; no arm yields Authentication or Network.
            return ex switch
            {
                ArgumentNullException => (ErrorCategory.Validation, ErrorCode.Validation, ex.Message),
                ArgumentException => (ErrorCategory.Validation, ErrorCode.Validation, ex.Message),
                InvalidOperationException => (ErrorCategory.Validation, ErrorCode.Validation, ex.Message),

                UnauthorizedAccessException => (ErrorCategory.Authorization, ErrorCode.Authorization, ex.Message),

                IOException => (ErrorCategory.Storage, ErrorCode.Storage, ex.Message),

                MySqlException => (ErrorCategory.Database, ErrorCode.Database, ex.Message),

                _ => (ErrorCategory.System, ErrorCode.System, ex.Message)
            };
        }
    }
}
