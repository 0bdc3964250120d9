// Stand-in for DevExpress WinForms (commercial, not obtainable): the types the configuration classes use.
namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType
    {
        None,
        Warning,
        Critical
    }

    /// <summary>The error an editor shows beside a field.</summary>
    public class ErrorInfo
    {
        public string ErrorText { get; set; } = string.Empty;
        public ErrorType ErrorType { get; set; } = ErrorType.None;
    }

    /// <summary>Implemented by a bound object that reports its own validation errors.</summary>
    public interface IDXDataErrorInfo
    {
        void GetError(ErrorInfo info);
        void GetPropertyError(string propertyName, ErrorInfo info);
    }
}
