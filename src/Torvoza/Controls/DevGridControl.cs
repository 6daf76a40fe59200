/*
 * A grid view that, while editable, adds a row when ↓ is pressed on the last row and deletes the
 * focused row on Ctrl+Delete. Each of these actions needs its own flag. It can also tint editable
 * cells and blank out zero numbers. All of this is wired to the view's own events in the
 * constructor. Changing a flag therefore takes effect on the next key press or repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Eip;

namespace Torvoza.Controls
{
    /// <summary>
    /// 表格控件
    /// </summary>
    public class DevGridControl : GridControl
    {
    }

    /// <summary>
    /// 表格视图：可编辑时在最后一行按↓增行、按 Ctrl+Delete 删行，可编辑列着色，可不显示 0
    /// </summary>
    public class DevGridView : GridView
    {
        private static readonly Color EditColumnColor = Color.LightYellow;

        public DevGridView()
        {
            KeyDown += DevGridView_KeyDown;
            RowCellStyle += DevGridView_RowCellStyle;
            CustomColumnDisplayText += DevGridView_CustomColumnDisplayText;
        }

        /// <summary>
        /// 允许增行
        /// </summary>
        public bool AllowAddRow { get; set; }

        /// <summary>
        /// 允许删行
        /// </summary>
        public bool AllowDeleteRow { get; set; }

        /// <summary>
        /// 可编辑列着色
        /// </summary>
        public bool AllowSetEditColumnColor { get; set; }

        /// <summary>
        /// 显示数量 0
        /// </summary>
        public bool DisplayZeros { get; set; } = true;

        /// <summary>
        /// 删行前确认
        /// </summary>
        public bool ShowDeleteMessage { get; set; }

        /// <summary>
        /// 在末尾新增一行
        /// </summary>
        public void NewRow()
        {
            AddNewRow();
        }

        private void DevGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (!OptionsBehavior.Editable)
                return;
            // Only the last data row adds a row. Marking the key handled stops the grid from
            // treating it as a normal ↓ move.
            if (e.KeyData == Keys.Down && AllowAddRow && FocusedRowHandle == RowCount - 1)
            {
                NewRow();
                e.Handled = true;
            }
            else if (e.KeyData == (Keys.Control | Keys.Delete) && AllowDeleteRow && FocusedRowHandle >= 0)
            {
                // With ShowDeleteMessage off the row goes at once; otherwise it goes only on Yes.
                // FocusedRowHandle >= 0 leaves out group and new-item rows, which have negative
                // handles.
                if (!ShowDeleteMessage || XtraMessageBox.Show(LanguageManager.GetLanguage("", "DeleteRow", "确定删除当前行吗？"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    DeleteRow(FocusedRowHandle);
                e.Handled = true;
            }
        }

        private void DevGridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            // Both the view and the column must be editable, so a read-only view shows no tint
            // even with the flag on.
            if (AllowSetEditColumnColor && OptionsBehavior.Editable && e.Column.OptionsColumn.AllowEdit)
                e.Appearance.BackColor = EditColumnColor;
        }

        private void DevGridView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Only int and decimal zeros are blanked; a double 0 or the string "0" still shows.
            if (!DisplayZeros && (e.Value is int || e.Value is decimal) && Convert.ToDecimal(e.Value) == 0)
                e.DisplayText = "";
        }
    }
}
