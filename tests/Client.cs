/*
 * Starts one in-process HTTP server and one WinForms UI thread for the whole test run. The server
 * answers from Pages and records every requested path in Requests. The UI thread runs a
 * restartable message loop, and all control access is marshalled onto it through Ui. Open shows a
 * main window on that thread, Loaded and Until poll it, and Close tears it down. Get and Call
 * reach private fields and protected handlers by reflection so tests can drive controls directly,
 * and Log captures log4net output for Logged.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using Obderel.Utils;
using Obderel.WELRATIA.Controls;
using Obderel.WELRATIA.FormUtils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obderel.WELRATIA.Tests
{
    /// <summary>
    /// The client's UI thread, the exam site that the tests serve it, and what they read of it.
    /// </summary>
    public static class Client
    {
        /// <summary>The Host of the tests' App.config.</summary>
        public const string Site = "http://127.0.0.1:18731/";

        /// <summary>
        /// Covers private and static members on both instances and types, so Get and Call can reach
        /// fields such as hHook and handlers such as OnClick.
        /// </summary>
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>Pages by path; any other path is a 404. A path starting /slow answers after 8 s.</summary>
        public static readonly ConcurrentDictionary<string, string> Pages = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Every path received, in arrival order, including 404s and stopped loads. Nothing here
        /// removes entries, so tests compare Served counts before and after an action rather than
        /// absolute values.
        /// </summary>
        public static readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        /// <summary>
        /// Receives the events of the log4net repository of the assembly holding Utils.Log, kept in
        /// memory for Logged to search.
        /// </summary>
        public static readonly MemoryAppender Log = new MemoryAppender();

        /// <summary>
        /// Created on the UI thread, so its Invoke runs delegates there; Ui depends on this.
        /// </summary>
        private static Control invoker;

        /// <summary>How often the UI thread's message loop has ended (Application.Exit).</summary>
        public static int Exits;

        /// <summary>
        /// Blocks until the UI thread's control exists, so invoker is set before any other member
        /// of the class can run.
        /// </summary>
        static Client()
        {
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Utils.Log).Assembly), Log);
            // The root page, answered with status 200; tests add their own paths before opening a
            // window.
            Pages["/"] = "<title>Home</title>";
            var listener = new HttpListener();
            listener.Prefixes.Add(Site);
            // Start throws if the port is taken, which fails the type's initialization and so
            // every test that uses Client.
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    // Each request is served on the thread pool, so a /slow page sleeping 8 s
                    // doesn't hold up other requests.
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
            using var ready = new ManualResetEventSlim();
            Control control = null;
            var ui = new Thread(() =>
            {
                // The UI thread touches no static field until the static constructor has ended.
                control = new Control();
                // Creating the handle here binds the control to this thread, which Invoke needs in
                // order to marshal calls to it.
                control.CreateControl();
                ready.Set();
                while (true)
                {
                    // Run with no form returns only on Application.Exit. Restarting it keeps the
                    // thread usable for later tests, and Exits counts each end so a test can tell
                    // that the client quit.
                    Application.Run();
                    Exits++;
                }
            }) { IsBackground = true };
            // WinForms needs a single-threaded apartment on its UI thread.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.Wait();
            invoker = control;
        }

        private static void Serve(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            // Recorded before any wait, so a load that is later stopped still counts in Served.
            Requests.Enqueue(path);
            if (path.StartsWith("/slow"))
            {
                // Lets a test catch the browser mid-load, for example to press Stop.
                Thread.Sleep(8000);
            }
            var found = Pages.TryGetValue(path, out var html);
            var body = Encoding.UTF8.GetBytes(html ?? "<title>Not found</title>");
            try
            {
                context.Response.StatusCode = found ? 200 : 404;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
                // The client stopped the load.
            }
        }

        /// <summary>
        /// Invoke waits until the delegate has run on the UI thread and rethrows its exception
        /// here, so assertions inside Ui fail the calling test.
        /// </summary>
        public static T Ui<T>(Func<T> function) => (T)invoker.Invoke(function);

        public static void Ui(Action action) => invoker.Invoke(action);

        /// <summary>
        /// Evaluates the condition on the UI thread every 50 ms. On timeout, the exception message
        /// is the name of the method that called Until, taken from the frame above this one.
        /// </summary>
        public static void Until(Func<bool> condition, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!Ui(condition))
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException(new System.Diagnostics.StackTrace(1).GetFrame(0).GetMethod().Name);
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// A substring match over every event captured so far, so text logged by an earlier test
        /// also counts.
        /// </summary>
        public static bool Logged(string text) => Log.GetEvents().Any(e => e.RenderedMessage.Contains(text));

        public static int Served(string path) => Requests.Count(p => p == path);

        /// <summary>A private field of an object, or a static one of a type.</summary>
        public static T Get<T>(object target, string name)
        {
            // Walks up the base types because private fields of a base class aren't returned for a
            // derived type. Passing a Type reads a static field with a null target.
            for (var type = target as Type ?? target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, All);
                if (field != null)
                {
                    return (T)field.GetValue(target is Type ? null : target);
                }
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object target, string name, params object[] args)
        {
            for (var type = target as Type ?? target.GetType(); type != null; type = type.BaseType)
            {
                // Takes the first method with that name and argument count; overloads with the
                // same count aren't told apart, and args must fit its parameter types.
                var method = type.GetMethods(All).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                if (method != null)
                {
                    return method.Invoke(target is Type ? null : target, args);
                }
            }
            throw new MissingMethodException(name);
        }

        /// <summary>
        /// Raises the protected OnClick directly on the UI thread, as a user's click would.
        /// </summary>
        public static void Click(Control control) => Ui(() => Call(control, "OnClick", EventArgs.Empty));

        /// <summary>Opens the client's main window on a page of the site, as Program does after reading the settings.</summary>
        public static MainForm Open(string page = "", string showDevTools = "0", string site = Site)
        {
            UConfiguration.GetConfiguration();
            Configuration.Host = site + page;
            Configuration.ShowDevTools = showDevTools;
            return Ui(() =>
            {
                var form = new MainForm();
                Program.MainForm = form;
                form.Show();
                return form;
            });
        }

        /// <summary>Waits until every tab has loaded.</summary>
        public static void Loaded(MainForm form)
        {
            // True only when at least one tab exists and every tab's browser has stopped loading
            // and has a non-empty Address, which excludes a browser that hasn't started its first
            // load.
            Until(() => Tabs(form).TabPages.Count > 0 && Tabs(form).TabPages.Cast<TabPage>()
                .All(t => !((BrowserTabPage)t.Controls[0]).Browser.IsLoading && ((BrowserTabPage)t.Controls[0]).Browser.Address != ""));
        }

        /// <summary>
        /// Waits for loads only if the window still exists (it may already be gone after an exit).
        /// It then clears the protected task and the hook, so the next test starts with neither.
        /// </summary>
        public static void Close(MainForm form)
        {
            if (!Ui(() => form.IsDisposed))
            {
                Loaded(form);
            }
            Ui(form.Dispose);
            Tasks.Safe.StopProtectedTask();
            MainForm.HookClear();
        }

        public static UTabControl Tabs(MainForm form) => Get<UTabControl>(form, "browserTabControl");

        /// <summary>
        /// Each tab page holds its BrowserTabPage as its first control.
        /// </summary>
        public static BrowserTabPage Tab(MainForm form, int index = 0) => Ui(() => (BrowserTabPage)Tabs(form).TabPages[index].Controls[0]);
    }

    /// <summary>
    /// A test that may open the client's main window, which it closes at the end.
    /// </summary>
    public abstract class ClientTest : IDisposable
    {
        /// <summary>
        /// Set by a test that opens a window; Dispose, which xUnit calls after each test, closes
        /// it.
        /// </summary>
        protected MainForm form;

        public void Dispose()
        {
            if (form != null)
            {
                Client.Close(form);
            }
        }
    }

    /// <summary>
    /// A splash form that records what Splasher hands it.
    /// </summary>
    public class TestSplash : Form, ISplashForm
    {
        /// <summary>
        /// The most recently constructed splash, so a test can reach the instance that Splasher
        /// created from the type.
        /// </summary>
        public static TestSplash Last;
        public readonly ConcurrentQueue<int> Progress = new ConcurrentQueue<int>();
        public string Status;
        public bool ErrorShown;

        public TestSplash() => Last = this;

        public void SetStatusInfo(string NewStatusInfo) => Status = NewStatusInfo;

        public void SetProgress(int NewProgressInfo) => Progress.Enqueue(NewProgressInfo);

        public void ShowErrorDialog() => ErrorShown = true;
    }
}
