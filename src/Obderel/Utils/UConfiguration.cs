using System.Configuration;

namespace Obderel.Utils
{
    public static class UConfiguration
    {
        /// <summary>
        /// 读取配置文件（appSettings）；a missing setting throws.
        /// </summary>
        public static void GetConfiguration()
        {
            Configuration.Host = Read("Host");
            Configuration.ExamPrefix = Read("ExamPrefix");
            Configuration.ShowDevTools = Read("ShowDevTools");
        }

        private static string Read(string key)
        {
            return ConfigurationManager.AppSettings[key]
                   ?? throw new ConfigurationErrorsException($"缺少配置项 {key}");
        }
    }
}
