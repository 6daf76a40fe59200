/*
 * Modal dialog that collects import settings: a file path, a column separator for text files, and
 * append or overwrite. OK closes it with DialogResult.OK only when the file exists. The caller
 * then reads SelectFileName, FormatString and ImportType. The template button copies a template
 * file from the program folder to a path the user picks.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Torvoza.Eip;

namespace Torvoza.Controls
{
    /// <summary>
    /// 导入：选择文件（Excel 或文本）、文本的列分隔符、追加或覆盖，可保存导入模板
    /// </summary>
    public class FormImport : Form
    {
        /// <summary>
        /// Must stay in the same order as the cboFormat items, because FormatString uses the
        /// selected index directly in this array. The first item, shown as Tab, maps to a tab
        /// character.
        /// </summary>
        private static readonly string[] Separators = { "\t", ",", ";", "|" };
        private readonly string _TemplateFile;
        private readonly string _TemplateSaveName;
        private readonly TextBox txtFile = new TextBox { Name = "txtFile", Left = 90, Top = 12, Width = 250 };
        private readonly ComboBox cboFormat = new ComboBox { Name = "cboFormat", Left = 90, Top = 44, Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly RadioButton rbAppend = new RadioButton { Name = "rbAppend", Left = 90, Top = 76, Width = 80, Checked = true };
        private readonly RadioButton rbOverwrite = new RadioButton { Name = "rbOverwrite", Left = 180, Top = 76, Width = 80 };

        /// <param name="name">导入名称</param>
        /// <param name="templateFile">导入模板（程序目录下）</param>
        /// <param name="templateSaveName">保存模板时的文件名</param>
        public FormImport(string name, string templateFile, string templateSaveName)
        {
            Name = name;
            // The template is resolved against the program folder, not the working directory. An
            // absolute templateFile is kept as it is by Path.Combine.
            _TemplateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, templateFile);
            _TemplateSaveName = templateSaveName;
            Text = LanguageManager.GetLanguage(name, "Caption", "导入");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(390, 150);
            cboFormat.Items.AddRange(new object[] { "Tab", ",", ";", "|" });
            // Selecting index 0 up front means FormatString never indexes Separators with -1.
            cboFormat.SelectedIndex = 0;
            rbAppend.Text = LanguageManager.GetLanguage(name, "Append", "追加");
            rbOverwrite.Text = LanguageManager.GetLanguage(name, "Overwrite", "覆盖");
            Button btnBrowse = new Button { Text = "...", Left = 345, Top = 11, Width = 32 };
            Button btnTemplate = new Button { Name = "btnTemplate", Text = LanguageManager.GetLanguage(name, "Template", "保存模板"), Left = 12, Top = 112, Width = 90 };
            Button btnOK = new Button { Name = "btnOK", Text = LanguageManager.GetLanguage("", "OK", "确定"), Left = 210, Top = 112 };
            // A button with DialogResult set closes the modal dialog without needing a handler; as
            // CancelButton it also answers Esc.
            Button btnCancel = new Button { Text = LanguageManager.GetLanguage("", "Cancel", "取消"), Left = 295, Top = 112, DialogResult = DialogResult.Cancel };
            btnBrowse.Click += BtnBrowse_Click;
            btnTemplate.Click += BtnTemplate_Click;
            btnOK.Click += BtnOK_Click;
            Controls.AddRange(new Control[]
            {
                new Label { Text = LanguageManager.GetLanguage(name, "File", "文件"), Left = 12, Top = 15, Width = 75 }, txtFile, btnBrowse,
                new Label { Text = LanguageManager.GetLanguage(name, "Separator", "文本分隔符"), Left = 12, Top = 47, Width = 75 }, cboFormat,
                new Label { Text = LanguageManager.GetLanguage(name, "ImportType", "导入方式"), Left = 12, Top = 79, Width = 75 }, rbAppend, rbOverwrite,
                btnTemplate, btnOK, btnCancel
            });
            // Enter fires btnOK, which has no DialogResult of its own, so Enter goes through the
            // same file check before closing.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// 要导入的文件
        /// </summary>
        public string SelectFileName => txtFile.Text.Trim();

        /// <summary>
        /// 文本文件的列分隔符
        /// </summary>
        public string FormatString => Separators[cboFormat.SelectedIndex];

        /// <summary>
        /// 0 追加，1 覆盖
        /// </summary>
        public int ImportType => rbAppend.Checked ? 0 : 1;

        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            // Excel is the first filter, so it is the default choice. The chosen path only fills
            // the text box, which the user may also type into.
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Excel (*.xls;*.xlsx)|*.xls;*.xlsx|文本文件 (*.txt;*.csv)|*.txt;*.csv|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    txtFile.Text = dialog.FileName;
            }
        }

        private void BtnTemplate_Click(object sender, EventArgs e)
        {
            // Overwrite is true, so an existing file at the chosen path is replaced. If the
            // template file is absent, File.Copy throws FileNotFoundException.
            using (SaveFileDialog dialog = new SaveFileDialog { FileName = _TemplateSaveName, Filter = "Excel files (*.xls)|*.xls" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    File.Copy(_TemplateFile, dialog.FileName, true);
            }
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // File.Exists is false for an empty path, so an empty or blank text box also shows the
            // message and keeps the dialog open.
            if (!File.Exists(SelectFileName))
            {
                MessageBox.Show(this, LanguageManager.GetLanguage(Name, "NoFile", "请选择要导入的文件！"), Text);
                return;
            }
            // Assigning DialogResult closes the modal dialog and returns OK to ShowDialog.
            DialogResult = DialogResult.OK;
        }
    }
}
