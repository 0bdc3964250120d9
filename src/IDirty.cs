/*
 * A savable object that exposes an IsDirty flag and an IsDirtyChanged event.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    public interface IDirty : ISavable
    {
        bool IsDirty { get; set; }
        event EventHandler IsDirtyChanged;
    }
}
