using CefSharp.WinForms;

namespace Obderel.WELRATIA.WebView
{
    public static class EnvironmentOptions
    {
        /// <summary>
        /// 浏览器内核设置
        /// </summary>
        public static CefSettings CefSettings { get; } = new CefSettings();
    }
}
