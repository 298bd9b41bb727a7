/*
 * Supplies the current time through an interface, so callers can be given any clock.
 */
using System;

namespace Maps.Plugins.Views.Utilities
{
    public interface IDateTime
    {
        DateTime Now { get; }
    }
}
