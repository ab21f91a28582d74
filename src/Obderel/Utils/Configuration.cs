namespace Obderel.Utils
{
    /// <summary>
    /// 客户端配置，由 UConfiguration.GetConfiguration() 读取。
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// 首页地址
        /// </summary>
        public static string Host { get; set; }

        /// <summary>
        /// 考试地址前缀：a page whose address contains it is an exam page.
        /// </summary>
        public static string ExamPrefix { get; set; }

        /// <summary>
        /// "1" is developer mode: no lockdown, DevTools in the context menu.
        /// </summary>
        public static string ShowDevTools { get; set; }
    }
}
