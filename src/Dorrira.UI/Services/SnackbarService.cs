/*
 * Static relay: Show raises ShowRequested synchronously on the caller's thread and does nothing
 * when no handler is subscribed.
 */
using System;

namespace Dorrira.UI.Services
{
    public static class SnackbarService
    {
        public static event Action<string>? ShowRequested;

        public static void Show(string message)
        {
            ShowRequested?.Invoke(message);
        }
    }
}
