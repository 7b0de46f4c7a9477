/*
 * Holds the splash screen's status text, a progress value and an error message during startup.
 */
using System;
using Dorrira.Core.Base;

namespace Dorrira.UI.ViewModels;

public class SplashScreenViewModel : ViewModelBase
{
    private string _statusText = "Starte Dorrira...";
    private double _progress;
    private string _errorMessage = string.Empty;

    public string StatusText
    {
        get => _statusText;
        private set => SetProperty(ref _statusText, value);
    }

    public double Progress
    {
        get => _progress;
        private set => SetProperty(ref _progress, value);
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    // Jeder Startschritt meldet seinen Text und seinen Anteil am Fortschritt
    public void UpdateStatus(string text, double percent)
    {
        StatusText = text;
        // Progress adds up each step's share and is capped at 100; shares 40, 40 and 30 give 40,
        // 80, then 100.
        Progress = Math.Min(100, Progress + percent);
    }
}
