/*
 * Drives CEF's message loop from the WinForms UI thread by calling Cef.DoMessageLoopWork on each
 * tick of a 16 ms Windows Forms timer. The timer is added to the given container, so disposing
 * that container also disposes the timer.
 */
using CefSharp;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obderel.WELRATIA.Handlers
{
    public class WinFormsBrowserProcessHandler : BrowserProcessHandler
    {
        private Timer timer;
        public WinFormsBrowserProcessHandler(IContainer components)
        {
            timer = new Timer(components)
            {
                Interval = 16//1000 ms间隔1000/16=62.5，约63次tick/s
            };

            timer.Start();
            timer.Tick += TimerTick;
        }

        void TimerTick(object sender, EventArgs e)
        {
            // Runs on the UI thread because Windows Forms timers raise Tick there.
            Cef.DoMessageLoopWork();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && timer != null)
            {
                timer.Stop();
                timer.Dispose();
                // Setting the field to null makes a second Dispose call skip this block.
                timer = null;
            }

            base.Dispose(disposing);
        }
    }
}
