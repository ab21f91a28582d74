/*
 * Logs every resource response that has a nonzero CEF error code or an HTTP status of 400 or
 * higher, then returns the base handler's result so loading goes on as by default.
 */
using CefSharp;
using CefSharp.Handler;
using Obderel.Utils;

namespace Obderel.WELRATIA.Handlers
{
    public class UResourceRequestHandler : ResourceRequestHandler
    {
        protected override bool OnResourceResponse(
            IWebBrowser chromiumWebBrowser,
            IBrowser browser,
            IFrame frame,
            IRequest request,
            IResponse response)
        {
            // A 404 with ErrorCode 0 is logged. A 302 with ErrorCode 0 is not.
            if(response.ErrorCode != 0 || response.StatusCode >= 400)
            {
                Log.Error($"资源加载失败：{request.Url}，HTTP CODE：{response.StatusCode}，CEFErrorCode：{response.ErrorCode}，响应状态说明：{response.StatusText}");
            }
            return base.OnResourceResponse(chromiumWebBrowser, browser, frame, request, response);
        }
    }
}
