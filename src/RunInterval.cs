/*
 * Weekday bit flags from Monday at 1 to Sunday at 64, combined with OR; Daily is zero, with no day
 * bits set.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    [Flags]
    public enum RunInterval
    {
        Daily=0,
        Monday=1,
        Tuesday=2,
        Wednesday=4,
        Thursday=8,
        Friday=16,
        Saturday=32,
        Sunday=64
    }
}
