using System.Reflection;

namespace Obderel.WELRATIA.FormUtils
{
    public static class ControlExtensions
    {
        private static readonly MethodInfo SetStyle =
            typeof(Control).GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// 按钮不获取焦点：a click leaves the focus where it was, on the page.
        /// </summary>
        public static void SetNoFocuseButton(this Control control)
        {
            SetStyle.Invoke(control, new object[] { ControlStyles.Selectable, false });
            control.TabStop = false;
        }

        /// <summary>
        /// Runs the action on the control's UI thread, at once when already on it.
        /// </summary>
        public static void InvokeOnUiThreadIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
