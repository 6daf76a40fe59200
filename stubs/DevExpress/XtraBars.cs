// DevExpress XtraBars 的替身：工具栏基于 System.Windows.Forms.ToolStrip。只有本项目调用的成员。
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarButtonStyle { Default }
    /// <summary>
    /// Only Always and Never exist here; the DevExpress enum also has OnlyInCustomizing and
    /// OnlyInRuntime.
    /// </summary>
    public enum BarItemVisibility { Always, Never }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs { }

    /// <summary>工具栏（替身：ToolStrip）</summary>
    public class Bar : ToolStrip { }

    /// <summary>右键菜单（替身：ContextMenuStrip）</summary>
    public class PopupMenu : ContextMenuStrip, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>工具栏按钮（替身：ToolStripButton）</summary>
    public class BarItem : ToolStripButton
    {
        public event ItemClickEventHandler ItemClick;

        public string Caption
        {
            get { return Text; }
            set { Text = value; }
        }

        public BarItemVisibility Visibility
        {
            get { return Available ? BarItemVisibility.Always : BarItemVisibility.Never; }
            set { Available = value != BarItemVisibility.Never; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }
    }

    public class BarButtonItem : BarItem
    {
        public PopupMenu DropDownControl { get; set; }
        public BarButtonStyle ButtonStyle { get; set; }
    }
}
