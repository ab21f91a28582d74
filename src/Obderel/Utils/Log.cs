using log4net;

namespace Obderel.Utils
{
    /// <summary>
    /// 日志：writes through log4net, which Program configures from log4net.config.
    /// </summary>
    public static class Log
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Log));

        public static void Info(string message)
        {
            Logger.Info(message);
        }

        public static void Error(string message)
        {
            Logger.Error(message);
        }
    }
}
