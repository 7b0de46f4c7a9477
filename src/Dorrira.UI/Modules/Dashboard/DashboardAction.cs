/*
 * Holds one dashboard activity entry: which module did what, stamped with local time at creation
 * unless the time is set.
 */
using System;

namespace Dorrira.UI.Modules.Dashboard
{
    public class DashboardAction
    {
        public DateTime Timestamp { get; set; } = DateTime.Now;
        public string Module { get; set; } = string.Empty;
        public string Action { get; set; } = string.Empty;
    }
}
