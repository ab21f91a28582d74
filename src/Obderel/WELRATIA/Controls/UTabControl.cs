namespace Obderel.WELRATIA.Controls
{
    /// <summary>
    /// 浏览器页签容器
    /// </summary>
    public class UTabControl : TabControl
    {
    }
}
