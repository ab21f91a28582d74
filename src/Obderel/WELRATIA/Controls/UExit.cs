using Obderel.WELRATIA.FormUtils;

namespace Obderel.WELRATIA.Controls
{
    /// <summary>
    /// 退出按钮：a click opens a confirmation pop-up.
    /// </summary>
    public class UExit : UserControl
    {
        private readonly UPicControl icon = new UPicControl { Dock = DockStyle.Fill, Margin = Padding.Empty };
        private readonly ToolStripDropDown pop = new ToolStripDropDown { Font = DefaultFont };

        public UExit()
        {
            var panel = new Panel { Size = new Size(180, 76) };
            var sure = new Button { Text = "确定", Bounds = new Rectangle(10, 40, 75, 26) };
            var cancel = new Button { Text = "取消", Bounds = new Rectangle(95, 40, 75, 26) };
            panel.Controls.Add(new Label { Text = "确定退出客户端吗？", Bounds = new Rectangle(10, 10, 160, 24) });
            panel.Controls.Add(sure);
            panel.Controls.Add(cancel);
            pop.Items.Add(new ToolStripControlHost(panel));
            sure.Click += (s, e) =>
            {
                pop.Close();
                SureClose?.Invoke(this, EventArgs.Empty);
            };
            cancel.Click += (s, e) => pop.Close();
            pop.Opened += (s, e) => PopVisableChange?.Invoke(this, true);
            pop.Closed += (s, e) => PopVisableChange?.Invoke(this, false);
            icon.Click += (s, e) => pop.Show(this, new Point(Width - panel.Width, Height));
            Controls.Add(icon);
            Margin = Padding.Empty;
            Size = new Size(27, 27);
            this.SetNoFocuseButton();
            Load += (s, e) => icon.Svg = Resource.Exit;
            Disposed += (s, e) => pop.Dispose();
        }

        /// <summary>
        /// 确认退出
        /// </summary>
        public event EventHandler SureClose;

        /// <summary>
        /// 浮层显示（true）和隐藏（false）
        /// </summary>
        public event EventHandler<bool> PopVisableChange;
    }
}
