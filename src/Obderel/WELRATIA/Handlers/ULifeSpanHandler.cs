using CefSharp;
using CefSharp.WinForms.Host;
using Obderel.WELRATIA.FormUtils;

namespace Obderel.WELRATIA.Handlers
{
    /// <summary>
    /// 弹窗作为页签打开；a page that closes itself closes its tab.
    /// </summary>
    public class ULifeSpanHandler : ILifeSpanHandler
    {
        private readonly Action<ChromiumHostControl, string> openPopup;

        public ULifeSpanHandler(Action<ChromiumHostControl, string> openPopup)
        {
            this.openPopup = openPopup;
        }

        public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, out IWebBrowser newBrowser)
        {
            ChromiumHostControl host = null;
            ((Control)chromiumWebBrowser).InvokeOnUiThreadIfRequired(() =>
            {
                host = new ChromiumHostControl();
                openPopup(host, targetUrl);
            });
            newBrowser = host;
            return false;
        }

        public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            Program.MainForm.RemoveTab(browser.GetHost().GetWindowHandle());
            return false;
        }
    }
}
