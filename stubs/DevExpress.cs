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

namespace DevExpress.XtraEditors
{
    using System.Windows.Forms;

    /// <summary>DevExpress' message box; shown here as the WinForms message box.</summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
