using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obderel.WELRATIA.FormUtils;
using Obderel.WELRATIA.Handlers;

namespace Obderel.WELRATIA.Controls
{
    public class UVoice : UserControl
    {
        MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
        bool isPopUpShow = false;
        readonly NotificationClientImplementation client = new NotificationClientImplementation();
        public event EventHandler<bool> PopVisableChange;
        public UVoice()
        {
            //实现客户端侦听
            client.DefaultDeviceChanged += Client_DefaultDeviceChanged;
            client.DeviceAdded += Client_DeviceAdded;
            client.PropertyValueChanged += Client_PropertyValueChanged;
            client.DeviceRemoved += Client_DeviceRemoved;
            client.DeviceStateChanged += Client_DeviceStateChanged;
            enumerator.RegisterEndpointNotificationCallback(client);
            InitializeComponent();
            this.Load += UVoice_Load;
            SetVolumIcon();
            this.Disposed += UVoice_Disposed;
            this.SetNoFocuseButton();
        }

        private void UVoice_Load(object sender, EventArgs e)
        {
            //更新+处理hover 图标
            SetVolumIcon();
            icon.ValueChanged += Icon_ValueChanged;
            icon.PopVisableChange += Icon_PopVisableChange;
            icon.MouseClick += UPicControl_OnMouseClick;
            icon.MouseEnter += UPicControl_OnMouseEnter;
            icon.MouseLeave += UPicControl_OnMouseLeave;
        }

        private void Icon_PopVisableChange(object sender, bool e)
        {
            isPopUpShow = e;
            SetVolumIcon(e);
            //浮层显示和隐藏
            PopVisableChange?.Invoke(sender, e);
        }

        private void UPicControl_OnMouseLeave(object sender, EventArgs e)
        {
            SetVolumIcon(isPopUpShow);
        }

        private void UPicControl_OnMouseEnter(object sender, EventArgs e)
        {
            SetVolumIcon(true);
        }

        private void UPicControl_OnMouseClick(object sender, MouseEventArgs e)
        {
            isPopUpShow = true;
            //浮层内部点击，不隐藏浮层
        }

        void Icon_ValueChanged(object sender, int e)
        {
            if (enumerator.HasDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia))
            {
                using var device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                if (device != null)
                {
                    device.AudioEndpointVolume.MasterVolumeLevelScalar = e / 100f;
                    SetVolumIcon(isPopUpShow);
                }
            }
        }
        void UVoice_Disposed(object sender, EventArgs e)
        {
            enumerator.UnregisterEndpointNotificationCallback(client);
            enumerator.Dispose();
        }

        void SetVolumIcon(bool isHover = false)
        {
            if (enumerator.HasDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia))
            {
                using var device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                if (device != null)
                {
                    int volum = (int)(device.AudioEndpointVolume.MasterVolumeLevelScalar * 100);
                    if (icon != null)
                    {
                        icon.Value = volum;
                        if (volum == 0 || device.AudioEndpointVolume.Mute)
                        {
                            icon.Svg = isHover ? Resource.Volume_D_H : Resource.Volume_D;
                            return;
                        }
                        else if (volum <= 33)
                        {
                            icon.Svg = isHover ? Resource.Volume_33_D : Resource.Volume_33;
                            return;
                        }
                        else if (volum <= 67)
                        {
                            icon.Svg = isHover ? Resource.Volume_66_D : Resource.Volume_66;
                            return;
                        }
                        else if (volum <= 100)
                        {
                            icon.Svg = isHover ? Resource.Volume_99_D : Resource.Volume_99;
                            return;
                        }
                    }
                }
            }
            if (icon != null)
            {
                icon.Svg = Resource.Volume_Error;
            }
        }
        private void Client_DeviceStateChanged(object sender, NotificationClientImplementation.DeviceStateChangedArgs e)
        {
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetVolumIcon();
            });
        }

        private void Client_DeviceRemoved(object sender, string e)
        {
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetVolumIcon();
            });
        }

        private void Client_PropertyValueChanged(object sender, NotificationClientImplementation.PropertyValueChangedArgs e)
        {
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetVolumIcon();
            });
        }

        private void Client_DeviceAdded(object sender, string e)
        {
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetVolumIcon();
            });
        }

        private void Client_DefaultDeviceChanged(object sender, NotificationClientImplementation.DefaultDeviceChangeArgs e)
        {
            if (!IsHandleCreated) { return; }
            Invoke(() =>
            {
                SetVolumIcon();
            });
        }

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private UPopUpOperation icon;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.icon = new Obderel.WELRATIA.Controls.UPopUpOperation();
            this.SuspendLayout();
            // 
            // icon
            // 
            this.icon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.icon.Location = new System.Drawing.Point(0, 0);
            this.icon.Margin = new System.Windows.Forms.Padding(0);
            this.icon.Name = "icon";
            this.icon.Size = new System.Drawing.Size(27, 27);
            this.icon.Svg = new byte[] { //Svg 消音_默认 18
			60,63,120,109,108,32,118,101,114,115,105,111,110,61,34,49,46,48,34,32,101,110,99,111,100,105,110,103,61,34,85,84,70,45,56,34,63,62,13,10,60,115,118,103,32,119,105,100,116,104,61,34,50,56,112,120,34,32,104,101,105,103,104,116,61,34,50,56,112,120,34,32,118,105,101,119,66,111,120,61,34,48,32,48,32,50,56,32,50,56,34,32,118,101,114,115,105,111,110,61,34,49,46,49,34,32,120,109,108,110,115,61,34,104,116,116,112,58,47,47,119,119,119,46,119,51,46,111,114,103,47,50,48,48,48,47,115,118,103,34,32,120,109,108,110,115,58,120,108,105,110,107,61,34,104,116,116,112,58,47,47,119,119,119,46,119,51,46,111,114,103,47,49,57,57,57,47,120,108,105,110,107,34,62,13,10,32,32,32,32,60,116,105,116,108,101,62,231,188,150,231,187,132,32,49,56,229,164,135,228,187,189,60,47,116,105,116,108,101,62,13,10,32,32,32,32,60,103,32,105,100,61,34,229,174,162,230,136,183,231,171,175,229,138,160,232,189,189,233,161,181,34,32,115,116,114,111,107,101,61,34,110,111,110,101,34,32,115,116,114,111,107,101,45,119,105,100,116,104,61,34,49,34,32,102,105,108,108,61,34,110,111,110,101,34,32,102,105,108,108,45,114,117,108,101,61,34,101,118,101,110,111,100,100,34,62,13,10,32,32,32,32,32,32,32,32,60,103,32,105,100,61,34,229,136,135,229,155,190,34,32,116,114,97,110,115,102,111,114,109,61,34,116,114,97,110,115,108,97,116,101,40,45,52,54,52,46,48,48,48,48,48,48,44,32,45,49,50,54,46,48,48,48,48,48,48,41,34,62,13,10,32,32,32,32,32,32,32,32,32,32,32,32,60,103,32,105,100,61,34,231,188,150,231,187,132,45,49,56,229,164,135,228,187,189,34,32,116,114,97,110,115,102,111,114,109,61,34,116,114,97,110,115,108,97,116,101,40,52,54,52,46,48,48,48,48,48,48,44,32,49,50,54,46,48,48,48,48,48,48,41,34,62,13,10,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,60,99,105,114,99,108,101,32,105,100,61,34,230,164,173,229,156,134,229,189,162,229,164,135,228,187,189,45,52,34,32,102,105,108,108,45,111,112,97,99,105,116,121,61,34,48,34,32,102,105,108,108,61,34,35,68,48,68,48,68,49,34,32,99,120,61,34,49,52,34,32,99,121,61,34,49,52,34,32,114,61,34,49,52,34,62,60,47,99,105,114,99,108,101,62,13,10,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,60,103,32,105,100,61,34,229,133,179,233,151,173,45,229,176,143,95,99,108,111,115,101,45,115,109,97,108,108,45,40,50,41,34,32,116,114,97,110,115,102,111,114,109,61,34,116,114,97,110,115,108,97,116,101,40,52,46,48,48,48,48,48,48,44,32,52,46,48,48,48,48,48,48,41,34,62,13,10,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,60,114,101,99,116,32,105,100,61,34,231,159,169,229,189,162,34,32,102,105,108,108,45,111,112,97,99,105,116,121,61,34,48,46,48,49,34,32,102,105,108,108,61,34,35,70,70,70,70,70,70,34,32,102,105,108,108,45,114,117,108,101,61,34,110,111,110,122,101,114,111,34,32,120,61,34,48,34,32,121,61,34,48,34,32,119,105,100,116,104,61,34,50,48,34,32,104,101,105,103,104,116,61,34,50,48,34,62,60,47,114,101,99,116,62,13,10,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,60,108,105,110,101,32,120,49,61,34,51,46,56,50,55,49,54,48,52,57,34,32,121,49,61,34,51,46,56,50,55,49,54,48,52,57,34,32,120,50,61,34,49,54,46,49,55,50,56,51,57,53,34,32,121,50,61,34,49,54,46,49,55,50,56,51,57,53,34,32,105,100,61,34,232,183,175,229,190,132,34,32,115,116,114,111,107,101,61,34,35,70,70,70,70,70,70,34,32,115,116,114,111,107,101,45,119,105,100,116,104,61,34,49,46,54,56,34,32,115,116,114,111,107,101,45,108,105,110,101,99,97,112,61,34,114,111,117,110,100,34,32,115,116,114,111,107,101,45,108,105,110,101,106,111,105,110,61,34,114,111,117,110,100,34,62,60,47,108,105,110,101,62,13,10,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,60,108,105,110,101,32,120,49,61,34,51,46,56,50,55,49,54,48,52,57,34,32,121,49,61,34,49,54,46,49,55,50,56,51,57,53,34,32,120,50,61,34,49,54,46,49,55,50,56,51,57,53,34,32,121,50,61,34,51,46,56,50,55,49,54,48,52,57,34,32,105,100,61,34,232,183,175,229,190,132,34,32,115,116,114,111,107,101,61,34,35,70,70,70,70,70,70,34,32,115,116,114,111,107,101,45,119,105,100,116,104,61,34,49,46,54,56,34,32,115,116,114,111,107,101,45,108,105,110,101,99,97,112,61,34,114,111,117,110,100,34,32,115,116,114,111,107,101,45,108,105,110,101,106,111,105,110,61,34,114,111,117,110,100,34,62,60,47,108,105,110,101,62,13,10,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,32,60,47,103,62,13,10,32,32,32,32,32,32,32,32,32,32,32,32,60,47,103,62,13,10,32,32,32,32,32,32,32,32,60,47,103,62,13,10,32,32,32,32,60,47,103,62,13,10,60,47,115,118,103,62
			};
            this.icon.TabIndex = 0;
            this.icon.Value = 0;
            // 
            // UVoice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.icon);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UVoice";
            this.Size = new System.Drawing.Size(27, 27);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
