namespace System.Windows.Forms
{
    /// <summary>
    /// .NET Framework has no Application.SetHighDpiMode; there the process is made DPI aware by
    /// SetProcessDPIAware, which Program calls next.
    /// </summary>
    internal enum HighDpiMode
    {
        SystemAware = 1
    }

    internal static class ApplicationExtensions
    {
        extension(Application)
        {
            public static bool SetHighDpiMode(HighDpiMode highDpiMode) => false;
        }
    }
}
