/*
 * Checks the current user's rights in the UserRight table and hides toolbar buttons whose names
 * are not granted for the module.
 */
using System;
using System.Data;
using DevExpress.XtraBars;
using Torvoza.Controls;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Eip
{
    /// <summary>
    /// 权限：用户在模块上的权限（数据表 UserRight）
    /// </summary>
    public static class AccessRightManager
    {
        /// <summary>
        /// 隐藏当前用户没有权限的工具栏按钮（权限名即按钮名）
        /// </summary>
        public static void SetAccessRight(ToolbarManager toolbarManager, string moduleName)
        {
            // Every ToolbarItems value is tried. Buttons not on the toolbar are skipped, and a
            // missing right hides the button rather than disabling it.
            foreach (ToolbarItems item in Enum.GetValues(typeof(ToolbarItems)))
            {
                BarItem barItem = toolbarManager.GetBarItem(item);
                if (barItem != null && !IsHaveRight(moduleName, item.ToString()))
                    barItem.Visibility = BarItemVisibility.Never;
            }
        }

        /// <summary>
        /// 当前用户在模块上是否有该权限
        /// </summary>
        public static bool IsHaveRight(string moduleName, string right)
        {
            DataTable dt = Generic.GetTableData("UserRight");
            // User, module and right must all match as text. Every call rereads the data file.
            return dt.Select(Generic.Equal("UserID", GlobalObject.UserID) + " AND " + Generic.Equal("Module", moduleName) + " AND " + Generic.Equal("[Right]", right)).Length > 0;
        }
    }
}
