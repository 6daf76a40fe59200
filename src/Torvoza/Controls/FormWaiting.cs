/*
 * Progress window with no control box. ProgressBarLength sets the number of steps, and each
 * SetProgressValue call advances one step.
 */
using System.Windows.Forms;
using Torvoza.Eip;

namespace Torvoza.Controls
{
    /// <summary>
    /// 进度窗口
    /// </summary>
    public class FormWaiting : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Fill };

        public FormWaiting()
        {
            Text = LanguageManager.GetLanguage("", "Waiting", "正在处理，请稍候…");
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ClientSize = new System.Drawing.Size(320, 28);
            Controls.Add(progressBar);
        }

        /// <summary>
        /// 进度总数
        /// </summary>
        public int ProgressBarLength
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

        /// <summary>
        /// 进度加一
        /// </summary>
        public void SetProgressValue()
        {
            // The value stops at Maximum, because setting it higher would throw. DoEvents lets
            // pending messages, such as repaints, run between steps.
            if (progressBar.Value < progressBar.Maximum)
                progressBar.Value++;
            Application.DoEvents();
        }
    }
}
