using System.Threading;

namespace Obderel.WELRATIA.FormUtils
{
    /// <summary>
    /// 启动画面：runs a splash form on a UI thread of its own while the main thread starts the
    /// client; it goes away once the progress reaches 100.
    /// </summary>
    public static class Splasher
    {
        private static Form splash;

        public static void Show(Type splashFormType)
        {
            if (splash != null)
            {
                return;
            }
            using var shown = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                var form = (Form)Activator.CreateInstance(splashFormType);
                form.HandleCreated += (s, e) => shown.Set();
                splash = form;
                Application.Run(form);
            }) { IsBackground = true, Name = "Splash" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.Wait();
        }

        /// <summary>
        /// 初始化信息
        /// </summary>
        public static string Status
        {
            set => Invoke(form => form.SetStatusInfo(value));
        }

        /// <summary>
        /// 初始化进度，0 到 100
        /// </summary>
        public static int Value
        {
            set
            {
                Invoke(form => form.SetProgress(value));
                if (value >= 100)
                {
                    var form = Interlocked.Exchange(ref splash, null);
                    form?.BeginInvoke(new Action(form.Close));
                }
            }
        }

        /// <summary>
        /// 启动失败提示
        /// </summary>
        public static void ShowDialog()
        {
            Invoke(form => form.ShowErrorDialog());
        }

        private static void Invoke(Action<ISplashForm> action)
        {
            var form = splash;
            if (form is ISplashForm splashForm && !form.IsDisposed)
            {
                form.Invoke(new Action(() => action(splashForm)));
            }
        }
    }
}
