/*
 * Reports page loading progress as a whole percentage, and mirrors fullscreen changes onto the
 * main form by collapsing its first panel while the page is fullscreen. KeyboardHandler's Escape
 * handling undoes the collapse.
 */
using CefSharp;
using CefSharp.WinForms;
using CefSharp.WinForms.Handler;
using System;
using System.Windows.Forms;
using Obderel.WELRATIA.FormUtils;

namespace Obderel.WELRATIA.Handlers
{
    public class WinFormsDisplayHandler : DisplayHandler
    {
        /// <summary>
        /// The page's loading progress, 0 to 100, raised from the browser's thread.
        /// </summary>
        public event EventHandler<int> LoadingProgressChange;

        protected override void OnLoadingProgressChange(IWebBrowser chromiumWebBrowser, IBrowser browser, double progress)
        {
            // The cast truncates, so a progress of 0.456 is raised as 45.
            LoadingProgressChange?.Invoke(this, (int)(progress * 100));
        }

        protected override void OnFullscreenModeChange(IWebBrowser chromiumWebBrowser,
            IBrowser browser, bool fullscreen)
        {
            ChromiumWebBrowser browserControl = (ChromiumWebBrowser)chromiumWebBrowser;

            browserControl.InvokeOnUiThreadIfRequired(() =>
            {
                var form = browserControl.FindForm();
                if (form is MainForm mainForm)
                {
                    // The panel takes the fullscreen flag directly, so leaving fullscreen shows it
                    // again. Forms other than MainForm are left alone.
                    mainForm.Invoke(new Action(() => { mainForm.MainContainer.Panel1Collapsed = fullscreen; }));
                }
            });
        }
    }
}
