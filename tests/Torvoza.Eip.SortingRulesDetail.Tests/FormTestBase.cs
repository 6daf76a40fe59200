/*
 * Each test gets a fresh copy of EipData.xml named TestData.xml, opens the form as a chosen user,
 * and has modal dialogs answered by a 50 ms Windows Forms timer that ticks while the dialog's loop
 * runs. On each tick the last modal form's text is recorded, the current fill action works on it,
 * and the dialog is closed with the current result. Answer swaps in a new text list, result and
 * fill for one action. Texts caught outside Answer go to a list that Dispose asserts is empty, so
 * an unexpected dialog fails the test.
 */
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
using Xunit;

namespace Torvoza.Eip.Tests
{
    /// <summary>
    /// 每个测试用数据文件的副本（TestData.xml），像程序一样以某个用户打开窗体
    /// </summary>
    public abstract class FormTestBase : IDisposable
    {
        protected SortingRulesDetailForm Form;
        private readonly Timer _DialogTimer = new Timer { Interval = 50 };
        private readonly List<string> _Unexpected = new List<string>();
        private List<string> _Texts;
        private DialogResult _Result = DialogResult.OK;
        private Action<Form> _Fill;

        protected FormTestBase()
        {
            // Overwrite is true so the copy left by the previous test is replaced.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EipData.xml"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData.xml"), true);
            _Texts = _Unexpected;
            //弹出的对话框：记下文字，交给 _Fill 填写，再以 _Result 关闭
            _DialogTimer.Tick += (s, e) =>
            {
                // Picks the most recently opened modal form; when none is open the tick does
                // nothing.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                // Dialogs with a private msgbox_text field report its value; others report their
                // caption.
                _Texts.Add((string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog) ?? dialog.Text);
                _Fill?.Invoke(dialog);
                // With None the dialog stays open, so the fill action has to close it itself.
                if (_Result != DialogResult.None)
                    dialog.DialogResult = _Result;
            };
            _DialogTimer.Start();
        }

        protected void Open(string userId)
        {
            GlobalObject.UserID = userId;
            Form = new SortingRulesDetailForm();
            Form.Show();
            // Lets the messages queued by Show run before the test touches the form.
            Application.DoEvents();
        }

        /// <summary>
        /// These read the form's controls on every call, so after Open runs again they point at the
        /// new form.
        /// </summary>
        protected DevGridControl Grid => Form.Controls.OfType<DevGridControl>().Single();

        protected DevGridView View => (DevGridView)Grid.MainView;

        /// <summary>
        /// A toolbar item is found by a name equal to the enum member's name; Single throws if none
        /// or several match.
        /// </summary>
        protected BarItem Item(ToolbarItems item) => Form.Controls.OfType<Bar>().SelectMany(b => b.Items.OfType<BarItem>()).Single(i => i.Name == item.ToString());

        /// <summary>
        /// 执行 action，期间弹出的对话框先交给 fill 填写，再以 result 关闭，返回各对话框的文字
        /// </summary>
        protected List<string> Answer(Action action, DialogResult result = DialogResult.OK, Action<Form> fill = null)
        {
            // The local keeps this list for the return, because the finally block points _Texts
            // back to _Unexpected.
            List<string> texts = _Texts = new List<string>();
            _Result = result;
            _Fill = fill;
            // The finally block resets the state even if the action throws, so later dialogs count
            // as unexpected again.
            try { action(); }
            finally { _Texts = _Unexpected; _Result = DialogResult.OK; _Fill = null; }
            return texts;
        }

        public void Dispose()
        {
            _DialogTimer.Dispose();
            Form?.Dispose();
            // Checked after disposal, so any dialog recorded outside Answer fails the test that
            // caused it.
            Assert.Empty(_Unexpected);
        }
    }
}
