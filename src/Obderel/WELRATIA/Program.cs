/*
 * Starts the single-instance desktop client. It requires the mutex and administrator rights, sets
 * up DPI, logging and global exception handlers, and shows a splash screen while the configuration
 * is read. It then builds the main form, initialises the embedded CefSharp browser with that
 * form's components, and runs the message loop. The outer catch and both unhandled-exception
 * handlers call ResumeWinLogon before logging and exiting.
 */
#region

using CefSharp;
using log4net;
using log4net.Config;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Obderel.WELRATIA.FormUtils;
using Obderel.WELRATIA.Handlers;
using Obderel.Utils;

#endregion

namespace Obderel.WELRATIA;

internal static class Program
{
    [DllImport("user32.dll")]
    private static extern bool SetProcessDPIAware();

    [DllImport("ntdll.dll")]
    public static extern int ZwResumeProcess(IntPtr ProcessHandle);

    public static MainForm MainForm { get; set; }

    /// <summary>
    ///    The main entry point for the application.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        try
        {
            //限制只能打开一个客户端
            var mutx = new Mutex(true, "UNIPUSITESTCLIENT", out var isRun);
            // isRun is true only for the process that created the named mutex, so a second launch
            // on the same session takes the else branch.
            if (isRun)
            {
                if (!IsAdministrator())
                {
                    MessageBox.Show("请以管理员的身份运行客户端");
                    // Environment.Exit ends the process at once, so none of the setup below runs
                    // without administrator rights.
                    Environment.Exit(0);
                }
                //高DPI屏幕显示支持
                Application.EnableVisualStyles();
                Application.SetHighDpiMode(HighDpiMode.SystemAware); //设置高DPI设置。
                // The Win32 SetProcessDPIAware call exists from Windows version 6 onward, so older
                // systems skip it.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    SetProcessDPIAware(); //启用系统Dpi.
                }

                Application.SetCompatibleTextRenderingDefault(false);
                // The path is relative, so log4net.config is looked up in the current working
                // directory; this runs before any handler can log.
                XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()),
                    new FileInfo("log4net.config"));
                // Routes UI-thread exceptions to ThreadException instead of the default dialog; it
                // must be set before any window is created.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException); //捕获UI线程异常
                Application.ThreadException += Application_ThreadException;
                AppDomain.CurrentDomain.UnhandledException +=
                    CurrentDomain_UnhandledException; //当一个异常对象未经捕获便被抛弃时发生,信任级别:?Demand:ControlAppDomain

                //开始启动程序--加载数据：初始化外壳和启动画面
                Splasher.Show(typeof(FrmSplashScreen));
                Splasher.Status = "正在初始化内核";
                // Status and Value feed the splash screen's progress text and bar; here they rise
                // 5, 10, 15.
                Splasher.Value = 5;

                // Early call to Cef.EnableHighDPISupport() in order to 
                // have the application-level manifest applied
                Cef.EnableHighDPISupport();

                Splasher.Status = "正在读取配置文件";
                Splasher.Value = 10;

                //读取配置文件：appSetting
                try
                {
                    UConfiguration.GetConfiguration();
                    Log.Info("获取配置文件成功");
                }
                catch (Exception e)
                {
                    MessageBox.Show(@"配置文件读取失败,错误原因：" + e.Message, @"提示信息");
                    // No message loop runs yet, so Exit alone would not stop the start.
                    Application.Exit();
                    // No message loop runs yet, so Exit alone would not stop the start.
                    return;
                }

                //程序的主窗体
                // Created after the settings are read: its constructor checks ShowDevTools.
                var mf = new MainForm();

                //CefSharp使用

                IBrowserProcessHandler browserProcessHandler = new WinFormsBrowserProcessHandler(mf.Components);

                //初始化，参数：CefSettings、IBrowserProcessHandler
                WELRATIA.Init(WebView.EnvironmentOptions.CefSettings, browserProcessHandler);

                Splasher.Status = "正在连接服务器";
                Splasher.Value = 15;
                // Set just before the loop starts so other code can reach the running form through
                // this property.
                MainForm = mf;
                Application.Run(mf);
                // Runs only after Application.Run returns, when the main form has closed.
                mutx.ReleaseMutex();
            }
            else
            {
                MessageBox.Show(@"已经有安全客户端在运行，请勿重复点击");
                Application.Exit();
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.Message);
            ResumeWinLogon();
            Splasher.ShowDialog();
            Application.Exit();
        }
    }

    public static bool IsAdministrator()
    {
        using var winIdentity = WindowsIdentity.GetCurrent();
        var winPrincipal = new WindowsPrincipal(winIdentity);
        return winPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
    }

    internal static void ResumeWinLogon()
    {
        // Only the first winlogon process in the returned array is resumed, and the NTSTATUS
        // result of ZwResumeProcess is not checked.
        var localProcesses = Process.GetProcessesByName("winlogon");
        if (localProcesses.Length != 0)
        {
            ZwResumeProcess(localProcesses[0].Handle);
        }
    }

    private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
        ResumeWinLogon();
        Log.Error(e.Exception.Message);
        Application.Exit();
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        ResumeWinLogon();
        // ToString on the exception object includes its type and stack trace, unlike the Message
        // text logged for UI-thread errors.
        Log.Error(e.ExceptionObject.ToString());
        Application.Exit();
    }
}
