using System;
using Maps.Plugins.Interfaces;

namespace Maps.Plugins.Views.Utilities
{
    /// <summary>
    /// DateTimeHelper for UI
    /// </summary>
    public class DateTimeHelper : IDateTime
    {
        /// <summary>
        /// Local time, not UTC.
        /// </summary>
        public DateTime Now => DateTime.Now;
    }
}
