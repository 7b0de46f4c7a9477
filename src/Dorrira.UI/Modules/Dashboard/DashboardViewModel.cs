/*
 * Feeds the dashboard screen with the clock, a greeting, database status, the newest log lines,
 * recent actions and a per-module status list. The constructor starts two timers. A one-second
 * timer only re-announces the time-based properties, and a thirty-second timer re-checks the
 * database status and rebuilds the module list. Log entries and actions are first copied from what
 * the services already hold, then kept current through their events, newest first.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Dorrira.Core;
using Dorrira.Core.Auth;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Logging;
using Dorrira.Core.ModuleManagement;
using Dorrira.UI.Services;
using Dorrira.UI.Views;
using Dorrira.Users.Interfaces;

namespace Dorrira.UI.Modules.Dashboard;

class DashboardViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    private readonly LogService _logService;
    private readonly SystemStatusService _status;
    private readonly ModuleRegistry _moduleRegistry;
    private readonly CoreServices _core;

    /// <summary>
    /// Read straight from SystemStatusService; bindings only see new values when RefreshStatusAsync
    /// raises PropertyChanged for them.
    /// </summary>
    public bool IsDatabaseConnected => _status?.IsDatabaseConnected ?? false;
    public bool IsDatabaseConsistent => _status?.IsDatabaseConsistent ?? false;
    public DateTime LastStatusCheck => _status?.LastCheck ?? DateTime.MinValue;

    /// <summary>
    /// Computed on every read; the one-second timer raises PropertyChanged so bindings pick up the
    /// new text.
    /// </summary>
    public string CurrentDate => DateTime.Now.ToString("dddd, dd.MM.yyyy");
    public string CurrentTime => DateTime.Now.ToString("HH:mm");

    // Logs
    public ObservableCollection<LogEntry> RecentLogs { get; }
        = new ObservableCollection<LogEntry>();

    // Dashboard-Aktionen (letzte Änderungen)
    public ObservableCollection<DashboardAction> LastActions { get; }
        = new ObservableCollection<DashboardAction>();

    public ObservableCollection<ModuleStatusViewModel> ModuleStatuses { get; }
       = new();


    public DashboardViewModel(CoreServices core, ModuleRegistry moduleRegistry)
    {
        _core = core;
        _moduleRegistry = moduleRegistry;
        _status = core.SystemStatusService;
        _logService = core.LogService;

        RefreshStatusAsync();

        // Aktuelle Uhrzeit alle 1000 ms aktualisieren
        var timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(1)
        };

        timer.Tick += (_, __) =>
        {
            OnPropertyChanged(nameof(CurrentDate));
            OnPropertyChanged(nameof(CurrentTime));
            OnPropertyChanged(nameof(Greeting)); // falls Tageszeit sich ändert
        };

        timer.Start();

        var statusTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };
        statusTimer.Tick += async (_, __) =>
        {
            await RefreshStatusAsync();
            RefreshModuleStatus(_moduleRegistry);
        };
        statusTimer.Start();


        // Letzte 20 Logs anzeigen, neueste zuerst
        var initialLogs = _logService.Entries.TakeLast(20).Reverse().ToList();
        foreach (var e in initialLogs)
            RecentLogs.Add(e);

        _logService.EntryAdded += OnEntryAdded;
        // Replays actions raised before this point, then subscribes; each insert goes to the top,
        // so the last-raised action ends up first.
        foreach (var action in _core.DashboardActions) OnDashboardAction(action);
        _core.DashboardActionRaised += OnDashboardAction;
        _core.RaiseDashboardAction("Dashboard", "Dashboard geladen");

        RefreshModuleStatus(_moduleRegistry);
    }

    /// <summary>
    /// Keeps RecentLogs at 20 items at most: the new entry goes to the top, and when a 21st arrives
    /// the oldest at the bottom is dropped.
    /// </summary>
    private void OnEntryAdded(LogEntry entry)
    {
        RecentLogs.Insert(0, entry);

        if (RecentLogs.Count > 20)
            RecentLogs.RemoveAt(RecentLogs.Count - 1);
    }
    private void OnDashboardAction((string Module, string Action, DateTime Timestamp) a) =>
        LastActions.Insert(0, new DashboardAction { Module = a.Module, Action = a.Action, Timestamp = a.Timestamp });

    private async Task RefreshStatusAsync()
    {
        // Without a status service the check is skipped and the status properties keep their false
        // or MinValue fallbacks.
        if (_status == null) return;

        await _status.CheckAsync();

        // UI aktualisieren
        OnPropertyChanged(nameof(IsDatabaseConnected));
        OnPropertyChanged(nameof(IsDatabaseConsistent));
        OnPropertyChanged(nameof(LastStatusCheck));
    }

    // -------------------------
    // OnPropertyChanged
    // -------------------------
    private void OnPropertyChanged(string name)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    public string Greeting
    {
        get
        {
            var hour = DateTime.Now.Hour;

            // Example: at 11:59 the hour is 11, giving Guten Morgen; hours 12 to 17 give Guten
            // Tag; from 18 on, Guten Abend.
            string greetingText = hour switch
            {
                < 12 => "Guten Morgen",
                < 18 => "Guten Tag",
                _ => "Guten Abend"
            };

            // Uses the part of the e-mail before the @ as display name, so name@host gives name;
            // with no logged-in user it falls back to Benutzer.
            var userName = _core.AuthService.CurrentUser?.Email.Split('@')[0] ?? "Benutzer";

            return $"{greetingText}, {userName}";
        }
    }




    private void RefreshModuleStatus(ModuleRegistry registry)
    {
        // The list is rebuilt from scratch on each call, from the constructor and on every
        // thirty-second tick, in the registry's current order.
        ModuleStatuses.Clear();

        foreach (var module in registry.Modules)
        {
            bool hasView = true;

            try
            {
                // prüfe, ob das Modul eine CreateView bereitstellt
                hasView = new Func<UserControl>(module.CreateView) != null;
            }
            catch
            {
                hasView = false;
            }

            // IsActive is set to true for every module; IsConsistent is false only when the try
            // block above throws.
            ModuleStatuses.Add(new ModuleStatusViewModel
            {
                Name = module.Name,
                IsActive = true,
                IsConsistent = hasView
            });
        }
    }



}
