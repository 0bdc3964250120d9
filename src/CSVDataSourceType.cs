/*
 * Two CSV data source kinds, MetaData with value 1 and FlatFile with value 2.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum CSVDataSourceType
    {
        MetaData=1,
        FlatFile=2
    }
}
