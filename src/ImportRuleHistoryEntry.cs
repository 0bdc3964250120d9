/*
 * Declares an empty class with no members.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public class ImportRuleHistoryEntry
    {
    }
}
