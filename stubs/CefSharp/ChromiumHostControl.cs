// Stand-in for CefSharp's WinForms browser controls; the engine behind them, Chromium, is a
// renderer that this machine lacks. A browser loads its address over HTTP on a thread of its own
// and raises its events and handler calls from that thread, as CefSharp does. It runs the page's
// inline scripts with Jint against a small window/document, and draws the page's title and text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using CefSharp.WinForms.Host;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : ChromiumHostControl
    {
        /// <summary>
        /// The address loads once the control's window is created.
        /// </summary>
        public ChromiumWebBrowser(string address)
        {
            Load(address);
        }
    }
}

namespace CefSharp.WinForms.Host
{
    /// <summary>
    /// Hosts a browser; a pop-up loads in the one that the life-span handler supplies, keeping its
    /// opener's handlers where it has none of its own.
    /// </summary>
    public class ChromiumHostControl : Control, IWebBrowser
    {
        private const string Window =
            "var window = this;" +
            "var location = { reload: function () { __navigate(__url()); } };" +
            "Object.defineProperty(location, 'href', { get: function () { return __url(); }, set: function (u) { __navigate(String(u)); } });" +
            "function open(u) { __open(String(u)); }" +
            "function close() { __close(); }" +
            "var document = { documentElement: { requestFullscreen: function () { __fullscreen(true); } }," +
            " webkitExitFullscreen: function () { __fullscreen(false); } };" +
            "document.documentElement.webkitRequestFullscreen = document.documentElement.requestFullscreen;" +
            "document.webkitCancelFullScreen = document.webkitExitFullscreen;";

        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Frame frame;
        private ChromiumHostControl? opener;
        private Jint.Engine? page;
        private WebRequest? request;
        private string? pending;
        private IntPtr windowHandle;
        private string title = "", text = "", source = "";
        private Form? devTools;

        public ChromiumHostControl()
        {
            frame = new Frame(this);
            BackColor = Color.White;
            new Thread(() =>
            {
                foreach (var action in work.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true, Name = "Browser" }.Start();
        }

        public event EventHandler<LoadingStateChangedEventArgs>? LoadingStateChanged;

        public event EventHandler<LoadErrorEventArgs>? LoadError;

        public IKeyboardHandler? KeyboardHandler { get; set; }

        public IContextMenuHandler? MenuHandler { get; set; }

        public IDisplayHandler? DisplayHandler { get; set; }

        public IRequestHandler? RequestHandler { get; set; }

        public ILifeSpanHandler? LifeSpanHandler { get; set; }

        public string Address { get; private set; } = "";

        public bool IsLoading { get; private set; }

        /// <summary>
        /// Handlers are called with the browser control at the root of its pop-ups.
        /// </summary>
        private IWebBrowser Root => opener?.Root ?? this;

        public IBrowser GetBrowser() => frame;

        public IFrame GetMainFrame() => frame;

        public void Load(string url)
        {
            lock (work)
            {
                if (IsHandleCreated)
                {
                    Post(() => Navigate(url));
                }
                else
                {
                    pending = url;
                }
            }
        }

        /// <summary>
        /// Ends the current load; the page keeps what has arrived.
        /// </summary>
        public void Stop()
        {
            request?.Abort();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            windowHandle = Handle;
            lock (work)
            {
                if (pending != null)
                {
                    var url = pending;
                    pending = null;
                    Post(() => Navigate(url));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                work.CompleteAdding();
                devTools?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Post(Action action)
        {
            if (!work.IsAddingCompleted)
            {
                work.Add(action);
            }
        }

        private void Navigate(string url)
        {
            Address = url;
            IsLoading = true;
            page = null;
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(frame, true));
            DisplayHandler?.OnLoadingProgressChange(Root, frame, 0);
            var html = "";
            try
            {
                var current = WebRequest.CreateHttp(url);
                current.Proxy = null;
                request = current;
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)current.GetResponse();
                }
                catch (WebException e) when (e.Response is HttpWebResponse status)
                {
                    // An HTTP error status is a page like any other, not a load error.
                    response = status;
                }
                using (response)
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    DisplayHandler?.OnLoadingProgressChange(Root, frame, 0.5);
                    html = reader.ReadToEnd();
                    var resource = new Resource(url, (int)response.StatusCode, response.StatusDescription);
                    RequestHandler?.GetResourceRequestHandler(Root, frame, frame, resource)?
                        .OnResourceResponse(Root, frame, frame, resource, resource);
                }
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.RequestCanceled)
            {
                // Stopped.
            }
            catch (Exception e) when (e is WebException || e is NotSupportedException || e is UriFormatException)
            {
                var code = e is WebException web
                    ? web.Status == WebExceptionStatus.NameResolutionFailure ? CefErrorCode.NameNotResolved
                    : web.Status == WebExceptionStatus.ConnectFailure ? CefErrorCode.ConnectionRefused : CefErrorCode.Failed
                    : CefErrorCode.InvalidUrl;
                html = $"<title>{url}</title>{code}: {e.Message}";
                LoadError?.Invoke(this, new LoadErrorEventArgs(frame, frame, code, e.Message, url));
            }
            request = null;
            Show(html);
            foreach (Match script in Regex.Matches(html, @"<script(?![^>]*\ssrc=)[^>]*>(.*?)</script>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            {
                Execute(script.Groups[1].Value);
            }
            if (work.IsAddingCompleted)
            {
                // Closed by the page or disposed: a closed browser raises nothing more.
                return;
            }
            DisplayHandler?.OnLoadingProgressChange(Root, frame, 1);
            IsLoading = false;
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(frame, false));
        }

        private void Show(string html)
        {
            const RegexOptions options = RegexOptions.Singleline | RegexOptions.IgnoreCase;
            source = html;
            title = WebUtility.HtmlDecode(Regex.Match(html, "<title>(.*?)</title>", options).Groups[1].Value.Trim());
            var body = Regex.Replace(html, @"<(script|style|title)\b.*?</\1>", " ", options);
            text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(body, "<[^>]*>", " "), @"\s+", " ").Trim());
            OnUiThread(Invalidate);
        }

        private void Execute(string code)
        {
            if (page == null)
            {
                page = new Jint.Engine();
                page.SetValue("__url", new Func<string>(() => Address));
                page.SetValue("__navigate", new Action<string>(u => Load(new Uri(new Uri(Address), u).ToString())));
                page.SetValue("__open", new Action<string>(Open));
                page.SetValue("__close", new Action(Close));
                page.SetValue("__fullscreen", new Action<bool>(f => DisplayHandler?.OnFullscreenModeChange(Root, frame, f)));
                page.Execute(Window);
            }
            try
            {
                page.Execute(code);
            }
            catch (Exception e) when (e is Jint.JintException || e is Acornima.ParseErrorException)
            {
                Console.Error.WriteLine($"{Address}: {e.Message}");
            }
        }

        private void Open(string url)
        {
            var target = new Uri(new Uri(Address), url).ToString();
            IWebBrowser? created = null;
            if (LifeSpanHandler?.OnBeforePopup(Root, frame, frame, target, out created) == false
                && created is ChromiumHostControl popup)
            {
                popup.opener = this;
                popup.KeyboardHandler ??= KeyboardHandler;
                popup.MenuHandler ??= MenuHandler;
                popup.DisplayHandler ??= DisplayHandler;
                popup.RequestHandler ??= RequestHandler;
                popup.LifeSpanHandler ??= LifeSpanHandler;
                popup.Load(target);
            }
        }

        private void Close()
        {
            if (LifeSpanHandler?.DoClose(Root, frame) == false)
            {
                work.CompleteAdding();
            }
        }

        private void OnUiThread(Action action)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(action);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using var bold = new Font(Font.FontFamily, 16, FontStyle.Bold);
            e.Graphics.DrawString(title, bold, Brushes.Black, 12, 12);
            e.Graphics.DrawString(Address, Font, Brushes.Gray, 12, 44);
            e.Graphics.DrawString(text, Font, Brushes.Black, new RectangleF(12, 68, Width - 24, Height - 80));
        }

        // Keys go to the keyboard handler, as they would from the engine's own window; WinForms sees
        // them through the handler alone.
        protected override bool IsInputKey(Keys keyData) => true;

        protected override bool IsInputChar(char charCode) => true;

        protected override void WndProc(ref Message m)
        {
            KeyType type;
            switch (m.Msg)
            {
                case 0x0100: case 0x0104: type = KeyType.RawKeyDown; break;
                case 0x0101: case 0x0105: type = KeyType.KeyUp; break;
                case 0x0102: case 0x0106: type = KeyType.Char; break;
                default: base.WndProc(ref m); return;
            }
            var key = (int)m.WParam.ToInt64();
            var native = (int)m.LParam.ToInt64();
            var system = m.Msg >= 0x0104;
            var keys = ModifierKeys;
            var modifiers = ((keys & Keys.Shift) != 0 ? CefEventFlags.ShiftDown : 0)
                            | ((keys & Keys.Control) != 0 ? CefEventFlags.ControlDown : 0)
                            | ((keys & Keys.Alt) != 0 ? CefEventFlags.AltDown : 0);
            Post(() =>
            {
                var handler = KeyboardHandler;
                var shortcut = false;
                if (handler != null && !handler.OnPreKeyEvent(Root, frame, type, key, native, modifiers, system, ref shortcut))
                {
                    handler.OnKeyEvent(Root, frame, type, key, native, modifiers, system);
                }
            });
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Right)
            {
                Post(ShowContextMenu);
            }
        }

        private void ShowContextMenu()
        {
            var handler = MenuHandler;
            var model = new MenuModel();
            if (handler == null)
            {
                return;
            }
            handler.OnBeforeContextMenu(Root, frame, frame, model, model);
            if (handler.RunContextMenu(Root, frame, frame, model, model, null!) || model.Items.Count == 0)
            {
                return;
            }
            OnUiThread(() =>
            {
                var menu = new ContextMenuStrip();
                foreach (var item in model.Items)
                {
                    menu.Items.Add(item.Value, null, (s, e) =>
                        Post(() => handler.OnContextMenuCommand(Root, frame, frame, model, item.Key, CefEventFlags.None)));
                }
                menu.Closed += (s, e) => Post(() => handler.OnContextMenuDismissed(Root, frame, frame));
                menu.Show(this, PointToClient(Cursor.Position));
            });
        }

        private void ShowDevTools()
        {
            OnUiThread(() =>
            {
                if (devTools == null || devTools.IsDisposed)
                {
                    devTools = new Form { Size = new Size(640, 480) };
                    devTools.Controls.Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both });
                }
                devTools.Text = "DevTools - " + Address;
                devTools.Controls[0].Text = source;
                devTools.Show();
            });
        }

        private void CloseDevTools()
        {
            OnUiThread(() => devTools?.Close());
        }

        private sealed class MenuModel : IMenuModel, IContextMenuParams
        {
            public readonly List<KeyValuePair<CefMenuCommand, string>> Items = new List<KeyValuePair<CefMenuCommand, string>>();

            public bool AddItem(CefMenuCommand commandId, string label)
            {
                Items.Add(new KeyValuePair<CefMenuCommand, string>(commandId, label));
                return true;
            }
        }

        private sealed class Resource : IRequest, IResponse
        {
            public Resource(string url, int statusCode, string statusText)
            {
                Url = url;
                StatusCode = statusCode;
                StatusText = statusText;
            }

            public string Url { get; }

            public CefErrorCode ErrorCode => CefErrorCode.None;

            public int StatusCode { get; }

            public string StatusText { get; }
        }

        /// <summary>
        /// The browser, its host and its one frame.
        /// </summary>
        private sealed class Frame : IBrowser, IBrowserHost, IFrame
        {
            private readonly ChromiumHostControl control;

            public Frame(ChromiumHostControl control)
            {
                this.control = control;
            }

            public IFrame MainFrame => this;

            public IFrame FocusedFrame => this;

            public string Url => control.Address;

            public IBrowserHost GetHost() => this;

            public IntPtr GetWindowHandle() => control.windowHandle;

            public void ShowDevTools() => control.ShowDevTools();

            public void CloseDevTools() => control.CloseDevTools();

            public void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1)
            {
                control.Post(() => control.Execute(code));
            }
        }
    }
}
