namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Publish is declared first, so it is the default (0) value.
    /// </summary>
    public enum SharePointSyncDirection
    {
        Publish, // Just publishing from ELO to SharePoint
        Archive, // Just archiving from SharePoint to ELO
        Sync
    }
}
