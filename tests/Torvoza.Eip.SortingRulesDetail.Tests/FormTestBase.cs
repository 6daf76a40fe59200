using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Torvoza.Controls;
using Torvoza.Core;
using Torvoza.Eip;

namespace Torvoza.Eip.Tests
{
    /// <summary>
    /// 每个测试用数据文件的副本（TestData.xml），像程序一样以某个用户打开窗体
    /// </summary>
    public abstract class FormTestBase : IDisposable
    {
        protected SortingRulesDetailForm Form;

        protected FormTestBase()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EipData.xml"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData.xml"), true);
        }

        protected void Open(string userId)
        {
            GlobalObject.UserID = userId;
            Form = new SortingRulesDetailForm();
            Form.Show();
            Application.DoEvents();
        }

        protected DevGridControl Grid => Form.Controls.OfType<DevGridControl>().Single();

        protected DevGridView View => (DevGridView)Grid.MainView;

        protected BarItem Item(ToolbarItems item) => Form.Controls.OfType<Bar>().SelectMany(b => b.Items.OfType<BarItem>()).Single(i => i.Name == item.ToString());

        /// <summary>
        /// 执行 action，期间弹出的对话框交给 answer 处理（返回 true 表示已处理并关闭）
        /// </summary>
        protected static void WithDialogs(Action action, Func<Form, bool> answer)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog != null && answer(dialog))
                    dialog.Close();
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
        }

        /// <summary>
        /// 消息框的文字
        /// </summary>
        protected static string MessageText(Form dialog)
        {
            return (string)dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(dialog);
        }

        public void Dispose()
        {
            Form?.Dispose();
        }
    }
}
