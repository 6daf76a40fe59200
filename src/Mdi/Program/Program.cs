/*
 * Sets GlobalObject.UserID from the UserID app setting, then runs SortingRulesDetailForm as the
 * main window. A missing setting leaves UserID null.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Torvoza.Core;

namespace Torvoza.Eip
{
    static class Program
    {
        /// <summary>
        /// 以配置中的用户打开渠道分货规则(按明细)
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            GlobalObject.UserID = ConfigurationManager.AppSettings["UserID"];
            Application.Run(new SortingRulesDetailForm());
        }
    }
}
