using CefSharp.WinForms;
using CefSharp.WinForms.Host;
using Obderel.WELRATIA.Handlers;

namespace Obderel.WELRATIA.Controls
{
    /// <summary>
    /// 浏览器子页：a browser with the client's handlers joined to it.
    /// </summary>
    public class BrowserTabPage : UserControl
    {
        /// <summary>
        /// 打开地址：the browser sits in a panel, which RemoveTab looks for.
        /// </summary>
        public BrowserTabPage(Action<ChromiumHostControl, string> openPopup, string url)
        {
            var panel = new Panel { Dock = DockStyle.Fill };
            Browser = new ChromiumWebBrowser(url) { Dock = DockStyle.Fill, LifeSpanHandler = new ULifeSpanHandler(openPopup) };
            panel.Controls.Add(Browser);
            Controls.Add(panel);
            JoinHandlers();
        }

        /// <summary>
        /// 弹窗：the host of a pop-up, which keeps its opener's life-span handler.
        /// </summary>
        public BrowserTabPage(ChromiumHostControl browserHostControl)
        {
            Browser = browserHostControl;
            Browser.Dock = DockStyle.Fill;
            Controls.Add(Browser);
            JoinHandlers();
        }

        public ChromiumHostControl Browser { get; }

        /// <summary>
        /// 页面加载进度，0 到 100
        /// </summary>
        public event EventHandler<int> LoadingPrograssChange;

        /// <summary>
        /// 页面加载错误时显示退出按钮；raised from the browser's thread.
        /// </summary>
        public event EventHandler<bool> ExitButtonChange;

        private void JoinHandlers()
        {
            var displayHandler = new WinFormsDisplayHandler();
            displayHandler.LoadingProgressChange += (s, e) => LoadingPrograssChange?.Invoke(this, e);
            Browser.DisplayHandler = displayHandler;
            Browser.KeyboardHandler = new KeyboardHandler();
            Browser.MenuHandler = new MenuHandler();
            Browser.RequestHandler = new URequestHandler();
            Browser.LoadError += (s, e) => ExitButtonChange?.Invoke(this, true);
        }
    }
}
