using CefSharp;
using CefSharp.WinForms;

namespace Obderel.WELRATIA
{
    public static class WELRATIA
    {
        /// <summary>
        /// 初始化浏览器内核
        /// </summary>
        public static void Init(CefSettings settings, IBrowserProcessHandler browserProcessHandler)
        {
            if (!Cef.Initialize(settings, performDependencyCheck: true, browserProcessHandler))
            {
                throw new Exception("浏览器内核初始化失败");
            }
        }
    }
}
