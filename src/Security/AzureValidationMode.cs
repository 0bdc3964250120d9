/*
 * Validation operations against Azure, from ReadDomains to ListSharePointSites, numbered 0 through
 * 5.
 */
namespace Belveza.Ftp4Elo.Configuration.Security
{
    public enum AzureValidationMode
    {
        ReadDomains,
        ReadUsers,
        InviteUser,
        TestMailbox,
        GetGroupDetailsAndMembers,
        ListSharePointSites
    }
}
