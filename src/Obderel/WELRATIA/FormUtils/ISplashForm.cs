namespace Obderel.WELRATIA.FormUtils
{
    /// <summary>
    /// Lets startup code report status text, progress and failure to a splash screen.
    /// </summary>
    public interface ISplashForm
    {
        /// <summary>
        /// 设置初始化信息
        /// </summary>
        void SetStatusInfo(string NewStatusInfo);
        /// <summary>
        /// 设置初始化进度信息
        /// </summary>
        void SetProgress(int NewProgressInfo);
        /// <summary>
        /// 初始化进度异常报错
        /// </summary>
        void ShowErrorDialog();
    }
}
