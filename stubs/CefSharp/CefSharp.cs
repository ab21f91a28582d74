// Stand-in for CefSharp's public types that the client uses; the engine behind them, Chromium, is a
// renderer that this machine lacks. Written from the client's calls, with only what they need; the
// work is done by ChromiumHostControl.
using System;
using CefSharp.WinForms;

namespace CefSharp
{
    public enum KeyType
    {
        RawKeyDown,
        KeyDown,
        KeyUp,
        Char
    }

    [Flags]
    public enum CefEventFlags
    {
        None = 0,
        ShiftDown = 1 << 1,
        ControlDown = 1 << 2,
        AltDown = 1 << 3
    }

    public enum CefMenuCommand
    {
        NotFound = -1
    }

    public enum CefErrorCode
    {
        None = 0,
        Failed = -2,
        ConnectionRefused = -102,
        NameNotResolved = -105,
        InvalidUrl = -300
    }

    public interface IWebBrowser
    {
        string Address { get; }
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }

        IFrame FocusedFrame { get; }

        IBrowserHost GetHost();

        void ShowDevTools();

        void CloseDevTools();
    }

    public interface IBrowserHost
    {
        IntPtr GetWindowHandle();
    }

    public interface IFrame
    {
        string Url { get; }

        void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1);
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public interface IResponse
    {
        CefErrorCode ErrorCode { get; }

        int StatusCode { get; }

        string StatusText { get; }
    }

    public interface IKeyboardHandler
    {
        bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);

        bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
    }

    public interface IContextMenuParams
    {
    }

    public interface IMenuModel
    {
        bool AddItem(CefMenuCommand commandId, string label);
    }

    public interface IRunContextMenuCallback
    {
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

        bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

        void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);

        bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    public interface IDisplayHandler
    {
        void OnFullscreenModeChange(IWebBrowser chromiumWebBrowser, IBrowser browser, bool fullscreen);

        void OnLoadingProgressChange(IWebBrowser chromiumWebBrowser, IBrowser browser, double progress);
    }

    public interface IResourceRequestHandler
    {
        bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response);
    }

    public interface IRequestHandler
    {
        IResourceRequestHandler? GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request);
    }

    public interface ILifeSpanHandler
    {
        /// <summary>
        /// A page opens a window. Returning false with a new browser (a ChromiumHostControl) loads
        /// the pop-up in it.
        /// </summary>
        bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, out IWebBrowser? newBrowser);

        /// <summary>
        /// A page closes itself. Returning false lets the browser close.
        /// </summary>
        bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser);
    }

    public interface IBrowserProcessHandler : IDisposable
    {
    }

    public class BrowserProcessHandler : IBrowserProcessHandler
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(IBrowser browser, bool isLoading)
        {
            Browser = browser;
            IsLoading = isLoading;
        }

        public IBrowser Browser { get; }

        public bool IsLoading { get; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(IBrowser browser, IFrame frame, CefErrorCode errorCode, string errorText, string failedUrl)
        {
            Browser = browser;
            Frame = frame;
            ErrorCode = errorCode;
            ErrorText = errorText;
            FailedUrl = failedUrl;
        }

        public IBrowser Browser { get; }

        public IFrame Frame { get; }

        public CefErrorCode ErrorCode { get; }

        public string ErrorText { get; }

        public string FailedUrl { get; }
    }

    public static class Cef
    {
        private static CefSettings? settings;
        private static IBrowserProcessHandler? browserProcessHandler;

        /// <summary>
        /// Keeps the settings and the browser process handler; the engine starts once per process.
        /// </summary>
        public static bool Initialize(CefSettings cefSettings, bool performDependencyCheck, IBrowserProcessHandler? handler)
        {
            if (settings != null)
            {
                return false;
            }
            settings = cefSettings;
            browserProcessHandler = handler;
            return true;
        }

        /// <summary>
        /// The stand-in draws through WinForms, whose process the client has already made DPI aware.
        /// </summary>
        public static void EnableHighDPISupport()
        {
        }

        /// <summary>
        /// Each browser runs its work on a thread of its own, so there is no engine loop to pump.
        /// </summary>
        public static void DoMessageLoopWork()
        {
        }
    }
}

namespace CefSharp.Handler
{
    public class ResourceRequestHandler : IResourceRequestHandler
    {
        bool IResourceRequestHandler.OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return OnResourceResponse(chromiumWebBrowser, browser, frame, request, response);
        }

        protected virtual bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return false;
        }
    }
}

namespace CefSharp.WinForms
{
    /// <summary>
    /// The engine's settings; the stand-in needs none of Chromium's.
    /// </summary>
    public class CefSettings
    {
    }
}

namespace CefSharp.WinForms.Handler
{
    public class DisplayHandler : IDisplayHandler
    {
        void IDisplayHandler.OnFullscreenModeChange(IWebBrowser chromiumWebBrowser, IBrowser browser, bool fullscreen)
        {
            OnFullscreenModeChange(chromiumWebBrowser, browser, fullscreen);
        }

        void IDisplayHandler.OnLoadingProgressChange(IWebBrowser chromiumWebBrowser, IBrowser browser, double progress)
        {
            OnLoadingProgressChange(chromiumWebBrowser, browser, progress);
        }

        protected virtual void OnFullscreenModeChange(IWebBrowser chromiumWebBrowser, IBrowser browser, bool fullscreen)
        {
        }

        protected virtual void OnLoadingProgressChange(IWebBrowser chromiumWebBrowser, IBrowser browser, double progress)
        {
        }
    }
}
