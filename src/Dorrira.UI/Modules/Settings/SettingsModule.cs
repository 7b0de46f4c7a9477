/*
 * Exposes the settings screen as a module that every user may open and that is shown at start,
 * listed under the name Einstellungen.
 */
using System;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.Interfaces;
using Dorrira.UI.Modules.Settings;

namespace Dorrira.UI.Modules.Settings
{
    public class SettingsModule : IModule
    {
        private readonly IServiceProvider _provider;
        public bool RequiresAdmin => false;   // Jeder kann Settings öffnen
        public bool IsDefault => true;        // Wird beim App-Start angezeigt
        public void RegisterServices(IServiceCollection services)
        {
           
        }
        public string ModuleKey => "Settings";

        public SettingsModule(IServiceProvider provider)
        {
            _provider = provider;
        }

        public string Name => "Einstellungen";

        public string? IconKey { get; } = "IconSettings";

        public UserControl CreateView()
        {
            // Only the view is resolved here; its view model comes in through the SettingsView
            // constructor that takes SettingsViewModel.
            return _provider.GetRequiredService<SettingsView>();
        }
    }
}
