/*
 * Exposes the logging service's entries to a view for data binding.
 */
using Dorrira.Core.Interfaces;
using Dorrira.Core.Logging;
using System.Collections.ObjectModel;

namespace Dorrira.Modules.Logs.ViewModels
{
    public class LoggingViewModel
    {
        private readonly ILoggingService _loggingService;

        /// <summary>
        /// Returns the service's own collection on every read, with no copy here, so bound views
        /// see its changes.
        /// </summary>
        public ObservableCollection<LogEntry> LogEntries => _loggingService.Entries;

        public LoggingViewModel(ILoggingService loggingService)
        {
            _loggingService = loggingService;
        }
    }
}
