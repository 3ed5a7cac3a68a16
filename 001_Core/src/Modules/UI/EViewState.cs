using System;

namespace Modules.UI
{
    /// <summary>
    /// Stages of a view; several can be set at once.
    /// </summary>
    [Flags]
    public enum EViewState
    {
        None = 0,
        Hidden = 1,
        Loading = 2,
        Loaded = 4,
        Hiding = 8,
        Revealing = 16,
        Revealed = 32
    }
}
