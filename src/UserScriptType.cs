/*
 * Serializable user script kinds: Event at zero and Expression at one.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public enum UserScriptType
    {
        Event,
        Expression
    }
}
