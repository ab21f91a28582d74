using Obderel.Utils;

namespace Obderel.WELRATIA.Code
{
    /// <summary>
    /// 设置：the client's settings as they were read.
    /// </summary>
    public class Setting : Form
    {
        public Setting()
        {
            var close = new Button { Text = "关闭", Dock = DockStyle.Bottom };
            close.Click += (s, e) => Close();
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = $"服务器地址：{Configuration.Host}\n考试地址前缀：{Configuration.ExamPrefix}\n开发者模式：{(Configuration.ShowDevTools == "1" ? "开启" : "关闭")}"
            });
            Controls.Add(close);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Size = new Size(420, 200);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "设置";
        }
    }
}
