using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Obderel.WELRATIA.Tasks
{
    /// <summary>
    /// 保护任务：while it runs winlogon is suspended and the form is kept in front. Program resumes
    /// winlogon when the client fails.
    /// </summary>
    public static class Safe
    {
        [DllImport("ntdll.dll")]
        private static extern int ZwSuspendProcess(IntPtr ProcessHandle);

        private static CancellationTokenSource cancellation;

        public static void StartProtectedTask(Form form)
        {
            if (cancellation != null)
            {
                return;
            }
            var localProcesses = Process.GetProcessesByName("winlogon");
            if (localProcesses.Length != 0)
            {
                ZwSuspendProcess(localProcesses[0].Handle);
            }
            cancellation = new CancellationTokenSource();
            var token = cancellation.Token;
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    if (form.IsHandleCreated && !form.IsDisposed)
                    {
                        form.BeginInvoke(new Action(() => form.TopMost = true));
                    }
                    await Task.Delay(1000);
                }
            });
        }

        public static void StopProtectedTask()
        {
            cancellation?.Cancel();
            cancellation = null;
            Program.ResumeWinLogon();
        }
    }
}
