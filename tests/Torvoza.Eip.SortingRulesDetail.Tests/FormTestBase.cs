using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
        /// 执行 action，期间弹出的对话框先交给 fill 填写，再以 result 关闭，返回各对话框的文字
        /// </summary>
        protected static List<string> Answer(Action action, DialogResult result = DialogResult.OK, Action<Form> fill = null)
        {
            List<string> texts = new List<string>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                texts.Add((string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog) ?? dialog.Text);
                fill?.Invoke(dialog);
                if (result != DialogResult.None)
                    dialog.DialogResult = result;
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return texts;
        }

        public void Dispose()
        {
            Form?.Dispose();
        }
    }
}
