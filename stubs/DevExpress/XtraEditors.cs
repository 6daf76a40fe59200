// DevExpress XtraEditors 的替身：编辑器、消息框和枚举，基于 System.Windows.Forms。只有本项目调用的成员。
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum EditorShowMode { Default, MouseDown }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles { Standard, DisableTextEditor }
    public enum ExceptionMode { DisplayError, NoAction }
    public enum BestFitMode { None, BestFitResizePopup }

    public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);

    public class BaseContainerValidateEditorEventArgs : EventArgs
    {
        public BaseContainerValidateEditorEventArgs(object value)
        {
            Value = value;
        }
        public object Value { get; set; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem
    {
        public TextEditStyles TextEditStyle { get; set; }
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        public List<object> Items { get; } = new List<object>();
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        internal void RaiseSelectedIndexChanged(ComboBoxEdit editor)
        {
            SelectedIndexChanged?.Invoke(editor, EventArgs.Empty);
            SelectedValueChanged?.Invoke(editor, EventArgs.Empty);
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItem
    {
        public RepositoryItemLookUpEdit Properties => this;
        public object DataSource { get; set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        public BestFitMode BestFitMode { get; set; }
        public string NullText { get; set; }

        /// <summary>替身没有下拉列表，无列宽可调</summary>
        public void BestFit() { }
    }
}

namespace DevExpress.XtraEditors
{
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // DevExpress shows its own skinned message form, but this stub opens the plain
            // WinForms MessageBox with the same text, caption, buttons and icon.
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }

    /// <summary>
    /// 下拉框编辑器：表格单元格里的 ComboBox，事件以编辑器为 sender 交给 RepositoryItemComboBox
    /// </summary>
    public class ComboBoxEdit : ComboBox, IDataGridViewEditingControl
    {
        private RepositoryItemComboBox _Properties;

        /// <summary>
        /// The DevExpress ComboBoxEdit is not a WinForms ComboBox and keeps a typed EditValue. This
        /// stub holds only Text, so the edited value is always a string.
        /// </summary>
        internal void Bind(RepositoryItemComboBox properties, object value)
        {
            _Properties = null;
            Items.Clear();
            Items.AddRange(properties.Items.ToArray());
            DropDownWidth = 150;
            Text = Convert.ToString(value);
            _Properties = properties;
        }

        public DataGridView EditingControlDataGridView { get; set; }
        public object EditingControlFormattedValue { get { return Text; } set { Text = Convert.ToString(value); } }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }
        public Cursor EditingPanelCursor => Cursors.Default;
        public bool RepositionEditingControlOnValueChange => false;
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) { Font = dataGridViewCellStyle.Font; }
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey) { return DroppedDown || !dataGridViewWantsInputKey; }
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) { return Text; }
        public void PrepareEditingControlForEdit(bool selectAll) { }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_Properties == null)
                return;
            EditingControlValueChanged = true;
            EditingControlDataGridView?.NotifyCurrentCellDirty(true);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            _Properties?.RaiseSelectedIndexChanged(this);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = _Properties?.TextEditStyle == TextEditStyles.DisableTextEditor;
            base.OnKeyPress(e);
        }
    }
}
