/*
 * Base form for bill windows. It creates a top toolbar, a bottom status bar, a 16×16 image list
 * and a context menu for derived forms to fill, and holds the edit status, starting at Browse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Torvoza.Core;

namespace Torvoza.Controls
{
    /// <summary>
    /// 单据窗体基类：工具栏、状态栏、工具栏图标和右键菜单
    /// </summary>
    public class FormBill : Form
    {
        protected Bar barNavigation;
        protected Bar barStatus;
        protected ImageList imageList1;
        protected PopupMenu popupMenuContext;

        public FormBill()
        {
            imageList1 = new ImageList { ImageSize = new Size(16, 16) };
            popupMenuContext = new PopupMenu();
            barNavigation = new Bar { Dock = DockStyle.Top };
            barStatus = new Bar { Dock = DockStyle.Bottom };
            Controls.Add(barNavigation);
            Controls.Add(barStatus);
        }

        /// <summary>
        /// 当前编辑状态
        /// </summary>
        public EditStatus CurrentEditStatus { get; set; } = EditStatus.Browse;

        protected override void OnLoad(EventArgs e)
        {
            //工具栏、状态栏先停靠，表格填充其余部分
            barStatus.SendToBack();
            // Docked controls at the back dock first, so barNavigation, sent back last, takes the
            // top edge, and a Fill control gets the space left over.
            barNavigation.SendToBack();
            base.OnLoad(e);
        }
    }
}
