namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Repräsentiert Fehlercodes, welche von action.exe zurückgegeben werden
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>
        /// Funktion wurde erfolgreich ausgeführt.
        /// </summary>
        OK = 0,
        /// <summary>
        /// Fehler bei Ausführung. kein erfolg.
        /// </summary>
        Error = 1,
        /// <summary>
        /// Die Funktion wurde mit Fehlern- bzw. Warnungsmeldung(en) beendet.
        /// </summary>
        Warning = 2
    }
}
