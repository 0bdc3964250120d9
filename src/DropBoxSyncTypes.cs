namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Only one direction is defined: content moves from DropBox into ELO.
    /// </summary>
    public enum DropBoxSyncDirection
    {
        DropBoxToELO // Importing from DropBox into ELO
    }

    public enum DropBoxSyncEndpoint
    {
        ELO
    }
}
