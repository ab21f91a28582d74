/*
 * Adds two DevTools items to the page's right-click menu when developer mode is configured, and
 * runs them when picked. The items are added to CEF's own menu model, so the default menu shows
 * them along with its standard entries. Picking one opens or closes DevTools for the browser that
 * raised the menu.
 */
using CefSharp;
using Obderel.Utils;

namespace Obderel.WELRATIA.Handlers
{
    /// <summary>
    /// Handles only the two DevTools command ids, which OnBeforeContextMenu adds in developer mode;
    /// RunContextMenu returns false.
    /// </summary>
    internal class MenuHandler : IContextMenuHandler
    {
        /// <summary>
        /// Show DevTools
        /// </summary>
        private const int ShowDevTools = 26501;

        /// <summary>
        /// Close DevTools
        /// </summary>
        private const int CloseDevTools = 26502;

        #region IContextMenuHandler Members

        void IContextMenuHandler.OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // Any value other than exactly "1" leaves the menu unchanged, and that includes a
            // missing setting.
            if (Configuration.ShowDevTools == "1")
            {
                model.AddItem((CefMenuCommand)ShowDevTools, "Show DevTools");
                model.AddItem((CefMenuCommand)CloseDevTools, "Close DevTools");
            }
        }

        bool IContextMenuHandler.OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            // Command ids are compared as ints. Any other id, including CEF's built-in ones, skips
            // both branches.
            if ((int)commandId == ShowDevTools)
            {
                browser.ShowDevTools();
            }
            if ((int)commandId == CloseDevTools)
            {
                browser.CloseDevTools();
            }
            // Returns false even after acting, so CEF still gets the command for its own handling.
            return false;
        }

        void IContextMenuHandler.OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {

        }

        bool IContextMenuHandler.RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }

        #endregion
    }
}
