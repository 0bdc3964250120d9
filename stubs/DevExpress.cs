// Stand-in for DevExpress WinForms (commercial, not obtainable): the types the configuration classes use, each a small
// WinForms control or class doing the work (editors over TextBox/CheckBox/ComboBox, a grid over DataGridView).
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
        /// <summary>
        /// No grid or editor in this stub calls these methods, so errors are never shown, unlike
        /// DevExpress, whose grid shows the errors reported by bound rows that implement this
        /// interface.
        /// </summary>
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

namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>A column of a LookUpEdit's drop-down list.</summary>
    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName, string caption, int width)
        {
            FieldName = fieldName;
            Caption = caption;
            Width = width;
        }

        public string FieldName { get; }
        public string Caption { get; }
        public int Width { get; }
    }

    /// <summary>An option of a RadioGroup: its value and the text shown.</summary>
    public class RadioGroupItem
    {
        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; }
        public string Description { get; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    using System.Collections.Generic;

    /// <summary>A combo box editor for grid cells.</summary>
    public class RepositoryItemComboBox
    {
        public List<object> Items { get; } = new List<object>();
    }
}

namespace DevExpress.XtraEditors
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraEditors.Controls;

    public class XtraUserControl : UserControl
    {
    }

    public class PanelControl : Panel
    {
    }

    public class SimpleButton : Button
    {
    }

    public enum LabelAutoSizeMode
    {
        None,
        Horizontal
    }

    public class LabelControl : Label
    {
        private LabelAutoSizeMode m_autoSizeMode = LabelAutoSizeMode.Horizontal;

        public LabelControl()
        {
            AutoSize = true;
        }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return m_autoSizeMode; }
            set { m_autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None; }
        }
    }

    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new TextEditProperties(this);
        }

        public TextEditProperties Properties { get; }

        public class TextEditProperties
        {
            private readonly TextEdit m_owner;
            internal TextEditProperties(TextEdit owner) { m_owner = owner; }
            public bool ReadOnly { get { return m_owner.ReadOnly; } set { m_owner.ReadOnly = value; } }
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new CheckEditProperties(this);
        }

        public CheckEditProperties Properties { get; }

        public class CheckEditProperties
        {
            private readonly CheckEdit m_owner;
            internal CheckEditProperties(CheckEdit owner) { m_owner = owner; }
            public bool AllowGrayed { get { return m_owner.ThreeState; } set { m_owner.ThreeState = value; } }
        }
    }

    /// <summary>Options shown as radio buttons; EditValue is the value of the selected item.</summary>
    public class RadioGroup : FlowLayoutPanel
    {
        private int m_selectedIndex = -1;

        public RadioGroup()
        {
            Properties = new RadioGroupProperties(this);
            FlowDirection = FlowDirection.LeftToRight;
        }

        public RadioGroupProperties Properties { get; }

        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get { return m_selectedIndex; }
            set
            {
                if (m_selectedIndex == value) return;
                m_selectedIndex = value;
                for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object EditValue
        {
            get { return m_selectedIndex >= 0 && m_selectedIndex < Properties.Items.Count ? Properties.Items[m_selectedIndex].Value : null; }
            set { SelectedIndex = Properties.Items.FindIndex(i => Equals(i.Value, value)); }
        }

        internal void AddButton(RadioGroupItem item)
        {
            var button = new RadioButton { Text = item.Description, AutoSize = true };
            int index = Controls.Count;
            button.CheckedChanged += (s, e) => { if (button.Checked) SelectedIndex = index; };
            Controls.Add(button);
        }

        public class RadioGroupProperties
        {
            internal RadioGroupProperties(RadioGroup owner) { Items = new RadioGroupItemCollection(owner); }
            public RadioGroupItemCollection Items { get; }
        }

        public class RadioGroupItemCollection : List<RadioGroupItem>
        {
            private readonly RadioGroup m_owner;
            internal RadioGroupItemCollection(RadioGroup owner) { m_owner = owner; }

            public new void Add(RadioGroupItem item)
            {
                base.Add(item);
                m_owner.AddButton(item);
            }
        }
    }

    /// <summary>A drop-down list over a data source; EditValue is the ValueMember of the selected row.</summary>
    public class LookUpEdit : ComboBox
    {
        private object m_editValue;
        private bool m_filling;

        public LookUpEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties = new LookUpEditProperties(this);
            SelectedIndexChanged += (s, e) => { if (!m_filling) EditValue = Read(SelectedItem, Properties.ValueMember); };
        }

        public LookUpEditProperties Properties { get; }

        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return m_editValue; }
            set
            {
                if (Equals(m_editValue, value)) return;
                m_editValue = value;
                m_filling = true;
                SelectedItem = GetSelectedDataRow();
                m_filling = false;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object GetSelectedDataRow()
        {
            return Rows().FirstOrDefault(r => m_editValue != null && Equals(Read(r, Properties.ValueMember), m_editValue));
        }

        internal IEnumerable<object> Rows()
        {
            return (Properties.DataSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
        }

        internal void Fill()
        {
            m_filling = true;
            Items.Clear();
            Items.AddRange(Rows().ToArray());
            DisplayMember = Properties.DisplayMember;
            SelectedItem = GetSelectedDataRow();
            m_filling = false;
        }

        private static object Read(object row, string member)
        {
            return row == null || string.IsNullOrEmpty(member) ? row : row.GetType().GetProperty(member)?.GetValue(row);
        }

        public class LookUpEditProperties
        {
            private readonly LookUpEdit m_owner;
            private object m_dataSource;
            internal LookUpEditProperties(LookUpEdit owner) { m_owner = owner; }

            public object DataSource { get { return m_dataSource; } set { m_dataSource = value; m_owner.Fill(); } }
            public string DisplayMember { get; set; }
            public string ValueMember { get; set; }
            public int PopupWidth { get { return m_owner.DropDownWidth; } set { m_owner.DropDownWidth = value; } }
            /// <summary>
            /// Kept but never used: the drop-down here shows only DisplayMember, while DevExpress
            /// shows one column per entry in its popup.
            /// </summary>
            public List<LookUpColumnInfo> Columns { get; } = new List<LookUpColumnInfo>();
        }
    }
}

namespace DevExpress.XtraTab
{
    using System.Windows.Forms;

    public class XtraTabControl : TabControl
    {
    }

    public class XtraTabPage : TabPage
    {
    }
}

namespace DevExpress.XtraGrid.Columns
{
    using DevExpress.Data;

    /// <summary>A column of a GridView, bound to a field of the rows.</summary>
    public class GridColumn
    {
        internal GridColumn(string fieldName, string caption)
        {
            FieldName = fieldName;
            Caption = caption;
        }

        public string FieldName { get; }
        public string Caption { get; }
        public object ColumnEdit { get; set; }
        /// <summary>
        /// Kept but never applied: this stub shows rows in data-source order, while DevExpress
        /// groups rows by columns with a non-negative GroupIndex and sorts by SortOrder.
        /// </summary>
        public int GroupIndex { get; set; } = -1;
        public ColumnSortOrder SortOrder { get; set; }
        public OptionsColumnSettings OptionsColumn { get; } = new OptionsColumnSettings();

        public class OptionsColumnSettings
        {
            public bool AllowEdit { get; set; } = true;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using DevExpress.XtraGrid.Columns;

    public enum NewItemRowPosition
    {
        None,
        Top,
        Bottom
    }

    /// <summary>The view of a GridControl: its columns and options; the rows are shown and edited in the control's table.</summary>
    public class GridView
    {
        internal GridControl Grid;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        public GridColumnCollection Columns { get; }
        public OptionsViewSettings OptionsView { get; } = new OptionsViewSettings();
        public OptionsBehaviorSettings OptionsBehavior { get; } = new OptionsBehaviorSettings();

        public event EventHandler CellValueChanged;
        public event KeyEventHandler KeyDown;

        internal void OnCellValueChanged() { CellValueChanged?.Invoke(this, EventArgs.Empty); }
        internal void OnKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }

        public int FocusedRowHandle
        {
            // Gives -1 when no row is current, where DevExpress gives
            // GridControl.InvalidRowHandle. The new-item row is a separate table here and never
            // becomes the focused row, while DevExpress gives it GridControl.NewItemRowHandle.
            get { return Grid?.Table.CurrentRow?.Index ?? -1; }
        }

        public void RefreshData()
        {
            Grid?.Table.Refresh();
        }

        public void PostEditor()
        {
            Grid?.Table.EndEdit();
        }

        public void UpdateCurrentRow()
        {
            if (Grid?.Table.DataSource != null) Grid.BindingContext?[Grid.Table.DataSource]?.EndCurrentEdit();
            Grid?.CommitNewItem();
        }

        public void DeleteRow(int rowHandle)
        {
            if (Grid != null && rowHandle >= 0 && rowHandle < Grid.Table.Rows.Count && !Grid.Table.Rows[rowHandle].IsNewRow)
                Grid.Table.Rows.RemoveAt(rowHandle);
        }

        public class GridColumnCollection : List<GridColumn>
        {
            private readonly GridView m_view;
            internal GridColumnCollection(GridView view) { m_view = view; }

            public GridColumn AddVisible(string fieldName, string caption)
            {
                var column = new GridColumn(fieldName, caption);
                Add(column);
                m_view.Grid?.ApplyColumns();
                return column;
            }
        }

        public class OptionsViewSettings
        {
            public NewItemRowPosition NewItemRowPosition { get; set; }
            /// <summary>
            /// These three options and AutoExpandAllGroups are only stored: this stub draws no
            /// group panel, no auto-filter row and no groups, which DevExpress shows when they are
            /// set.
            /// </summary>
            public bool ShowGroupPanel { get; set; }
            public bool ShowAutoFilterRow { get; set; }
            public bool ShowGroupedColumns { get; set; }
        }

        public class OptionsBehaviorSettings
        {
            public bool Editable { get; set; } = true;
            public bool AutoExpandAllGroups { get; set; }
        }
    }
}

namespace DevExpress.XtraGrid
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Views.Grid;

    /// <summary>A grid showing and editing the rows of its data source in a table laid out by its main view.</summary>
    public class GridControl : UserControl
    {
        internal readonly DataGridView Table = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false };
        // The new-item row is a one-row table of its own: Mono's DataGridView loses track of a bound list's rows under its own new-item row.
        internal readonly DataGridView NewItemRow = new DataGridView { Height = 48, ColumnHeadersVisible = false, AllowUserToAddRows = false, Visible = false };
        private GridView m_mainView;

        public GridControl()
        {
            Controls.Add(Table);
            Controls.Add(NewItemRow);
            NewItemRow.Leave += (s, e) => CommitNewItem();
            Table.CellValueChanged += (s, e) => m_mainView?.OnCellValueChanged();
            Table.CurrentCellDirtyStateChanged += (s, e) => { if (Table.IsCurrentCellDirty && Table.CurrentCell is DataGridViewCheckBoxCell) Table.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            Table.KeyDown += (s, e) => m_mainView?.OnKeyDown(e);
        }

        public List<object> RepositoryItems { get; } = new List<object>();

        protected override void OnHandleCreated(System.EventArgs e)
        {
            ApplyColumns();
            base.OnHandleCreated(e);
        }

        public object DataSource
        {
            get { return Table.DataSource; }
            set { Table.DataSource = value; }
        }

        public GridView MainView
        {
            get { return m_mainView; }
            set { m_mainView = value; value.Grid = this; ApplyColumns(); }
        }

        private System.Type ItemType()
        {
            System.Type type = Table.DataSource?.GetType();
            return type != null && type.IsGenericType ? type.GetGenericArguments()[0] : null;
        }

        internal void ApplyColumns()
        {
            Table.Columns.Clear();
            Table.ReadOnly = !m_mainView.OptionsBehavior.Editable;
            Table.AllowUserToAddRows = false;
            NewItemRow.Columns.Clear();
            foreach (var column in m_mainView.Columns)
            {
                DataGridViewColumn gridColumn;
                if (column.ColumnEdit is RepositoryItemComboBox combo)
                {
                    var comboColumn = new DataGridViewComboBoxColumn();
                    comboColumn.Items.AddRange(combo.Items.ToArray());
                    gridColumn = comboColumn;
                }
                else if (ItemType()?.GetProperty(column.FieldName)?.PropertyType == typeof(bool)) gridColumn = new DataGridViewCheckBoxColumn();
                else gridColumn = new DataGridViewTextBoxColumn();
                gridColumn.DataPropertyName = column.FieldName;
                gridColumn.HeaderText = column.Caption;
                gridColumn.Name = column.FieldName;
                gridColumn.ReadOnly = !column.OptionsColumn.AllowEdit;
                Table.Columns.Add(gridColumn);
                NewItemRow.Columns.Add((DataGridViewColumn)gridColumn.Clone());
            }
            bool newItemRow = m_mainView.OptionsView.NewItemRowPosition != NewItemRowPosition.None && NewItemRow.Columns.Count > 0;
            NewItemRow.Visible = newItemRow;
            NewItemRow.Dock = m_mainView.OptionsView.NewItemRowPosition == NewItemRowPosition.Top ? DockStyle.Top : DockStyle.Bottom;
            if (newItemRow && NewItemRow.Rows.Count == 0) NewItemRow.Rows.Add();
        }

        /// <summary>Adds the values typed into the new-item row to the bound list as a new item.</summary>
        internal void CommitNewItem()
        {
            NewItemRow.EndEdit();
            if (NewItemRow.Rows.Count == 0 || !(Table.DataSource is System.Collections.IList list) || NewItemRow.Rows[0].Cells.Cast<DataGridViewCell>().All(c => c.Value == null)) return;
            System.Type type = ItemType();
            object item = System.Activator.CreateInstance(type);
            foreach (DataGridViewCell cell in NewItemRow.Rows[0].Cells)
            {
                type.GetProperty(cell.OwningColumn.DataPropertyName)?.SetValue(item, cell.Value);
                cell.Value = null;
            }
            list.Add(item);
        }
    }
}
