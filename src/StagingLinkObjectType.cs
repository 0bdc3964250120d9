/*
 * Staging link target kinds; Invalid is zero, so an unset value reads as Invalid.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum StagingLinkObjectType
    {
        Invalid=0,
        Repository=1,
        DataSource=2,
        URL=3
    }
}
