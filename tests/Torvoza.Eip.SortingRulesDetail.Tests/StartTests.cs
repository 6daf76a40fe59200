/*
 * Checks the form right after it opens: the bound rules, column captions and combo lists. It also
 * checks which toolbar items are enabled or visible in browse and edit mode for two users with
 * different rights in the test data.
 */
using System.Data;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using Torvoza.Controls;
using Xunit;

namespace Torvoza.Eip.Tests
{
    public class StartTests : FormTestBase
    {
        [Fact]
        public void Start_ShowsRulesListsAndBrowseToolbar()
        {
            Open("admin");

            DataTable rules = (DataTable)Grid.DataSource;
            // The three seeded rules load in this order.
            Assert.Equal(new[] { "A1001", "A1002", "B2001" }, rules.AsEnumerable().Select(r => r["Goods_no"].ToString()));
            Assert.Equal("店铺类别", View.Columns["CustomerSort"].Caption);
            // Size columns take their captions from size names.
            Assert.Equal("XXL", View.Columns["S5"].Caption);
            Assert.Contains("加盟店", ((RepositoryItemComboBox)View.Columns["CustomerSort"].ColumnEdit).Items);
            Assert.Contains("华北", ((RepositoryItemComboBox)View.Columns["Region"].ColumnEdit).Items);
            // In browse mode only Modify and Export are enabled among these items.
            Assert.False(View.OptionsBehavior.Editable);
            Assert.True(Item(ToolbarItems.Modify).Enabled);
            Assert.False(Item(ToolbarItems.Save).Enabled);
            Assert.False(Item(ToolbarItems.Cancel).Enabled);
            Assert.False(Item(ToolbarItems.Import).Enabled);
            Assert.True(Item(ToolbarItems.Export).Enabled);
            Assert.Equal(BarItemVisibility.Always, Item(ToolbarItems.Print).Visibility);
        }

        [Fact]
        public void AccessRights_HideItemsWithoutRightAndImportNeedsAddNew()
        {
            Open("clerk");
            // clerk sees no Print item, but Import stays visible.
            Assert.Equal(BarItemVisibility.Never, Item(ToolbarItems.Print).Visibility);
            Assert.Equal(BarItemVisibility.Always, Item(ToolbarItems.Import).Visibility);

            Item(ToolbarItems.Modify).PerformClick();
            Assert.True(Item(ToolbarItems.Save).Enabled);
            // For clerk, Import stays disabled in edit mode, while for admin it is enabled, so it
            // needs a right that clerk lacks.
            Assert.False(Item(ToolbarItems.Import).Enabled);

            // The first form is closed before the form is reopened as admin.
            Form.Dispose();
            Open("admin");
            Item(ToolbarItems.Modify).PerformClick();
            Assert.True(Item(ToolbarItems.Import).Enabled);
        }
    }
}
