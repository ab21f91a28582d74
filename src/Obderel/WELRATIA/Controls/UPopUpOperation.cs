using Obderel.WELRATIA.FormUtils;

namespace Obderel.WELRATIA.Controls
{
    /// <summary>
    /// 音量图标：a click opens a pop-up with a 0–100 slider.
    /// </summary>
    public class UPopUpOperation : UPicControl
    {
        private readonly ToolStripDropDown pop = new ToolStripDropDown { Padding = Padding.Empty };

        private readonly TrackBar slider = new TrackBar
        {
            Maximum = 100,
            Orientation = Orientation.Vertical,
            Size = new Size(45, 120),
            TickStyle = TickStyle.None
        };

        public UPopUpOperation()
        {
            pop.Items.Add(new ToolStripControlHost(slider) { Margin = Padding.Empty, Padding = Padding.Empty });
            slider.Scroll += (s, e) => ValueChanged?.Invoke(this, slider.Value);
            pop.Opened += (s, e) => PopVisableChange?.Invoke(this, true);
            pop.Closed += (s, e) => PopVisableChange?.Invoke(this, false);
            Click += (s, e) => pop.Show(this, new Point(0, Height));
            Disposed += (s, e) => pop.Dispose();
        }

        /// <summary>
        /// 滑块移动后的值
        /// </summary>
        public event EventHandler<int> ValueChanged;

        /// <summary>
        /// 浮层显示（true）和隐藏（false）
        /// </summary>
        public event EventHandler<bool> PopVisableChange;

        public int Value
        {
            get => slider.Value;
            set => slider.Value = value;
        }
    }
}
