using CefSharp;

namespace Obderel.WELRATIA.Handlers
{
    /// <summary>
    /// Hands every request's response to UResourceRequestHandler.
    /// </summary>
    public class URequestHandler : IRequestHandler
    {
        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return new UResourceRequestHandler();
        }
    }
}
