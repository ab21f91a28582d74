/*
 * Tests the client's rules, branches and error paths by opening forms and calling handlers
 * directly, then checking what the client shows, serves, logs or returns. The ClientTest helpers
 * are shared by every test: Pages supplies page bodies, Open and Loaded drive a form, and Until
 * waits on a condition. Served, Logged and Exits let tests count requests, log entries and client
 * exits. Some tests change state outside the test, namely the volume of every active output
 * device, Configuration.ShowDevTools, and a second AppDomain with its own config file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CefSharp;
using NAudio.CoreAudioApi;
using Obderel.Utils;
using Obderel.WELRATIA.Controls;
using Obderel.WELRATIA.Handlers;
using Xunit;
using static Obderel.WELRATIA.Tests.Client;

namespace Obderel.WELRATIA.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests : ClientTest
    {
        [Fact]
        public void ALoadErrorOnAnExamTabShowsTheExitButton()
        {
            // Nothing is expected to answer on port 1 of the loopback address, so the load fails
            // and the exit button must be visible once loading has stopped.
            form = Open("exam/", site: "http://127.0.0.1:1/");
            Until(() => Get<UExit>(form, "uExit1").Visible && !Tab(form).Browser.IsLoading);
        }

        [Fact]
        public void RemoveTabFindsTheTabOfEachLayoutAndTheLastTabEndsTheClient()
        {
            Pages["/popup"] = "<title>Pop-up</title>";
            Pages["/opens-popup"] = "<script>window.open('popup')</script>";
            form = Open("opens-popup");
            // The page's window.open call adds a second tab, and the test waits for it before
            // removing any tab.
            Until(() => Tabs(form).TabPages.Count == 2);
            Loaded(form);
            // Adds a third page that holds a plain control instead of a browser, so RemoveTab is
            // given the handle of a non-browser child.
            var inTabPage = Ui(() =>
            {
                var control = new Control();
                var page = new TabPage();
                page.Controls.Add(control);
                Tabs(form).TabPages.Add(page);
                return control.Handle;
            });
            form.RemoveTab(inTabPage);
            // The count drops from three to two, which shows that RemoveTab found the page from a
            // handle inside it.
            Assert.Equal(2, Ui(() => Tabs(form).TabPages.Count));
            form.RemoveTab(Ui(() => Tab(form, 1).Browser.Handle));
            Assert.Equal(1, Ui(() => Tabs(form).TabPages.Count));
            // Exits is read before the last tab is removed, so a rise shows the client ended.
            var exits = Exits;
            form.RemoveTab(Ui(() => Tab(form).Browser.Handle));
            Until(() => Exits > exits);
        }

        [Theory]
        [InlineData(0, 0x5B, 1)]
        [InlineData(0, 0x5C, 1)]
        [InlineData(0, 0x1B, 0)]
        [InlineData(-1, 0x5B, 0)]
        public void TheHookSwallowsTheWindowsKeysAndPassesOthersOn(int code, int key, int result)
        {
            // The hook takes its key data as a pointer, so the struct is copied to unmanaged
            // memory and freed after the call. 0x0100 is WM_KEYDOWN, 0x5B and 0x5C are the Windows
            // keys, and 0x1B is Escape.
            var data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MainForm.KeyBoardHookStruct)));
            Marshal.StructureToPtr(new MainForm.KeyBoardHookStruct { vkCode = key }, data, false);
            Assert.Equal(result, MainForm.KeyBoardHookProc(code, 0x0100, data));
            Marshal.FreeHGlobal(data);
        }

        [Fact]
        public void EscapeAsksThePageToLeaveFullScreenOnlyWhileItIsFullScreen()
        {
            Pages["/escape"] = "<script>document.webkitCancelFullScreen = function () { location.href = '/cancelled' }</script>";
            form = Open("escape");
            Loaded(form);
            var browser = Tab(form).Browser;
            // The first Escape is sent before full screen and must not call the overridden cancel
            // function. Only the second one may, so the final check expects exactly one request to
            // /cancelled.
            JobTests.Key(browser, 27);
            browser.GetMainFrame().ExecuteJavaScriptAsync("document.documentElement.requestFullscreen()");
            JobTests.Key(browser, 27);
            Until(() => Served("/cancelled") > 0 && !form.MainContainer.Panel1Collapsed);
            Loaded(form);
            Assert.Equal(1, Served("/cancelled"));
        }

        [Theory]
        [InlineData(CefErrorCode.Failed, 200, true)]
        [InlineData(CefErrorCode.None, 399, false)]
        public void AResponseIsLoggedForAnErrorCodeOrAnErrorStatus(CefErrorCode errorCode, int statusCode, bool logged)
        {
            // A Guid in the URL keeps earlier log entries from matching. The cases show that an
            // error code alone is enough to log, while status 399 is not treated as an error.
            var resource = new Response { Url = Site + Guid.NewGuid(), ErrorCode = errorCode, StatusCode = statusCode };
            IResourceRequestHandler handler = new UResourceRequestHandler();
            handler.OnResourceResponse(null, null, null, resource, resource);
            Assert.Equal(logged, Logged(resource.Url));
        }

        [Theory]
        [InlineData(0f, nameof(Resource.Volume_D))]
        [InlineData(0.33f, nameof(Resource.Volume_33))]
        [InlineData(0.67f, nameof(Resource.Volume_66))]
        [InlineData(1f, nameof(Resource.Volume_99))]
        public void TheSpeakerIconFollowsTheVolume(float volume, string expected)
        {
            // Every active render device is set, so the volume UVoice reads equals the test value.
            // For example, 0.67 maps to the Volume_66 icon.
            foreach (var device in new MMDeviceEnumerator().EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active))
            {
                device.AudioEndpointVolume.MasterVolumeLevelScalar = volume;
            }
            Ui(() =>
            {
                using var voice = new UVoice();
                Assert.Same(typeof(Resource).GetProperty(expected).GetValue(null), Get<UPopUpOperation>(voice, "icon").Svg);
            });
        }

        [Fact]
        public void AMissingSettingIsAnError()
        {
            var config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><appSettings><add key=\"Host\" value=\"" + Site + "\" /><add key=\"ShowDevTools\" value=\"0\" /></appSettings></configuration>");
            // A fresh AppDomain loads the temporary config, which has Host and ShowDevTools but no
            // ExamPrefix.
            var domain = AppDomain.CreateDomain("settings", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            domain.DoCallBack(ReadSettings);
            Assert.Contains("ExamPrefix", (string)domain.GetData("error"));
        }

        /// <summary>
        /// This runs inside the other domain and hands the error message back through domain data.
        /// </summary>
        private static void ReadSettings()
        {
            try
            {
                UConfiguration.GetConfiguration();
            }
            catch (ConfigurationErrorsException e)
            {
                AppDomain.CurrentDomain.SetData("error", e.Message);
            }
        }

        [Fact]
        public void OutsideDeveloperModeTheMenuHasNoDevTools()
        {
            // This sets the shared configuration value, which later tests in the process also see.
            Utils.Configuration.ShowDevTools = "0";
            var model = new JobTests.MenuModel();
            ((IContextMenuHandler)new MenuHandler()).OnBeforeContextMenu(null, null, null, null, model);
            Assert.Empty(model.Commands);
        }

        /// <summary>
        /// Implements both interfaces so a single object can be passed as both the request and the
        /// response.
        /// </summary>
        private sealed class Response : IRequest, IResponse
        {
            public string Url { get; set; }

            public CefErrorCode ErrorCode { get; set; }

            public int StatusCode { get; set; }

            public string StatusText => "";
        }
    }
}
