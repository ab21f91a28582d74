/*
 * Drives the client end to end with one Fact per job, mostly by opening a main window against the
 * local site in Client and asserting what it shows, loads, logs or calls. Tests reach private
 * fields and protected handlers through Get and Call and do all control work on the UI thread.
 * ClientTest's Dispose closes the window afterwards. Pages, Requests and the log are shared by the
 * whole run, so tests register their own paths and compare counts taken before an action. Key,
 * KeyFilter and MenuModel feed keyboard messages and context-menu calls into the browser and
 * record what comes out.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CefSharp;
using NAudio.CoreAudioApi;
using Obderel.WELRATIA.Code;
using Obderel.WELRATIA.Controls;
using Obderel.WELRATIA.FormUtils;
using Obderel.WELRATIA.Handlers;
using Xunit;
using static Obderel.WELRATIA.Tests.Client;

namespace Obderel.WELRATIA.Tests
{
    /// <summary>
    /// One test for each job of the client (shared/JOBS.md), in its order.
    /// </summary>
    public class JobTests : ClientTest
    {
        /// <summary>
        /// Runs the built executable under mono from a temporary copy of the output folder, with
        /// Host pointed at /start. It passes once that page was requested exactly once, the log
        /// holds the expected text, and the process is still running.
        /// </summary>
        [Fact]
        public void TheClientStartsAndOpensItsHomePage()
        {
            // A fresh copy keeps the edited config and its logs folder apart from the test output
            // and from other runs.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(typeof(MainForm).Assembly.Location)))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            var config = Path.Combine(folder, "WELRATIA.exe.config");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "key=\"Host\" value=\"[^\"]*\"", $"key=\"Host\" value=\"{Site}start\""));
            var log = Path.Combine(folder, "logs", "WELRATIA.log");
            using var client = Process.Start(new ProcessStartInfo("mono", "WELRATIA.exe") { WorkingDirectory = folder, UseShellExecute = false });
            try
            {
                // The log is opened with FileShare.ReadWrite because the running client may still
                // hold it for writing; start-up gets up to 60 s.
                Until(() => Served("/start") == 1 && File.Exists(log)
                            && new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)).ReadToEnd().Contains("获取配置文件成功"), 60);
                Assert.False(client.HasExited);
            }
            finally
            {
                // Runs even if the wait times out, so no client outlives the test.
                client.Kill();
            }
        }

        [Fact]
        public void TheHomePageOpensInATabAndEndsTheSplash()
        {
            Splasher.Show(typeof(TestSplash));
            var splash = TestSplash.Last;
            form = Open();
            // Tab address, toolbar width and icon are checked only after isFirstShow has turned
            // false.
            Until(() => !Get<bool>(form, "isFirstShow"));
            Ui(() =>
            {
                Assert.Equal(Site, Tab(form).Browser.Address);
                // The toolbar panel is 40 pixels scaled by the window's factor, e.g. 50 at a
                // scaling of 1.25.
                Assert.Equal(Convert.ToInt32(40 * form.GetWinScaling()), form.MainContainer.SplitterDistance);
                Assert.Same(Resource.Refresh, Get<UPicControl>(Get<URefresh>(form, "uRefresh1"), "icon").Svg);
            });
            Assert.Equal("正在请求服务器，请您耐心等待", splash.Status);
            Assert.Contains(100, splash.Progress);
            Until(() => splash.IsDisposed);
        }

        [Fact]
        public void RefreshReloadsThePageAndStopEndsALoad()
        {
            form = Open();
            Loaded(form);
            var icon = Get<UPicControl>(Get<URefresh>(form, "uRefresh1"), "icon");
            // Counted before the click, so requests from earlier tests don't matter.
            var served = Served("/");
            Click(icon);
            Until(() => Served("/") == served + 1 && !Tab(form).Browser.IsLoading);
            // The server holds /slow for 8 s, long enough for the icon to switch to Stop.
            Tab(form).Browser.GetMainFrame().ExecuteJavaScriptAsync("location.href = '/slow'");
            Until(() => icon.Svg == Resource.Stop);
            Ui(() => Call(icon, "OnMouseEnter", EventArgs.Empty));
            Assert.Same(Resource.Stop_H, icon.Svg);
            Click(icon);
            // Ending well within the 8 s the server waits shows that the click stopped the load.
            // The hovered Refresh icon then returns.
            Until(() => !Tab(form).Browser.IsLoading && icon.Svg == Resource.Refresh_H, 4);
        }

        [Fact]
        public void TheClockShowsTheTime()
        {
            form = Open();
            var label = Get<Label>(form, "LableTime");
            // The label must parse in exactly this format and lie within 3 s of now, which allows
            // for polling delay.
            Until(() => DateTime.TryParseExact(label.Text, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var shown)
                        && Math.Abs((DateTime.Now - shown).TotalSeconds) < 3);
        }

        [Fact]
        public void TheSpeakerSliderSetsTheVolumeAndNotificationsRefreshTheIcon()
        {
            form = Open();
            var voice = Get<UVoice>(form, "uVoice2");
            var icon = Get<UPopUpOperation>(voice, "icon");
            // A second output device, listed after the first, is the default one.
            var device = MMDeviceEnumerator.Plug(DataFlow.Render);
            // The click opens the icon's drop-down, which holds the slider.
            Click(icon);
            Until(() => Get<ToolStripDropDown>(icon, "pop").Visible);
            Ui(() =>
            {
                var slider = Get<TrackBar>(icon, "slider");
                slider.Value = 0;
                // Setting Value raises no Scroll event, so OnScroll is called as a user's drag
                // would call it.
                Call(slider, "OnScroll", EventArgs.Empty);
            });
            Assert.Equal(0f, device.AudioEndpointVolume.MasterVolumeLevelScalar);
            Assert.Same(Resource.Volume_D_H, icon.Svg);
            // The volume is changed outside the client and the property notification is raised by
            // hand. The icon must follow, with 0.5 giving Volume_66 and a value of 50.
            device.AudioEndpointVolume.MasterVolumeLevelScalar = 0.5f;
            Get<NotificationClientImplementation>(voice, "client").OnPropertyValueChanged("render", default);
            Assert.Same(Resource.Volume_66, icon.Svg);
            Assert.Equal(50, Ui(() => icon.Value));
            MMDeviceEnumerator.Unplug(device);
        }

        [Fact]
        public void TheMicrophoneSliderSetsTheVolumeAndTheIconShowsMutedOrLive()
        {
            form = Open();
            var icon = Get<UPopUpOperation>(Get<UMicrophone>(form, "uMicrophone1"), "icon");
            var device = MMDeviceEnumerator.Plug(DataFlow.Capture);
            // Unlike the speaker test, there is no wait for the drop-down before the slider is
            // used.
            Click(icon);
            var slider = Get<TrackBar>(icon, "slider");
            Ui(() =>
            {
                slider.Value = 0;
                Call(slider, "OnScroll", EventArgs.Empty);
            });
            Assert.Equal(0f, device.AudioEndpointVolume.MasterVolumeLevelScalar);
            Assert.Same(Resource.MicrophonD_H, icon.Svg);
            Ui(() =>
            {
                // 80 on the slider must give a scalar of 0.8, compared to 3 decimals. After the
                // pop-up closes, the icon must be the plain Microphone rather than a hover image.
                slider.Value = 80;
                Call(slider, "OnScroll", EventArgs.Empty);
                Get<ToolStripDropDown>(icon, "pop").Close();
            });
            Assert.Equal(0.8f, device.AudioEndpointVolume.MasterVolumeLevelScalar, 3);
            Assert.Same(Resource.Microphone, icon.Svg);
            MMDeviceEnumerator.Unplug(device);
        }

        [Fact]
        public void SettingsOpenOnTopAndFocusGoesBackToThePage()
        {
            form = Open();
            Loaded(form);
            var icon = Get<UPicControl>(Get<USetting>(form, "uSetting1"), "icon");
            // Posted with BeginInvoke so this Ui call returns at once; the click runs later on the
            // UI thread while the test waits for the dialog.
            Ui(() => form.BeginInvoke(new Action(() => Call(icon, "OnClick", EventArgs.Empty))));
            Until(() => Application.OpenForms.OfType<Setting>().Any());
            Ui(() =>
            {
                var dialog = Application.OpenForms.OfType<Setting>().Single();
                Assert.True(dialog.TopMost);
                // The dialog's only label must include the site address.
                Assert.Contains(Site, dialog.Controls.OfType<Label>().Single().Text);
                // Focus is put on the browser's host before closing, and the test then waits for
                // the browser itself to hold focus.
                Tab(form).Browser.Parent.Focus();
                dialog.Close();
            });
            Until(() => Tab(form).Browser.Focused);
        }

        [Fact]
        public void ExitAsksAndEndsTheClientOnlyWhenConfirmed()
        {
            form = Open();
            Loaded(form);
            var exit = Get<UExit>(form, "uExit1");
            var pop = Get<ToolStripDropDown>(exit, "pop");
            var exits = Exits;
            // Opens the exit pop-up and clicks the button with the given text inside the control
            // hosted as its first item.
            void Press(string text) => Ui(() =>
            {
                Call(Get<UPicControl>(exit, "icon"), "OnClick", EventArgs.Empty);
                Assert.True(pop.Visible);
                Call(((ToolStripControlHost)pop.Items[0]).Control.Controls.OfType<Button>().Single(b => b.Text == text), "OnClick", EventArgs.Empty);
            });
            Press("取消");
            // Pending messages are handled before checking that the first button caused no exit,
            // left the window open and kept the hook.
            Ui(() => Application.DoEvents());
            Assert.Equal(exits, Exits);
            Assert.False(form.IsDisposed);
            Assert.NotEqual(0, Get<int>(typeof(MainForm), "hHook"));
            Press("确定");
            // The second button must end the message loop and clear hHook.
            Until(() => Exits > exits);
            Assert.Equal(0, Get<int>(typeof(MainForm), "hHook"));
        }

        [Fact]
        public void AnExamPageHidesTheExitButtonAndLeavingItShowsItAgain()
        {
            Pages["/exam/paper"] = "<title>Paper</title>";
            Pages["/opens-exam"] = "<script>window.open('/exam/paper')</script>";
            // The opening page opens /exam/paper in a second tab, and while that is shown the exit
            // button is hidden.
            form = Open("opens-exam");
            var exit = Get<UExit>(form, "uExit1");
            Until(() => Tabs(form).TabPages.Count == 2);
            Loaded(form);
            Assert.False(Ui(() => exit.Visible));
            // Leaving /exam shows the button again, and returning to it hides it.
            Tab(form, 1).Browser.GetMainFrame().ExecuteJavaScriptAsync("location.href = '/'");
            Until(() => Tab(form, 1).Browser.Address == Site && exit.Visible);
            Tab(form, 1).Browser.GetMainFrame().ExecuteJavaScriptAsync("location.href = '/exam/paper'");
            Until(() => !exit.Visible);
        }

        [Fact]
        public void APopUpOpensInANewSelectedTab()
        {
            Pages["/popup"] = "<title>Pop-up</title>";
            // The relative URL resolves against /opens-popup to Site + "popup".
            Pages["/opens-popup"] = "<script>window.open('popup')</script>";
            form = Open("opens-popup");
            Until(() => Tabs(form).TabPages.Count == 2 && Tabs(form).SelectedIndex == 1);
            Until(() => Tab(form, 1).Browser.Address == Site + "popup" && !Tab(form, 1).Browser.IsLoading);
        }

        [Fact]
        public void APageThatClosesItselfClosesItsTabAndTheLastOneEndsTheClient()
        {
            Pages["/closes"] = "<script>window.close()</script>";
            // The opener lies under /exam, so the exit button is hidden. The page it opens closes
            // itself at once, leaving one tab.
            Pages["/exam/opens-closing"] = "<script>window.open('/closes')</script>";
            form = Open("exam/opens-closing");
            Until(() => Served("/closes") > 0 && Tabs(form).TabPages.Count == 1);
            Assert.False(Ui(() => Get<UExit>(form, "uExit1").Visible));
            Loaded(form);
            var exits = Exits;
            // Closing the last remaining tab must end the message loop.
            Tab(form).Browser.GetMainFrame().ExecuteJavaScriptAsync("window.close()");
            Until(() => Exits > exits);
        }

        [Fact]
        public void FullScreenCollapsesTheToolbarAndEscapeRestoresIt()
        {
            Pages["/full"] = "<script>document.documentElement.requestFullscreen()</script>";
            form = Open("full");
            Until(() => form.MainContainer.Panel1Collapsed);
            // 27 is the Escape key code, sent as a key-down to the browser window.
            Key(Tab(form).Browser, 27);
            Until(() => !form.MainContainer.Panel1Collapsed);
        }

        [Fact]
        public void TabAndArrowsStayWithThePageAndOtherKeysPassTheMessageFilters()
        {
            form = Open();
            Loaded(form);
            var filter = new KeyFilter();
            Ui(() => Application.AddMessageFilter(filter));
            try
            {
                // Tab (9), the four arrows (37 to 40) and A (65) are sent. Only A may reach the
                // application's filters; the page must keep the others.
                foreach (var key in new[] { 9, 37, 38, 39, 40, 65 })
                {
                    Key(Tab(form).Browser, key);
                }
                Until(() => filter.Keys.Contains(65));
                // Exactly [65] shows that none of the other keys reached the filter.
                Assert.Equal(new[] { 65 }, filter.Keys);
            }
            finally
            {
                Ui(() => Application.RemoveMessageFilter(filter));
            }
        }

        [Fact]
        public void OutsideDeveloperModeTheHookIsSetAndTheWindowKeptInFront()
        {
            form = Open();
            Loaded(form);
            Assert.NotEqual(0, Get<int>(typeof(MainForm), "hHook"));
            // TopMost is cleared here, and the client must set it back.
            Ui(() => form.TopMost = false);
            Until(() => form.TopMost);
        }

        [Fact]
        public void InDeveloperModeThereIsNoLockdownAndTheMenuOpensAndClosesDevTools()
        {
            form = Open(showDevTools: "1");
            Loaded(form);
            Assert.Equal(0, Get<int>(typeof(MainForm), "hHook"));
            Ui(() => form.TopMost = false);
            var browser = Tab(form).Browser;
            // The handler is called through its interface so its methods are reached even if they
            // are implemented explicitly.
            IContextMenuHandler menu = browser.MenuHandler;
            var model = new MenuModel();
            menu.OnBeforeContextMenu(browser, browser.GetBrowser(), browser.GetMainFrame(), null, model);
            // In developer mode the menu holds exactly these two commands; the test then uses the
            // first to open a DevTools window titled with the page address and the second to close
            // it.
            Assert.Equal(new[] { 26501, 26502 }, model.Commands);
            menu.OnContextMenuCommand(browser, browser.GetBrowser(), browser.GetMainFrame(), null, (CefMenuCommand)26501, CefEventFlags.None);
            Until(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "DevTools - " + Site));
            menu.OnContextMenuCommand(browser, browser.GetBrowser(), browser.GetMainFrame(), null, (CefMenuCommand)26502, CefEventFlags.None);
            Until(() => Application.OpenForms.Cast<Form>().All(f => !f.Text.StartsWith("DevTools")));
            // Unlike outside developer mode, TopMost stays off.
            Assert.False(Ui(() => form.TopMost));
        }

        [Fact]
        public void AFailedResourceIsLogged()
        {
            form = Open("missing");
            // The 404 for /missing must be logged with its address and code.
            Until(() => Logged($"资源加载失败：{Site}missing，HTTP CODE：404"));
        }

        [Fact]
        public void AnUnhandledExceptionIsLoggedAndEndsTheClientAndAStartUpFailureIsShown()
        {
            var exits = Exits;
            // The handler is called directly with a made-up exception; it must log the message and
            // end the message loop.
            Ui(() => Call(typeof(Program), "CurrentDomain_UnhandledException", this, new UnhandledExceptionEventArgs(new Exception("job 17"), false)));
            Until(() => Exits > exits);
            Assert.True(Logged("job 17"));
            Splasher.Show(typeof(TestSplash));
            Splasher.ShowDialog();
            // ShowDialog must reach the splash's error dialog.
            Assert.True(TestSplash.Last.ErrorShown);
            Splasher.Value = 100;
        }

        [Fact]
        public void AnIconIsDrawnAtTheControlsSizeWithTheDocumentsViewBox()
        {
            Ui(() =>
            {
                using var host = new Form();
                // The SVG is 10 units wide in a 0 0 20 20 viewBox, so the red square covers the
                // top-left quarter. Drawn at 40×40 pixels that quarter spans pixels 0 to 19, so
                // (15,15) is red and (30,30) is transparent.
                var picture = new UPicControl { Size = new System.Drawing.Size(40, 40) };
                host.Controls.Add(picture);
                picture.Svg = System.Text.Encoding.UTF8.GetBytes(
                    "<svg width=\"10\" height=\"10\" viewBox=\"0 0 20 20\" xmlns=\"http://www.w3.org/2000/svg\"><rect width=\"10\" height=\"10\" fill=\"#FF0000\"/></svg>");
                var image = (System.Drawing.Bitmap)picture.Image;
                Assert.Equal(40, image.Width);
                Assert.Equal(255, image.GetPixel(15, 15).R);
                Assert.Equal(0, image.GetPixel(30, 30).A);
                // Setting null falls back to Resource.Exit.
                picture.Svg = null;
                Assert.Same(Resource.Exit, picture.Svg);
            });
        }

        [Fact]
        public void EachAudioNotificationIsLoggedAndRaised()
        {
            var client = new NotificationClientImplementation();
            var raised = new System.Collections.Generic.List<object>();
            client.DefaultDeviceChanged += (s, e) => raised.Add(e.DefaultDeviceId);
            client.DeviceAdded += (s, e) => raised.Add(e);
            client.DeviceRemoved += (s, e) => raised.Add(e);
            client.DeviceStateChanged += (s, e) => raised.Add(e.NewState);
            client.PropertyValueChanged += (s, e) => raised.Add(e.PwstrDeviceId);
            // Each callback is invoked directly; it must raise its event with the argument it
            // received and write its own log line.
            client.OnDefaultDeviceChanged(DataFlow.Render, Role.Console, "a");
            client.OnDeviceAdded("b");
            client.OnDeviceRemoved("c");
            client.OnDeviceStateChanged("d", DeviceState.Unplugged);
            client.OnPropertyValueChanged("e", default);
            Assert.Equal(new object[] { "a", "b", "c", DeviceState.Unplugged, "e" }, raised);
            Assert.All(new[] { "默认设备变化", "新增设备", "移除设备", "设备状态变化", "设备属性值变化" }, text => Assert.True(Logged(text)));
        }

        /// <summary>A key pressed in the browser's window.</summary>
        internal static void Key(Control browser, int key)
        {
            // Sends a key-down message (0x0100), with the key code as wParam, straight into the
            // control's WndProc. Since this bypasses the message loop, any message that reaches
            // the filters was passed on by the control itself.
            Ui(() => Call(browser, "WndProc", Message.Create(browser.Handle, 0x0100, new IntPtr(key), IntPtr.Zero)));
        }

        private sealed class KeyFilter : IMessageFilter
        {
            public readonly System.Collections.Generic.List<int> Keys = new System.Collections.Generic.List<int>();

            /// <summary>
            /// Records key-down messages and returns true to consume them; every other message
            /// passes through.
            /// </summary>
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != 0x0100)
                {
                    return false;
                }
                Keys.Add(m.WParam.ToInt32());
                return true;
            }
        }

        /// <summary>
        /// Records the command ids passed to AddItem, in order.
        /// </summary>
        internal sealed class MenuModel : IMenuModel
        {
            public readonly System.Collections.Generic.List<int> Commands = new System.Collections.Generic.List<int>();

            public bool AddItem(CefMenuCommand commandId, string label)
            {
                Commands.Add((int)commandId);
                return true;
            }
        }
    }
}
