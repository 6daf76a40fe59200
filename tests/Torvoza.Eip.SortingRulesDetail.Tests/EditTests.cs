/*
 * Drives the sorting-rules grid through edit mode the way a user would. A cell is set by making it
 * current, opening its editor, writing text or a combo index, and ending the edit. Keys are handed
 * to the grid as messages. Each test opens the form on a fresh copy of the data file made by
 * FormTestBase, so the three seeded rules are the starting point, and saved results are read back
 * with Generic.GetTableData. Dialogs are answered through Answer, which returns the texts the form
 * showed.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Controls;
using Torvoza.Fgs.Agent;
using Xunit;

namespace Torvoza.Eip.Tests
{
    public class EditTests : FormTestBase
    {
        /// <summary>
        /// The grid's bound table; edits land here before any save, so tests can check values that
        /// are not yet written to the file.
        /// </summary>
        private DataTable Rules => (DataTable)Grid.DataSource;

        /// <summary>在单元格中输入文字后结束编辑</summary>
        private bool Type(int row, string fieldName, string text)
        {
            Grid.CurrentCell = Grid[View.Columns[fieldName].Index, row];
            Grid.BeginEdit(true);
            Grid.EditingControl.Text = text;
            // The result says whether the grid accepted the value; a refused value returns false
            // and leaves the editor open.
            return Grid.EndEdit();
        }

        /// <summary>在下拉框单元格中选第 index 项</summary>
        private void Pick(int row, string fieldName, int index)
        {
            Grid.CurrentCell = Grid[View.Columns[fieldName].Index, row];
            Grid.BeginEdit(true);
            ((ComboBoxEdit)Grid.EditingControl).SelectedIndex = index;
            Grid.EndEdit();
        }

        /// <summary>在表格上按键</summary>
        private void Key(Keys keys)
        {
            // Wraps the key code in a Message for the grid's handle and passes it to
            // PreProcessMessage, so the grid's own key handling runs.
            Message msg = Message.Create(Grid.Handle, 0x100, (System.IntPtr)(int)keys, System.IntPtr.Zero);
            Grid.PreProcessMessage(ref msg);
        }

        /// <summary>编辑，在最后一行下新增一行</summary>
        private void EditAndAddRow()
        {
            Open("admin");
            Item(ToolbarItems.Modify).PerformClick();
            // Focusing the last row and pressing Down appends a blank row; with three rules that
            // gives four rows, and the new row has index 3.
            View.FocusedRowHandle = View.RowCount - 1;
            Key(Keys.Down);
        }

        [Fact]
        public void EditAndSave_WritesRulesToDataFile()
        {
            EditAndAddRow();
            Assert.True(View.OptionsBehavior.Editable);
            Assert.Equal(4, View.RowCount);
            Pick(3, "CustomerSort", 1);
            Assert.True(Type(3, "Goods_no", "A1002"));
            // A known goods number fills in the goods name.
            Assert.Equal("男装衬衫", View.GetRowCellValue(3, "Goods_Name"));
            // Picking a colour fills both the code and its description.
            Pick(3, "ColorID", 1);
            Assert.Equal("C04", View.GetRowCellValue(3, "ColorID"));
            Assert.Equal("灰色", View.GetRowCellValue(3, "Color"));
            Pick(3, "Long", 0);
            Type(3, "S2", "5");
            // Leaving the filled row with Down adds another blank row, making five.
            Key(Keys.Down);
            Assert.Equal(5, View.RowCount);

            // Row 1 is made current, so Ctrl+Delete removes the second seeded rule once the
            // confirmation is answered Yes.
            Grid.CurrentCell = Grid[0, 1];
            Assert.Equal(new[] { "确定删除当前行吗？" }, Answer(() => Key(Keys.Control | Keys.Delete), DialogResult.Yes));
            Assert.Equal(new[] { "保存成功！" }, Answer(() => Item(ToolbarItems.Save).PerformClick()));

            Assert.False(View.OptionsBehavior.Editable);
            Assert.True(Item(ToolbarItems.Modify).Enabled);
            // The file holds the first and third seeded rules plus the new one; the deleted rule
            // and the trailing blank row are absent.
            Assert.Equal(new[] { "直营店 A1001 C01 白色 2", "直营店 B2001 C05 红色 2", "加盟店 A1002 C04 灰色 5" },
                Generic.GetTableData("SortingRulesDetail").AsEnumerable().Select(r => string.Join(" ", r["CustomerSort"], r["Goods_no"], r["ColorID"], r["Color"], r["S2"])));
            // Single means saving writes exactly one 保存 entry, tagged with the user given to Open.
            Assert.Equal("admin", Generic.GetTableData("OperateLog").Select("Operate = '保存'").Single()["UserID"]);
        }

        [Fact]
        public void Cancel_DropsUnsavedEdits()
        {
            Open("admin");
            Item(ToolbarItems.Modify).PerformClick();
            Type(0, "S1", "9");
            // The typed value is already in the bound table, as an int, before any save.
            Assert.Equal(9, Rules.Rows[0]["S1"]);

            Item(ToolbarItems.Cancel).PerformClick();

            // Cancel puts back the seeded value 1, leaves edit mode and disables Save.
            Assert.Equal(1, Rules.Rows[0]["S1"]);
            Assert.False(View.OptionsBehavior.Editable);
            Assert.False(Item(ToolbarItems.Save).Enabled);
        }

        [Fact]
        public void UnknownGoodsNo_IsRefusedAndKeepsTheCell()
        {
            EditAndAddRow();
            // Starts as true so that the assertion proves Type returned false.
            bool ended = true;
            Assert.Equal(new[] { "该货号不存在，请检查！" }, Answer(() => ended = Type(3, "Goods_no", "X9999")));
            Assert.False(ended);
            Assert.True(Grid.IsCurrentCellInEditMode);
            // The refused number is not written, so the cell stays empty.
            Assert.Equal("", View.GetRowCellValue(3, "Goods_no").ToString());
        }

        [Fact]
        public void DuplicateRow_IsRefusedWhenLeavingTheRow()
        {
            EditAndAddRow();
            Pick(3, "CustomerSort", 0);
            Pick(3, "Region", 0);
            Type(3, "Goods_no", "A1001");
            Pick(3, "ColorID", 0);
            Pick(3, "Long", 0);

            // The new row repeats the first rule's store type, region, goods number, colour and
            // length. Moving focus away raises the duplicate message naming row 1, and focus stays
            // on row 3.
            Assert.Equal(new[] { "店铺类别、区域、货号、颜色、内长存在重复行1，请检查！" }, Answer(() => View.FocusedRowHandle = 0));
            Assert.Equal(3, View.FocusedRowHandle);
        }
    }
}
