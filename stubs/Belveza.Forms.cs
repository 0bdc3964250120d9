// Stand-in for the maker's library Belveza.Forms (not obtainable): the editor attributes that the configuration
// classes carry, the editor command and data-source contracts, and the dialog tools shown as WinForms dialogs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Belveza.Forms.Attributes
{
    public enum EditorType
    {
        TextBox,
        Memo,
        MemoEditor,
        TextArea
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DataActionAttribute : Attribute
    {
        public Type ActionType { get; set; }
        public string Caption { get; set; }
        public string Tooltip { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DataCellAttribute : Attribute
    {
        public int Rank { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DataEditorAttribute : Attribute
    {
        public bool AcceptsTab { get; set; }
        public string Chapter { get; set; }
        public Type DataSource { get; set; }
        public EditorType EditorType { get; set; }
        public bool EnableTextEdit { get; set; }
        public string FontName { get; set; }
        public string NullText { get; set; }
        public bool ReadOnly { get; set; }
        public Type ReferenceType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DataViewAttribute : Attribute
    {
        public bool Multiselect { get; set; }
    }

    /// <summary>An editor command run on the selected object.</summary>
    public interface IDataAction
    {
        void Execute(object dataContext = null);
    }

    /// <summary>A source of the values an editor offers; Parameters come from the attribute.</summary>
    public abstract class EditorDataSource
    {
        protected EditorDataSource(object[] parameters, Type relativeType = null)
        {
            Parameters = parameters ?? new object[0];
        }

        public object[] Parameters { get; }

        public abstract IList<object> GetDataObjects();
    }

    /// <summary>A control hosted by a modal dialog.</summary>
    public interface IModalDialogControl
    {
        bool OkEnabled { get; }
        event EventHandler OkEnabledChanged;
        bool OnDialogClose(ref DialogResult result);
    }

    public interface IDialogTools
    {
        bool PromptInput(string caption, ref string value);
        int PromptOptions(string caption, string[] options, int width, int height);
        void ShowAlertBox(string message, IWin32Window owner = null, bool modal = true);
        void ShowExceptionBox(bool modal, Exception exception);
        void ShowInfoBox(string message);
        bool ShowQuestionBox(string message);
    }

    public static class FormsGlobals
    {
        /// <summary>The host may hand in its own dialog tools; otherwise WinForms dialogs are shown.</summary>
        public static IDialogTools DialogTools { get; set; }

        public static IDialogTools QueryDialogTools()
        {
            return DialogTools ?? (DialogTools = new WinFormsDialogTools());
        }
    }

    internal class WinFormsDialogTools : IDialogTools
    {
        public bool PromptInput(string caption, ref string value)
        {
            var box = new TextBox { Dock = DockStyle.Top, Text = value };
            if (ShowPrompt(caption, box, 360, 110) != DialogResult.OK) return false;
            value = box.Text;
            return true;
        }

        public int PromptOptions(string caption, string[] options, int width, int height)
        {
            var list = new ListBox { Dock = DockStyle.Fill };
            list.Items.AddRange(options);
            if (options.Length > 0) list.SelectedIndex = 0;
            return ShowPrompt(caption, list, width, height) == DialogResult.OK ? list.SelectedIndex : -1;
        }

        public void ShowAlertBox(string message, IWin32Window owner = null, bool modal = true)
        {
            MessageBox.Show(owner, message, "Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void ShowExceptionBox(bool modal, Exception exception)
        {
            MessageBox.Show(exception.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowInfoBox(string message)
        {
            MessageBox.Show(message, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public bool ShowQuestionBox(string message)
        {
            return MessageBox.Show(message, "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private static DialogResult ShowPrompt(string caption, Control input, int width, int height)
        {
            using (var form = new Form { Text = caption, Size = new Size(width, height), StartPosition = FormStartPosition.CenterScreen })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(input);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog();
            }
        }
    }
}

namespace Belveza.Forms
{
    using Belveza.Forms.Attributes;

    /// <summary>A dialog hosting an IModalDialogControl with OK and Cancel.</summary>
    public class ModalDialog : Form
    {
        private readonly Panel m_host = new Panel { Dock = DockStyle.Fill };
        private readonly GroupBox m_group = new GroupBox { Dock = DockStyle.Fill };
        private readonly Button m_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
        private readonly Button m_cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
        private Control m_mainControl;

        public ModalDialog()
        {
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            buttons.Controls.Add(m_ok);
            buttons.Controls.Add(m_cancel);
            m_group.Controls.Add(m_host);
            Controls.Add(m_group);
            Controls.Add(buttons);
            AcceptButton = m_ok;
            CancelButton = m_cancel;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>The hosted control; when it is an IModalDialogControl it enables OK and may veto the closing.</summary>
        public Control MainControl
        {
            get { return m_mainControl; }
            set
            {
                m_host.Controls.Clear();
                m_mainControl = value;
                value.Dock = DockStyle.Fill;
                m_host.Controls.Add(value);
                if (value is IModalDialogControl modal)
                {
                    m_ok.Enabled = modal.OkEnabled;
                    modal.OkEnabledChanged += (s, e) => m_ok.Enabled = modal.OkEnabled;
                }
            }
        }

        public string TextGroupControl
        {
            get { return m_group.Text; }
            set { m_group.Text = value; }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            DialogResult result = DialogResult;
            if (m_mainControl is IModalDialogControl modal && !modal.OnDialogClose(ref result))
                e.Cancel = true;
            else
                DialogResult = result;
            base.OnFormClosing(e);
        }
    }
}
