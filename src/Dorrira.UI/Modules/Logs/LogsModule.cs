/*
 * Exposes the log viewer as a module that every user may open and that is shown at start.
 * CreateView resolves LoggingViewModel from the service provider and hands it to a new LoggingView
 * through its constructor.
 */
using System;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.Interfaces;
using Dorrira.UI.Modules.Settings;
using Dorrira.Modules.Logs.ViewModels;
using Dorrira.Modules.Logs.Views;

namespace Dorrira.UI.Modules.Logs
{
    public class LogsModule : IModule
    {
        private readonly IServiceProvider _provider;

        public LogsModule(IServiceProvider provider)
        {
            _provider = provider;
        }
        public bool RequiresAdmin => false;   // Jeder kann Logs öffnen

        public bool IsDefault => true;        // Wird beim App-Start angezeigt

        public void RegisterServices(IServiceCollection services)
        {
            
        }

        public string ModuleKey => "Logs";

        public string Name => "Logs"; 

        public UserControl CreateView()
        {
            var vm = _provider.GetRequiredService<LoggingViewModel>();
            // The view is built with new rather than resolved, so each call yields a fresh
            // LoggingView.
            return new LoggingView(vm);
        }
    }
}
