/*
 * Passes key events from the embedded Chromium browser through WinForms key preprocessing so the
 * hosting form can claim or consume them, and uses Escape to leave page fullscreen. OnPreKeyEvent
 * turns each CEF key event into a Windows message and runs it on the UI thread through
 * Application.FilterMessage and then the control's PreProcessControlMessage. It maps the outcome
 * back to CEF's return value and shortcut flag. OnKeyEvent reacts to Escape only when the main
 * form's first panel is collapsed, the state WinFormsDisplayHandler sets while the page is
 * fullscreen.
 */
using CefSharp;
using CefSharp.WinForms;
using System;
using System.Windows.Forms;
using Obderel.WELRATIA.FormUtils;

namespace Obderel.WELRATIA.Handlers
{
    public class KeyboardHandler : IKeyboardHandler
    {
        /// <summary>
        /// 个人备忘：OnPreKeyEvent和OnKeyEvent在一次相应动作中会被先后调用两次，一次是type=RAWKEYDOWN，另一次是KEYUP
        /// 在OnPreKeyEvent中最后return false来让Winform尝试处理该按键
        /// keyUp、KeyUp事件仅Winform可截获，因此此两个事件的截获必须在这里处理（OnPreKeyEvent）
        /// </summary>
        public bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // Cleared first so every early return reports the key as not being a shortcut.
            isKeyboardShortcut = false;

            // Tab and the four arrow keys return false before WinForms sees them, so CEF handles
            // them for the page.
            if(windowsKeyCode == (int)Keys.Tab || windowsKeyCode == (int)Keys.Left || windowsKeyCode == (int)Keys.Up
                || windowsKeyCode == (int)Keys.Down || windowsKeyCode == (int)Keys.Right)
            {
                return false;
            }

            //【可选】获取组件容器窗体,现已知CefSharp.WinForms类型的组件可以正常工作（因为他是winform组件）
            bool returnValue = false;
            // This is null when the IWebBrowser is not a WinForms control. The Invoke below is
            // then skipped, state stays MessageNotNeeded, and the method returns false.
            Control control = chromiumWebBrowser as Control;

            int msgType = 0;
            switch (type)
            {
                case KeyType.RawKeyDown:
                    msgType = isSystemKey ? 0x0104/*WM_SYSKEYDOWN*/ : 0x0100/*WM_KEYDOWN*/;
                    break;
                case KeyType.KeyUp:
                    msgType = isSystemKey ? 0x0105/*WM_SYSKEYUP*/ : 0x0101/*WM_KEYUP*/;
                    break;
                case KeyType.Char:
                    msgType = isSystemKey ? 0x0106/*WM_SYSCHAR*/ : 0x0102/*WM_CHAR*/;
                    break;
                // For any type other than the three above, the assert fires and msgType stays 0.
                default:
                    System.Diagnostics.Trace.Assert(false);
                    break;
            }

            PreProcessControlState state = PreProcessControlState.MessageNotNeeded;
            // Invoke blocks until the delegate has run on the control's UI thread, so state is
            // already set when it is read below.
            control?.Invoke(new Action(() =>
            {
                // As in a real keyboard message, wParam carries the Windows key code and lParam
                // the native key code.
                Message msgState = Message.Create(control.Handle, msgType, new IntPtr(windowsKeyCode), new IntPtr(nativeKeyCode));

                // If a registered message filter returns true, the key counts as processed and CEF
                // drops it; PreProcessControlMessage is skipped.
                if (Application.FilterMessage(ref msgState))
                {
                    //已被过滤
                    state = PreProcessControlState.MessageProcessed;
                    return;
                }
                state = control.PreProcessControlMessage(ref msgState);
            }));

            // MessageNeeded marks the key as a shortcut and returns false; MessageProcessed
            // returns true; MessageNotNeeded returns false with the flag left false.
            if (state == PreProcessControlState.MessageNeeded)
            {
                isKeyboardShortcut = true;//用户程序是不是要截获这个键盘按键
            }
            else if (state == PreProcessControlState.MessageProcessed)
            {
                returnValue = true;
            }

            return returnValue;
        }

        public bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            // Only Escape gets special handling; every key still returns false below, so CEF's
            // default processing goes on.
            if(windowsKeyCode == (int)Keys.Escape)
            {
                //获取组件容器窗体
                var browserControl = (ChromiumWebBrowser)chromiumWebBrowser;
                browserControl.InvokeOnUiThreadIfRequired(() => 
                {
                    var form = browserControl.FindForm();
                    // When the panel is already visible, Escape does nothing here.
                    if (form is MainForm mainForm && mainForm.MainContainer.Panel1Collapsed)
                    {
                        // The panel is shown again first; then the page is asked to leave
                        // fullscreen.
                        mainForm.Invoke(new Action(() => { mainForm.MainContainer.Panel1Collapsed = false; }));
                        var frame = browser.FocusedFrame;
                        // Two variants of the exit call are sent asynchronously, and their results
                        // are not awaited.
                        frame.ExecuteJavaScriptAsync("{document.webkitCancelFullScreen()}", frame.Url, 0);
                        frame.ExecuteJavaScriptAsync("{document.webkitExitFullscreen()}", frame.Url, 0);
                    }
                });
            }

            return false;
        }
    }
}
