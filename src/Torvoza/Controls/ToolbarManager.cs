/*
 * Builds toolbar buttons for the ToolbarItems a form asks for and keeps them in a dictionary keyed
 * by item. Edit status then switches which buttons are enabled and what the status label shows.
 * Captions and StatusCaptions are indexed by enum value, so their order must follow ToolbarItems
 * and EditStatus.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Torvoza.Core;
using Torvoza.Eip;

namespace Torvoza.Controls
{
    /// <summary>
    /// 工具栏按钮
    /// </summary>
    public enum ToolbarItems
    {
        Modify,
        Save,
        Cancel,
        Import,
        Export,
        Print
    }

    /// <summary>
    /// 工具栏管理：按钮、图标和编辑状态
    /// </summary>
    public class ToolbarManager
    {
        /// <summary>
        /// Entry i is the caption for ToolbarItems value i; &amp; marks the access-key letter.
        /// </summary>
        private static readonly string[] Captions = { "修改(&M)", "保存(&S)", "取消(&C)", "导入(&I)", "导出(&X)", "打印(&P)" };
        /// <summary>
        /// Same order as EditStatus: Browse, New, Modify.
        /// </summary>
        private static readonly string[] StatusCaptions = { "浏览", "新增", "编辑" };
        private readonly Bar _BarNavigation;
        private readonly ToolStripLabel _StatusLabel = new ToolStripLabel();
        private readonly Dictionary<ToolbarItems, BarItem> _BarItems = new Dictionary<ToolbarItems, BarItem>();

        public ToolbarManager(Bar barNavigation, ImageList imageList, Bar barStatus)
        {
            _BarNavigation = barNavigation;
            _BarNavigation.ImageList = imageList;
            barStatus.Items.Add(_StatusLabel);
        }

        /// <summary>
        /// 初始化工具栏
        /// </summary>
        /// <param name="items">按钮</param>
        /// <param name="beginGroupItems">前面加分隔线的按钮</param>
        public void InitToolbar(ToolbarItems[] items, ToolbarItems[] beginGroupItems)
        {
            foreach (ToolbarItems item in items)
            {
                // A separator goes before each item listed in beginGroupItems, even the first
                // item.
                if (beginGroupItems.Contains(item))
                    _BarNavigation.Items.Add(new ToolStripSeparator());
                // The image is looked up by the item name as its key. With no such key, IndexOfKey
                // gives -1, meaning no image.
                BarButtonItem barItem = new BarButtonItem
                {
                    Name = item.ToString(),
                    Caption = LanguageManager.GetLanguage("", item.ToString(), Captions[(int)item]),
                    ImageIndex = _BarNavigation.ImageList.Images.IndexOfKey(item.ToString())
                };
                _BarNavigation.Items.Add(barItem);
                // Because this uses the indexer, calling InitToolbar twice keeps only the newer
                // button in the dictionary, while both stay on the bar.
                _BarItems[item] = barItem;
            }
        }

        /// <summary>
        /// 取按钮，工具栏没有该按钮时为 null
        /// </summary>
        public BarItem GetBarItem(ToolbarItems item)
        {
            BarItem barItem;
            _BarItems.TryGetValue(item, out barItem);
            return barItem;
        }

        /// <summary>
        /// 按编辑状态设置按钮：浏览时可修改，新增、修改时可保存、取消
        /// </summary>
        public void SetBarItemStatus(EditStatus status)
        {
            // New and Modify both disable Modify and enable Save and Cancel; Browse does the
            // reverse.
            bool browse = status == EditStatus.Browse;
            SetEnabled(ToolbarItems.Modify, browse);
            SetEnabled(ToolbarItems.Save, !browse);
            SetEnabled(ToolbarItems.Cancel, !browse);
            _StatusLabel.Text = LanguageManager.GetLanguage("", status.ToString(), StatusCaptions[(int)status]);
        }

        private void SetEnabled(ToolbarItems item, bool enabled)
        {
            // Items absent from the toolbar are skipped, so a form may show any subset of buttons.
            BarItem barItem = GetBarItem(item);
            if (barItem != null)
                barItem.Enabled = enabled;
        }
    }
}
