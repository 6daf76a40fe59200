/*
 * Lists rows that could not be imported, with their error text, in a read-only grid that fills the
 * dialog. The grid shows whatever columns dtError has.
 */
using System.Data;
using System.Windows.Forms;
using Torvoza.Eip;

namespace Torvoza.Controls
{
    /// <summary>
    /// 导入错误的数据及其错误信息
    /// </summary>
    public class FormImportError : Form
    {
        public FormImportError(DataTable dtError)
        {
            Text = LanguageManager.GetLanguage("", "ImportError", "以下数据不能导入");
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(700, 300);
            // AllowUserToAddRows false removes the blank new-row line at the bottom.
            DataGridView grid = new DataGridView
            {
                Name = "dgError",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                DataSource = dtError
            };
            Controls.Add(grid);
        }
    }
}
