/*
 * Mailbox list sources InlineList, MailboxFile and DistributionList, numbered 0 through 2.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum MailboxSourceType
    {
        InlineList,
        MailboxFile,
        DistributionList
    }
}
