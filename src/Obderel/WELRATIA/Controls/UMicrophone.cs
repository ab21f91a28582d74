/*
 * Mirrors the default capture endpoint's volume and mute state in a pop-up icon, and writes volume
 * changes from that icon back to the device. Endpoint notifications from the NAudio enumerator
 * arrive through the notification client. Each one is marshalled to the UI thread and re-reads the
 * device through SetMicroPhoneIcon. Hover, click and pop-up visibility only switch between normal
 * and highlighted artwork, and isPopShow keeps the highlight while the pop-up is open. The
 * callback is registered in the constructor and unregistered on Disposed, before the enumerator is
 * disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NAudio.CoreAudioApi;
using Obderel.WELRATIA.FormUtils;
using Obderel.WELRATIA.Handlers;

namespace Obderel.WELRATIA.Controls
{
    /// <summary>
    /// Microphone indicator that shows the default capture device as muted or live, with a
    /// highlighted icon on hover or while the pop-up is open.
    /// </summary>
    public class UMicrophone : UserControl
    {
        /// <summary>
        /// Last visibility reported by the pop-up. Mouse leave and volume writes restore the
        /// highlight from it rather than clearing it.
        /// </summary>
        private bool isPopShow;

        private IContainer components;

        private UPopUpOperation icon;

        public event EventHandler<bool> PopVisableChange;
        /// <summary>
        /// Shared by every device read and write, and by the callback registration, so it must stay
        /// alive until Disposed unregisters the client.
        /// </summary>
        readonly MMDeviceEnumerator enumerator = new();

        readonly NotificationClientImplementation client = new();

        public UMicrophone()
        {
            // The handlers are wired before registration, so any notification raised once the
            // callback is registered already reaches them.
            client.DefaultDeviceChanged += Client_DefaultDeviceChanged;
            client.DeviceAdded += Client_DeviceAdded;
            client.PropertyValueChanged += Client_PropertyValueChanged;
            client.DeviceRemoved += Client_DeviceRemoved;
            client.DeviceStateChanged += Client_DeviceStateChanged;
            enumerator.RegisterEndpointNotificationCallback(client);

            InitializeComponent();
            Load += UMicrophone_Load;
            Disposed += UMicrophone_Disposed;
            this.SetNoFocuseButton();
            icon.SetNoFocuseButton();
        }

        private void UMicrophone_Load(object sender, EventArgs e)
        {
            // 获取麦克风状态
            SetMicroPhoneIcon(false);
            icon.ValueChanged += Icon_ValueChanged;
            icon.PopVisableChange += Icon_PopVisableChange;
            icon.MouseEnter += Icon_MouseEnter;
            icon.MouseLeave += UPicControl_OnMouseLeave;
            icon.MouseClick += UPicControl_OnMouseClick;
        }

        private void Icon_PopVisableChange(object sender, bool e)
        {
            isPopShow = e;
            SetMicroPhoneIcon(isPopShow);
            // The icon is refreshed before the event is forwarded, so subscribers see the control
            // already in its new state.
            PopVisableChange?.Invoke(sender, e);
        }

        private void UPicControl_OnMouseLeave(object sender, EventArgs e)
        {
            SetMicroPhoneIcon(isPopShow);
        }

        private void UPicControl_OnMouseClick(object sender, MouseEventArgs e)
        {
            SetMicroPhoneIcon(true);
        }

        private void Icon_MouseEnter(object sender, EventArgs e)
        {
            SetMicroPhoneIcon(true);
        }

        /// <summary>
        /// e is a percentage mapped to the 0–1 scalar, so 45 becomes 0.45. Without a default
        /// capture device the change is dropped.
        /// </summary>
        private void Icon_ValueChanged(object sender, int e)
        {
            // The target is the system's default capture endpoint.
            if (enumerator.HasDefaultAudioEndpoint(DataFlow.Capture, Role.Multimedia))
            {
                using MMDevice defaultDevice = enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Multimedia);
                if (defaultDevice != null)
                {
                    defaultDevice.AudioEndpointVolume.MasterVolumeLevelScalar = e / 100f;
                    // Re-reads the device, so a slider set to 0 gives a scalar of 0, then value 0,
                    // and switches to the muted artwork.
                    SetMicroPhoneIcon(isPopShow);
                }
            }
        }

        private void UMicrophone_Disposed(object sender, EventArgs e)
        {
            // Unregistering before Dispose stops notifications from reaching a control whose
            // enumerator is gone.
            enumerator.UnregisterEndpointNotificationCallback(client);
            enumerator.Dispose();
        }

        /// <summary>
        /// Notification handlers call this with the default false, so a device event shows
        /// unhighlighted artwork even while the pop-up is open.
        /// </summary>
        void SetMicroPhoneIcon(bool isMouseHover = false)
        {
            if (enumerator.HasDefaultAudioEndpoint(DataFlow.Capture, Role.Multimedia))
            {
                using MMDevice defaultDevice = enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Multimedia);
                if (defaultDevice != null)
                {
                    // The result is truncated, so 0.456 becomes 45. Anything below 0.01 gives 0
                    // and shows as muted, as does a device that the system has muted.
                    var value = (int)(defaultDevice.AudioEndpointVolume.MasterVolumeLevelScalar * 100);
                    if (value >0 && !defaultDevice.AudioEndpointVolume.Mute)
                    {
                        if (icon != null)
                        {
                            icon.Svg = isMouseHover ? Resource.MicrophonH : Resource.Microphone;
                            // Value is only pushed on the live path, so the muted path leaves the
                            // icon's last value in place.
                            icon.Value = value;
                        }
                        return;
                    }
                }
            }
            // Reached when there is no default device, the volume rounds to 0 or the device is muted.
            if (icon != null)
            {
                icon.Svg = isMouseHover ? Resource.MicrophonD_H : Resource.Microphone_D;
            }
        }

        private void Client_DeviceStateChanged(object sender, NotificationClientImplementation.DeviceStateChangedArgs e)
        {
            // Notifications arrive off the UI thread. Invoke blocks the callback until the icon is
            // updated; with no window yet or any more there is none to update.
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetMicroPhoneIcon();
            });
        }

        private void Client_DeviceRemoved(object sender, string e)
        {
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetMicroPhoneIcon();
            });
        }

        private void Client_PropertyValueChanged(object sender, NotificationClientImplementation.PropertyValueChangedArgs e)
        {
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetMicroPhoneIcon();
            });
        }

        private void Client_DeviceAdded(object sender, string e)
        {
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetMicroPhoneIcon();
            });
        }

        private void Client_DefaultDeviceChanged(object sender, NotificationClientImplementation.DefaultDeviceChangeArgs e)
        {
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetMicroPhoneIcon();
            });
        }

        /// <summary>
        /// Only designer components are released here. The enumerator and callback are released by
        /// the Disposed handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the icon fills the 27×27 control. Its initial Svg is replaced on Load,
        /// because both branches of SetMicroPhoneIcon assign Svg.
        /// </summary>
        private void InitializeComponent()
        {
            icon = new UPopUpOperation();
            SuspendLayout();
            // 
            // icon
            // 
            icon.Dock = DockStyle.Fill;
            icon.Location = new Point(0, 0);
            icon.Margin = new Padding(0);
            icon.Name = "icon";
            icon.Size = new Size(27, 27);
            icon.Svg = Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                "<svg width=\"28px\" height=\"28px\" viewBox=\"0 0 28 28\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\">\r\n" +
                "    <title>编组 18备份</title>\r\n" +
                "    <g id=\"客户端加载页\" stroke=\"none\" stroke-width=\"1\" fill=\"none\" fill-rule=\"evenodd\">\r\n" +
                "        <g id=\"切图\" transform=\"translate(-464.000000, -126.000000)\">\r\n" +
                "            <g id=\"编组-18备份\" transform=\"translate(464.000000, 126.000000)\">\r\n" +
                "                <circle id=\"椭圆形备份-4\" fill-opacity=\"0\" fill=\"#D0D0D1\" cx=\"14\" cy=\"14\" r=\"14\"></circle>\r\n" +
                "                <g id=\"关闭-小_close-small-(2)\" transform=\"translate(4.000000, 4.000000)\">\r\n" +
                "                    <rect id=\"矩形\" fill-opacity=\"0.01\" fill=\"#FFFFFF\" fill-rule=\"nonzero\" x=\"0\" y=\"0\" width=\"20\" height=\"20\"></rect>\r\n" +
                "                    <line x1=\"3.82716049\" y1=\"3.82716049\" x2=\"16.1728395\" y2=\"16.1728395\" id=\"路径\" stroke=\"#FFFFFF\" stroke-width=\"1.68\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></line>\r\n" +
                "                    <line x1=\"3.82716049\" y1=\"16.1728395\" x2=\"16.1728395\" y2=\"3.82716049\" id=\"路径\" stroke=\"#FFFFFF\" stroke-width=\"1.68\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></line>\r\n" +
                "                </g>\r\n" +
                "            </g>\r\n" +
                "        </g>\r\n" +
                "    </g>\r\n" +
                "</svg>");
            icon.TabIndex = 0;
            icon.Value = 0;
            // 
            // UMicrophone
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(icon);
            Margin = new Padding(0);
            Name = "UMicrophone";
            Size = new Size(27, 27);
            ResumeLayout(false);
        }
    }
}
