/*
 * Tests import and export against files written to a temp folder: xls files are built with NPOI,
 * and text files are written as tab-separated lines. Import switches to edit mode if needed,
 * clicks Import and, inside Answer, fills the file dialog with a path and the overwrite choice.
 * The rows of the error dialog are gathered into Errors as size:message. Results are checked
 * through the grid's bound table, which Rules flattens into space-joined strings, and through the
 * operate log in the data file.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Torvoza.Controls;
using Torvoza.Fgs.Agent;
using Xunit;

namespace Torvoza.Eip.Tests
{
    public class ImportExportTests : FormTestBase
    {
        /// <summary>
        /// One folder is shared by every test; files in it are overwritten by name.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "SortingRulesDetailTests");
        private static readonly string[] Header = { "店铺类型", "区域", "货号", "货品名称", "颜色", "颜色说明", "内长", "尺码", "数量" };

        /// <summary>
        /// Filled only by the error dialog during Import; xUnit creates a new instance for each
        /// test, so the list starts empty.
        /// </summary>
        private List<string> Errors = new List<string>();

        private static string WriteXls(string name, params string[][] rows)
        {
            Directory.CreateDirectory(Folder);
            IWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("sheet1");
            for (int r = 0; r < rows.Length; r++)
            {
                // Every cell, including lengths and quantities, is written as a string.
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            string path = Path.Combine(Folder, name);
            using (FileStream fs = File.Create(path))
                workbook.Write(fs);
            return path;
        }

        private static string WriteTxt(string name, params string[][] rows)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, name);
            File.WriteAllLines(path, rows.Select(r => string.Join("\t", r)));
            return path;
        }

        /// <summary>编辑后导入文件，返回弹出的提示；错误列表记入 Errors</summary>
        private List<string> Import(string path, bool overwrite = false)
        {
            // Import is disabled in browse mode, so Modify is clicked first unless the grid is
            // already editable.
            if (View.OptionsBehavior.Editable == false)
                Item(ToolbarItems.Modify).PerformClick();
            // Each dialog is closed with OK after the fill; the last text returned is the form's
            // final message.
            return Answer(() => Item(ToolbarItems.Import).PerformClick(), DialogResult.OK, dialog =>
            {
                if (dialog is FormImport)
                {
                    // The file dialog's controls are reached by name.
                    dialog.Controls["txtFile"].Text = path;
                    ((RadioButton)dialog.Controls["rbOverwrite"]).Checked = overwrite;
                }
                else if (dialog is FormImportError)
                    Errors.AddRange(((DataTable)((DataGridView)dialog.Controls["dgError"]).DataSource).AsEnumerable().Select(r => r["尺码"] + ":" + r["错误信息"]));
            });
        }

        /// <summary>
        /// S1 to S5 hold the quantity for each size column; empty cells print as nothing, which
        /// gives the double spaces in the expected strings.
        /// </summary>
        private IEnumerable<string> Rules => ((DataTable)Grid.DataSource).AsEnumerable().Select(r => string.Join(" ", r["CustomerSort"], r["Region"], r["Goods_no"], r["ColorID"], r["Long"], r["S1"], r["S2"], r["S3"], r["S4"], r["S5"]));

        /// <summary>
        /// Single means exactly one log entry with the given operation is expected.
        /// </summary>
        private static string LogUser(string operate) => Generic.GetTableData("OperateLog").Select("Operate = '" + operate + "'").Single()["UserID"].ToString();

        [Fact]
        public void ImportExcel_MergesGoodRowsAndListsBadOnes()
        {
            Open("admin");
            string path = WriteXls("import.xls", Header,
                new[] { "直营店", "华东", "A1001", "", "C01", "", "72", "M", "5" },
                new[] { "加盟店", "华北", "A1001", "", "C02", "", "74", "L", "3" },
                new[] { "加盟店", "华北", "A1001", "", "C02", "", "74", "XL", "4" },
                new[] { "未知店", "华东", "A1001", "", "C01", "", "72", "S", "1" },
                new[] { "直营店", "华东", "A1001", "", "C01", "", "72", "S", "" },
                new[] { "直营店", "华东", "C3001", "", "C01", "", "70", "S", "1" },
                new[] { "直营店", "华东", "A1001", "", "C01", "", "72", "XXL", "2" },
                new[] { "直营店", "华东", "A1001", "", "C01", "", "72", "L", "2" },
                new[] { "直营店", "", "B2001", "", "C05", "", "0", "36", "36" });

            // Only the final message is checked here; the errors are checked separately through
            // Errors.
            Assert.Equal("导入成功！\r\n", Import(path).Last());

            // There is one entry per refused row, in file order, keyed by that row's size.
            Assert.Equal(new[] { "S:店铺类型不存在", "S:数量不能为空", "S:该货号不存在或者没有该货号的权限", "XXL:该货品尺码已经停用", "L:该分货规则已存在" }, Errors);
            // After the import, the first rule's S2 is 5 from the M row. The size-36 row sets S2
            // of the B2001 rule to 36. The two 华北 rows form a new fourth rule with L in S3 and XL
            // in S4, leaving its other sizes empty.
            Assert.Equal(new[] { "直营店 华东 A1001 C01 72 1 5 2 1 0", "加盟店 华南 A1002 C04 76 0 1 1 0 0", "直营店  B2001 C05 0 1 36 2 1 0", "加盟店 华北 A1001 C02 74   3 4 " }, Rules);
            Assert.Equal("admin", LogUser("导入"));
        }

        [Fact]
        public void Import_RefusesUnknownOrMissingColumns_TextFileOverwrites()
        {
            Open("admin");
            string[] rule = { "联营店", "", "B2001", "", "C02", "", "0", "36", "7" };

            // An unknown extra header and a missing 数量 column are both refused by name, and
            // neither changes the three rules.
            Assert.Equal("以下字段不能识别：\r\n备注", Import(WriteTxt("unknown.txt", Header.Concat(new[] { "备注" }).ToArray(), rule.Concat(new[] { "" }).ToArray())).Last());
            Assert.Equal("没有以下必填字段：\r\n数量", Import(WriteXls("missing.xls", Header.Take(8).ToArray(), rule.Take(8).ToArray())).Last());
            Assert.Equal(3, Rules.Count());

            // With overwrite checked, the text file's one row replaces all rules; its size 36
            // lands in S2.
            Assert.Equal("导入成功！\r\n", Import(WriteTxt("rules.txt", Header, rule), true).Last());
            Assert.Equal(new[] { "联营店  B2001 C02 0  7   " }, Rules);
        }

        [Fact]
        public void Export_WritesOneRowPerRuleAndSizeWithQuantity()
        {
            Open("clerk");
            string path = Path.Combine(Folder, "export.xls");
            Directory.CreateDirectory(Folder);
            // The old file is deleted, so whatever is read afterwards came from this export.
            File.Delete(path);

            // None leaves the save dialog to the fill action, which types the path into the
            // file-name box whose text ends in .xls and then clicks Save.
            Answer(() => Item(ToolbarItems.Export).PerformClick(), DialogResult.None, dialog =>
            {
                dialog.Controls.OfType<ComboBox>().Single(c => c.Text.EndsWith(".xls")).Text = path;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            });

            ISheet sheet;
            using (FileStream fs = File.OpenRead(path))
                sheet = new HSSFWorkbook(fs).GetSheetAt(0);
            // Each sheet row is flattened to its cell strings joined with spaces.
            List<string> rows = Enumerable.Range(0, sheet.LastRowNum + 1).Select(i => string.Join(" ", sheet.GetRow(i).Cells.Select(c => c.StringCellValue))).ToList();
            Assert.Equal(string.Join(" ", Header), rows[0]);
            // The header plus ten data rows.
            Assert.Equal(11, rows.Count);
            // Export rows add the goods name and colour description and give the size by name, not
            // by column.
            Assert.Equal("直营店 华东 A1001 男装T恤 C01 白色 72 S 1", rows[1]);
            Assert.Equal("加盟店 华南 A1002 男装衬衫 C04 灰色 76 M 1", rows[5]);
            // The log entry carries the user who opened the form, here clerk.
            Assert.Equal("clerk", LogUser("竖排导出"));
        }
    }
}
