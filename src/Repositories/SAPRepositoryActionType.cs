/*
 * SAP repository action kinds; Custom is the zero default, then BarcodeUpload and IndexDownload.
 */
namespace Belveza.Ftp4Elo.Configuration
{
    public enum SAPRepositoryActionType
    {
        Custom,
        BarcodeUpload,
        IndexDownload
    }
}
