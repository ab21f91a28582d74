using CefSharp;
using CefSharp.WinForms.Host;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Obderel.WELRATIA.Controls;
using Obderel.Utils;

namespace Obderel.WELRATIA
{
    public class MainForm : Form
    {
        /// <summary>
        /// The delegate is held in a field so the garbage collector cannot reclaim it while native
        /// code still calls it through the installed hook.
        /// </summary>
        private HookProc KeyBoardProcedure;
        static int hHook = 0;
        public const int WH_KEYBOARD_LL = 13;
        public delegate int HookProc(int nCode, int wParam, IntPtr lParam);

        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.SplitContainer MainContainer;
        private System.Windows.Forms.Timer TimeChanger;
        private Obderel.WELRATIA.Controls.UTabControl browserTabControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Obderel.WELRATIA.Controls.UExit uExit1;
        private Obderel.WELRATIA.Controls.USetting uSetting1;
        private Obderel.WELRATIA.Controls.UMicrophone uMicrophone1;
        private Obderel.WELRATIA.Controls.UVoice uVoice2;
        private System.Windows.Forms.Label LableTime;
        private Obderel.WELRATIA.Controls.URefresh uRefresh1;

        //键盘结构
        public struct KeyBoardHookStruct
        {
            /// <summary>
            /// Field order must match the native structure decoded by Marshal.PtrToStructure.
            /// Reordering the fields breaks vkCode.
            /// </summary>
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }
        /// <summary>
        /// Divides DPI by 96. At 96 DPI this gives 1, so the toolbar height of 40 stays 40.
        /// At 144 DPI it gives 1.5, so 40 becomes 60.
        /// </summary>
        public float GetWinScaling()
        {
            using Graphics g = this.CreateGraphics();
            return g.DpiX / 96;
        }
        bool isFirstShow = true;
        public MainForm()
        {
            InitializeComponent();
            // The protected task and the keyboard hook run only outside developer mode.
            if (Configuration.ShowDevTools != "1")
            {
                Tasks.Safe.StartProtectedTask(this);
            }
            // The window stays hidden and minimized until the first page reaches 100% progress.
            this.Visible = false;
            this.Load += BrowserFormLoad;
            LableTime.ForeColor = Color.White;
            uRefresh1.RefreshClick += URefresh1_RefreshClick;
            this.Shown += MainForm_Shown;
            this.uExit1.SureClose += UExit1_SureClose;
            tableLayoutPanel1.BackColor = System.Drawing.ColorTranslator.FromHtml("#207CFF");
            this.ResizeBegin += (s, e) => { this.SuspendLayout(); };
            this.ResizeEnd += (s, e) => { this.ResumeLayout(true); };
            // All four toolbar popups share this handler, so closing any of them returns keyboard
            // focus to the page.
            this.uMicrophone1.PopVisableChange += Popup_PopVisableChange;
            this.uVoice2.PopVisableChange += Popup_PopVisableChange;
            this.uSetting1.PopVisableChange += Popup_PopVisableChange;
            this.uExit1.PopVisableChange += Popup_PopVisableChange;
        }

        /// <summary>
        /// 弹框关闭事件
        /// </summary>
        private void Popup_PopVisableChange(object? sender, bool e)
        {
            var tabControl = GetCurrentTabControl();
            if (tabControl == null) { return; }
            var browser = tabControl.Browser;
            // Focus moves only when a popup closes, not when it opens.
            if (!e)
            {
                browser.Focus();
            }
        }

        /// <summary>
        /// 程序退出
        /// </summary>
        private void Application_ApplicationExit(object sender, EventArgs e)
        {
        }
        private void UExit1_SureClose(object? sender, EventArgs e)
        {
            // Undoes what the constructor and BrowserFormLoad set up outside developer mode,
            // before the application exits.
            if (Configuration.ShowDevTools != "1")
            {
                Tasks.Safe.StopProtectedTask();
                HookClear();
            }
            Application.ExitThread();
            Application.Exit();
        }
        private void URefresh1_RefreshClick(object sender, bool e)
        {
            var tabControl = GetCurrentTabControl();
            if (tabControl == null) { return; }
            var browser = tabControl.Browser;

            // A true argument stops the current load. Otherwise the page reloads through script in
            // the main frame.
            if (e)
            {
                browser.Stop();
            }
            else
            {
                tabControl.Browser.GetMainFrame().ExecuteJavaScriptAsync("window.location.reload()");
            }
        }

        private BrowserTabPage? GetCurrentTabControl()
        {
            // Assumes each TabPage holds its BrowserTabPage as its first child. Returns null when
            // nothing is selected or the child is another type.
            if (browserTabControl.SelectedIndex == -1) { return null; }
            return browserTabControl.Controls[browserTabControl.SelectedIndex].Controls[0] as BrowserTabPage;
        }

        private void MainForm_Shown(object? sender, EventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// 窗体加载，打开默认页面
        /// </summary>
        private void BrowserFormLoad(object? sender, EventArgs e)
        {
            //拦截从外向窗口执行的操作
            if (Configuration.ShowDevTools != "1")
            {
                HookStart();
            }
            AddTab(Configuration.Host);
            TimeChanger.Enabled = true;
            TimeChanger.Interval = 1000;
            TimeChanger.Start();

            // The handler is attached after Start, but before any tick can be processed. The label
            // keeps its designer text for about one second.
            TimeChanger.Tick += TimeChanger_Tick;
        }

        private void TimeChanger_Tick(object sender, EventArgs e)
        {
            LableTime.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// 创建页签，但未指定Tab页显示顺序。
        /// </summary>
        public void AddTab(ChromiumHostControl browserHostControl, string url)
        {
            browserTabControl.SuspendLayout();
            //如果是考试地址，隐藏退出按钮
            if (url.ToLower().IndexOf(Configuration.ExamPrefix) > -1)
            {
                this.uExit1.Hide();
            }
            else
            {
                this.uExit1.Show();
            }
            //创建浏览器子页
            var browserTabPage = new BrowserTabPage(browserHostControl)
            {
                Dock = DockStyle.Fill,
                Bounds = browserTabControl.Bounds,
            };
            browserTabPage.ExitButtonChange += Browser_ExitButtonChange;
            browserTabPage.LoadingPrograssChange += Browser_LoadingPrograssChange;
            browserTabPage.Browser.LoadingStateChanged += Browser_LoadingStateChanged;
            browserTabPage.Browser.LoadError += Browser_LoadError;
            //创建页签
            var tabPage = new TabPage(url) { Dock = DockStyle.Fill };
            tabPage.Controls.Add(browserTabPage);
            browserTabControl.TabPages.Add(tabPage);
            browserTabControl.SelectedTab = tabPage;
            browserTabControl.ResumeLayout(true);
        }

        /// <summary>
        /// 页面加载错误事件
        /// </summary>
        private void Browser_LoadError(object? sender, LoadErrorEventArgs e)
        {
            // Any load error brings back the exit button, even on an exam page.
            this.Invoke(new Action(() =>
            {
                this.uExit1.Show();
            }));
        }

        private void Browser_ExitButtonChange(object sender, bool e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.uExit1.Show();
                }));
            }
        }
        /// <summary>
        /// 视图页状态变化，切换test和web
        /// </summary>
        private void Browser_LoadingStateChanged(object? sender, LoadingStateChangedEventArgs e)
        {
            // CefSharp raises browser events off the UI thread, so control access is marshalled
            // through Invoke.
            this.Invoke(new Action(() =>
            {
                // Checked on every loading state change, so navigating into or out of an exam page
                // toggles the exit button.
                if (e.Browser.MainFrame.Url.ToLower().IndexOf(Configuration.ExamPrefix) > -1)
                {
                    this.uExit1.Hide();
                }
                else
                {
                    this.uExit1.Show();
                }
            }));
        }
        /// <summary>
        /// 浏览器子页签
        /// </summary>
        /// <param name="insertIndex">可以指定页签顺序</param>
        private void AddTab(string url, int? insertIndex = null)
        {
            this.browserTabControl.SuspendLayout();
            // 如果是考试地址，隐藏退出按钮
            if (url.ToLower().IndexOf(Configuration.ExamPrefix) > -1)
            {
                this.uExit1.Hide();
            }
            else
            {
                this.uExit1.Show();
            }
            // 创建浏览器子页
            var browserTabPage = new BrowserTabPage(AddTab, url)
            {
                Dock = DockStyle.Fill,
                Bounds = browserTabControl.Bounds,
            };
            // 第一次打开时显示进度
            if (browserTabControl.TabPages.Count == 0)
            {
                browserTabPage.LoadingPrograssChange += Browser_LoadingPrograssChange;
            }
            // 创建页签
            var tabPage = new TabPage(url) { Dock = DockStyle.Fill };
            browserTabPage.CreateControl();
            browserTabPage.ExitButtonChange += Browser_ExitButtonChange;
            tabPage.Controls.Add(browserTabPage);
            uRefresh1.StartLoading();
            if (insertIndex == null)
            {
                browserTabControl.TabPages.Add(tabPage);
            }
            else
            {
                browserTabControl.TabPages.Insert(insertIndex.Value, tabPage);
            }
            browserTabControl.SelectedTab = tabPage;
            browserTabControl.ResumeLayout(true);
        }



        /// <summary>
        /// 浏览器页面进度
        /// </summary>
        private void Browser_LoadingPrograssChange(object? sender, int e)
        {
            this.Invoke(new Action(() =>
            {
                if (e >= 100)
                {
                    uRefresh1.Stop();
                }
                else
                {
                    uRefresh1.StartLoading();
                }
            }));
            //--------------------------------
            //以下为启动窗体加载进度条显示
            if (!isFirstShow) { return; }
            // The splash screen follows progress only until the first page finishes. The window
            // starts minimized and is maximized here.
            FormUtils.Splasher.Status = $"正在请求服务器，请您耐心等待";
            FormUtils.Splasher.Value = e;
            if (e >= 100)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        this.WindowState= FormWindowState.Maximized;
                        // The designer height of 40 is rescaled for the current DPI once the
                        // window is maximized.
                        MainContainer.SplitterDistance = Convert.ToInt32(40 * GetWinScaling());
                        uRefresh1.Stop();
                        isFirstShow = false;
                    }));
                }
                else
                {
                    this.WindowState = FormWindowState.Maximized;
                    MainContainer.SplitterDistance = Convert.ToInt32(40 * GetWinScaling());
                    uRefresh1.Stop();
                    isFirstShow = false;
                }
            }
        }

        /// <summary>
        /// 点击关闭按钮，删除Tab页。如果没有Tab页，关闭程序。
        /// </summary>
        /// <remarks>
        /// 点击关闭按钮时，调用这个类来删除Tab页，如果没有Tab页，退出程序
        /// </remarks>
        public void RemoveTab(IntPtr windowHandle)
        {
            this.Invoke(new Action(() =>
            {
                // The closing window is matched by one of three parent layouts. A handle matching
                // none of them removes no tab, but the count check below still runs.
                Control control = Control.FromChildHandle(windowHandle);
                if (!control.IsDisposed)
                {
                    if (control.Parent is TabPage) //关闭子弹窗
                    {
                        var tabPage = control.Parent as TabPage;
                        this.browserTabControl.TabPages.Remove(tabPage);
                    }
                    else if (control.Parent is Panel) //关闭当前页
                    {
                        var panel = control.Parent as Panel;
                        var t = (TabPage)((BrowserTabPage)panel.Parent).Parent;
                        this.browserTabControl.TabPages.Remove(t);
                    }
                    else if (control.Parent.Parent is TabPage)
                    {
                        var tabPage = control.Parent.Parent as TabPage;
                        this.browserTabControl.TabPages.Remove(tabPage);
                    }
                    // Closing the last tab ends the application.
                    if (browserTabControl.TabPages.Count <= 0)
                    {
                        Application.Exit();
                    }
                    else
                    {
                        // The last tab is selected, and the spinner and exit button follow it.
                        this.browserTabControl.SelectedTab = this.browserTabControl.TabPages[browserTabControl.TabPages.Count - 1];
                        var oldBrowser = ((BrowserTabPage)this.browserTabControl.SelectedTab.Controls[0]).Browser;
                        if (oldBrowser == null) { return; }
                        if (oldBrowser.IsLoading)
                        {
                            uRefresh1.StartLoading();
                        }
                        else
                        {
                            uRefresh1.Stop();
                        }
                        if (oldBrowser.Address.ToLower().IndexOf(Configuration.ExamPrefix) > -1)
                        {
                            uExit1.Hide();
                        }
                        else
                        {
                            uExit1.Show();
                        }
                    }
                }
            }));
        }

        public System.ComponentModel.IContainer Components
        {
            get
            {
                // Created on first access, so callers always get a container.
                if (components == null)
                {
                    components = new System.ComponentModel.Container();
                }
                return components;
            }
        }

        private void browserTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 构造键盘钩子
        /// </summary>
        public void HookStart()
        {
            // The static handle guards against installing a second hook. Thread id 0 makes the
            // hook cover every thread, not just this one.
            if (hHook == 0)
            {
                KeyBoardProcedure = new HookProc(KeyBoardHookProc);
                // The module handle comes from the current process's main module name.
                hHook = Win32API.SetWindowsHookEx(WH_KEYBOARD_LL, KeyBoardProcedure, Win32API.GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
                // A failed install leaves hHook at 0, so a later HookStart can retry.
                if (hHook == 0)
                {
                    HookClear();
                }
            }
        }
        /// <summary>
        /// 卸载钩子
        /// </summary>
        public static void HookClear()
        {
            bool ret = true;
            // hHook is reset before the failure check, so a later call does not try to unhook the
            // same handle again.
            if (hHook != 0)
            {
                ret = Win32API.UnhookWindowsHookEx(hHook);
                hHook = 0;
            }

            // Throws when unhooking fails. In UExit1_SureClose this leaves the exit calls
            // unreached.
            if (ret == false)
            {
                throw new Exception("取消钩子失败!");
            }
        }

        /// <summary>
        /// 键盘钩子回调进程
        /// </summary>
        public static int KeyBoardHookProc(int nCode, int wParam, IntPtr lParam)
        {
            #region Disable
            // Negative codes must go straight to CallNextHookEx. Returning 1 swallows the key.
            // wParam is not checked, so both key-down and key-up for these keys are swallowed.
            if (nCode >= 0)
            {
                KeyBoardHookStruct myKeyBoard = (KeyBoardHookStruct)Marshal.PtrToStructure(lParam, typeof(KeyBoardHookStruct));
                //左windows 键
                if (myKeyBoard.vkCode == (int)Keys.LWin)
                {
                    return 1;
                }
                //右windows 键
                if (myKeyBoard.vkCode == (int)Keys.RWin)
                {
                    return 1;
                }
                // Ctrl+Esc
                if (myKeyBoard.vkCode == (int)Keys.Escape && Control.ModifierKeys == Keys.Control)
                {
                    return 1;
                }
                // Alt+Esc
                if (myKeyBoard.vkCode == (int)Keys.Escape && Control.ModifierKeys == Keys.Alt)
                {
                    return 1;
                }
                // Alt+F4
                if (myKeyBoard.vkCode == (int)Keys.F4 && Control.ModifierKeys == Keys.Alt)
                {
                    return 1;
                }
                // Alt+Tab
                if (myKeyBoard.vkCode == (int)Keys.Tab && Control.ModifierKeys == Keys.Alt)
                {
                    return 1;
                }

                // Ctrl+Alt+Del
                if (myKeyBoard.vkCode == (int)Keys.Delete && Control.ModifierKeys == (Keys.Control | Keys.Alt))
                {
                    return 1;
                }
                // Ctrl+Alt+Esc
                if (myKeyBoard.vkCode == (int)Keys.Escape && Control.ModifierKeys == (Keys.Control | Keys.Alt))
                {
                    return 1;
                }
            }
            #endregion Disable
            return Win32API.CallNextHookEx(hHook, nCode, wParam, lParam);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.MainContainer = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.uExit1 = new Obderel.WELRATIA.Controls.UExit();
            this.uSetting1 = new Obderel.WELRATIA.Controls.USetting();
            this.uMicrophone1 = new Obderel.WELRATIA.Controls.UMicrophone();
            this.uVoice2 = new Obderel.WELRATIA.Controls.UVoice();
            this.LableTime = new System.Windows.Forms.Label();
            this.uRefresh1 = new Obderel.WELRATIA.Controls.URefresh();
            this.browserTabControl = new Obderel.WELRATIA.Controls.UTabControl();
            this.TimeChanger = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.MainContainer)).BeginInit();
            this.MainContainer.Panel1.SuspendLayout();
            this.MainContainer.Panel2.SuspendLayout();
            this.MainContainer.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainContainer
            // 
            this.MainContainer.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.MainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.MainContainer.IsSplitterFixed = true;
            this.MainContainer.Location = new System.Drawing.Point(0, 0);
            this.MainContainer.Margin = new System.Windows.Forms.Padding(0);
            this.MainContainer.Name = "MainContainer";
            this.MainContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // MainContainer.Panel1
            // 
            this.MainContainer.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.MainContainer.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.MainContainer.Panel1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.MainContainer.Panel1MinSize = 0;
            // 
            // MainContainer.Panel2
            // 
            this.MainContainer.Panel2.BackColor = System.Drawing.Color.White;
            this.MainContainer.Panel2.Controls.Add(this.browserTabControl);
            this.MainContainer.Panel2MinSize = 0;
            this.MainContainer.Size = new System.Drawing.Size(915, 574);
            this.MainContainer.SplitterWidth = 1;
            this.MainContainer.IsSplitterFixed = true;
            this.MainContainer.SplitterDistance = 40;
            this.MainContainer.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Silver;
            this.tableLayoutPanel1.ColumnCount = 6;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 135F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 59F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 59F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 59F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 59F));
            this.tableLayoutPanel1.Controls.Add(this.uExit1, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.uSetting1, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.uMicrophone1, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.uVoice2, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.LableTime, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.uRefresh1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(915, 40);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // uExit1
            // 
            this.uExit1.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.uExit1.Location = new System.Drawing.Point(856, 13);
            this.uExit1.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.uExit1.Name = "uExit1";
            this.uExit1.Size = new System.Drawing.Size(26, 24);
            this.uExit1.TabIndex = 0;
            this.uExit1.TabStop = false;
            // 
            // uSetting1
            // 
            this.uSetting1.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.uSetting1.Location = new System.Drawing.Point(797, 8);
            this.uSetting1.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.uSetting1.Name = "uSetting1";
            this.uSetting1.Size = new System.Drawing.Size(26, 24);
            this.uSetting1.TabIndex = 1;
            this.uSetting1.TabStop = false;
            // 
            // uMicrophone1
            // 
            this.uMicrophone1.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.uMicrophone1.Location = new System.Drawing.Point(738, 8);
            this.uMicrophone1.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.uMicrophone1.Name = "uMicrophone1";
            this.uMicrophone1.Size = new System.Drawing.Size(26, 24);
            this.uMicrophone1.TabIndex = 2;
            this.uMicrophone1.TabStop = false;
            // 
            // uVoice2
            // 
            this.uVoice2.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.uVoice2.Location = new System.Drawing.Point(679, 8);
            this.uVoice2.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.uVoice2.Name = "uVoice2";
            this.uVoice2.Size = new System.Drawing.Size(26, 24);
            this.uVoice2.TabIndex = 4;
            this.uVoice2.TabStop = false;
            // 
            // LableTime
            // 
            this.LableTime.Location = new System.Drawing.Point(544, 9);
            this.LableTime.Margin = new System.Windows.Forms.Padding(0, 9, 0, 8);
            this.LableTime.Name = "LableTime";
            this.LableTime.Size = new System.Drawing.Size(135, 23);
            this.LableTime.TabIndex = 5;
            this.LableTime.Text = "2021/11/12 10:35:15";
            this.LableTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uRefresh1
            // 
            this.uRefresh1.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.uRefresh1.Location = new System.Drawing.Point(75, 8);
            this.uRefresh1.Margin = new System.Windows.Forms.Padding(75, 8, 0, 0);
            this.uRefresh1.Name = "uRefresh1";
            this.uRefresh1.Size = new System.Drawing.Size(26, 23);
            this.uRefresh1.TabIndex = 6;
            this.uRefresh1.TabStop = false;
            // 
            // browserTabControl
            // 
            this.browserTabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.browserTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browserTabControl.ItemSize = new System.Drawing.Size(0, 1);
            this.browserTabControl.Location = new System.Drawing.Point(0, 0);
            this.browserTabControl.Margin = new System.Windows.Forms.Padding(0);
            this.browserTabControl.Name = "browserTabControl";
            this.browserTabControl.SelectedIndex = 0;
            this.browserTabControl.Size = new System.Drawing.Size(915, 533);
            this.browserTabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.browserTabControl.TabIndex = 0;
            this.browserTabControl.SelectedIndexChanged += new System.EventHandler(this.browserTabControl_SelectedIndexChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(915, 574);
            this.ControlBox = false;
            this.Controls.Add(this.MainContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "iTest安全考试客户端";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.MainContainer.Panel1.ResumeLayout(false);
            this.MainContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MainContainer)).EndInit();
            this.MainContainer.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
