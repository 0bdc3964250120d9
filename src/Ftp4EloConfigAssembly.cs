/*
 * Marker attribute; ActionFactory scans assemblies that carry it for action types.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    public class Ftp4EloConfigAssemblyAttribute : Attribute
    {
        public Ftp4EloConfigAssemblyAttribute()
        {
        }
    }
}
