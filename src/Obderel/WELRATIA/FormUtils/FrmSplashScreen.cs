namespace Obderel.WELRATIA.FormUtils
{
    /// <summary>
    /// 启动画面：status text over a progress bar.
    /// </summary>
    public class FrmSplashScreen : Form, ISplashForm
    {
        private readonly Label statusLabel = new Label
        {
            Dock = DockStyle.Fill,
            ForeColor = Color.White,
            TextAlign = ContentAlignment.MiddleCenter
        };

        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom, Height = 12 };

        public FrmSplashScreen()
        {
            BackColor = ColorTranslator.FromHtml("#207CFF");
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(420, 160);
            Controls.Add(statusLabel);
            Controls.Add(progressBar);
        }

        public void SetStatusInfo(string NewStatusInfo)
        {
            statusLabel.Text = NewStatusInfo;
        }

        public void SetProgress(int NewProgressInfo)
        {
            progressBar.Value = Math.Max(0, Math.Min(100, NewProgressInfo));
        }

        public void ShowErrorDialog()
        {
            MessageBox.Show(this, "客户端启动失败，请查看日志后重试", "提示信息");
        }
    }
}
