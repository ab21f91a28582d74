/*
 * A 27-pixel button that shows a stop or a refresh image, each with a hover variant, chosen from
 * the isLoading and isHover flags. Callers switch the loading state with StartLoading and Stop,
 * and the mouse handlers switch the hover state. Each handler picks the image from both flags. A
 * click raises RefreshClick carrying the current loading flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obderel.WELRATIA.Code;
using Obderel.WELRATIA.FormUtils;

namespace Obderel.WELRATIA.Controls
{
    /// <summary>
    /// 刷新按钮
    /// </summary>
    public class URefresh : UserControl
    {
        private bool isHover;
        private IContainer components = null;
        private UPicControl icon;
        /// <summary>
        /// Starts true, so the first image set on Load is the stop icon until Stop is called.
        /// </summary>
        private bool isLoading = true;
        public URefresh()
        {
            InitializeComponent();
            this.SetNoFocuseButton();
            // Handlers are attached on Load rather than here, so clicks and hover changes before
            // the control loads do not reach them.
            this.Load += URefresh_Load;
        }

        #region 事件
        public event EventHandler<bool> RefreshClick;
        #endregion

        #region 方法

        private void URefresh_Load(object sender, EventArgs e)
        {
            // Uses the non-hover image whatever isHover holds; a hover image appears only after
            // the next MouseEnter.
            icon.Svg = isLoading ? Resource.Stop : Resource.Refresh;
            icon.Click += Icon_Click;
            icon.MouseEnter += UPicControl_OnMouseEnter;
            icon.MouseLeave += UPicControl_OnMouseLeave;
        }
        #endregion

        #region IDisposable 支持
        /// <summary>
        /// 开始刷新
        /// </summary>
        public void StartLoading() 
        {
            isLoading = true;
            // Keeps the hover look if the pointer is already over the icon, so the image matches
            // what MouseEnter would have picked.
            icon.Svg = isHover ? Resource.Stop_H : Resource.Stop;
        }
        
        public void Stop() 
        {
            isLoading = false;            
            icon.Svg = isHover ? Resource.Refresh_H : Resource.Refresh;
        }
        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="e"></param>
        private void UPicControl_OnMouseLeave(object sender, EventArgs e)
        {
            isHover = false;
            icon.Svg = isLoading ? Resource.Stop : Resource.Refresh;
        }

        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="e"></param>
        private void UPicControl_OnMouseEnter(object sender, EventArgs e)
        {
            isHover = true;
            icon.Svg = isLoading ? Resource.Stop_H : Resource.Refresh_H;
        }
        private void Icon_Click(object sender, EventArgs e)
        {
            // The sender passed on is the inner icon, not this URefresh; the bool is true while
            // the stop image is the one showing.
            RefreshClick?.Invoke(sender, isLoading);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(URefresh));
            this.icon = new UPicControl();
            ((System.ComponentModel.ISupportInitialize)(this.icon)).BeginInit();
            this.SuspendLayout();
            this.icon.Dock = DockStyle.Fill;
            this.icon.Image = (Image)resources.GetObject("icon.Image");
            this.icon.Location = new Point(0, 0);
            this.icon.Margin = new Padding(0);
            this.icon.Name = "icon";
            this.icon.Size = new Size(27, 27);
            this.icon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.icon.Svg = Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                "<svg width=\"28px\" height=\"28px\" viewBox=\"0 0 28 28\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\">\r\n" +
                "    <title>编组 17备份</title>\r\n" +
                "    <g id=\"客户端加载页\" stroke=\"none\" stroke-width=\"1\" fill=\"none\" fill-rule=\"evenodd\">\r\n" +
                "        <g id=\"切图\" transform=\"translate(-464.000000, -33.000000)\">\r\n" +
                "            <g id=\"编组-17备份\" transform=\"translate(464.000000, 33.000000)\">\r\n" +
                "                <circle id=\"椭圆形备份-8\" fill-opacity=\"0\" fill=\"#D0D0D1\" cx=\"14\" cy=\"14\" r=\"14\"></circle>\r\n" +
                "                <g id=\"开关_power\" transform=\"translate(4.000000, 4.000000)\">\r\n" +
                "                    <rect id=\"矩形\" fill-opacity=\"0.01\" fill=\"#FFFFFF\" fill-rule=\"nonzero\" x=\"0\" y=\"0\" width=\"20\" height=\"20\"></rect>\r\n" +
                "                    <g id=\"编组-2\" transform=\"translate(2.692308, 2.500000)\" stroke=\"#FFFFFF\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.68\">\r\n" +
                "                        <path d=\"M3.65384615,1.53846154 C3.40023077,1.68327692 3.15623077,1.84270385 2.92307692,2.01558077 C2.52403846,2.31142308 2.15669231,2.64669231 1.82692308,3.01546154 C0.689911538,4.28703846 0,5.95734615 0,7.78673077 C0,11.7705 3.27176923,15 7.30769231,15 C11.3436154,15 14.6153846,11.7705 14.6153846,7.78673077 C14.6153846,5.95734615 13.9254615,4.28703846 12.7884615,3.01546154 C12.4586923,2.64669231 12.0913462,2.31142308 11.6923077,2.01558077 C11.4591538,1.84270385 11.2151538,1.68327692 10.9615385,1.53846154\" id=\"路径\"></path>\r\n" +
                "                        <line x1=\"7.30769231\" y1=\"0\" x2=\"7.30769231\" y2=\"7.69230769\" id=\"路径\"></line>\r\n" +
                "                    </g>\r\n" +
                "                </g>\r\n" +
                "            </g>\r\n" +
                "        </g>\r\n" +
                "    </g>\r\n" +
                "</svg>");
            this.icon.TabIndex = 0;
            this.icon.TabStop = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.icon);
            this.Margin = new Padding(0);
            this.Name = "URefresh";
            this.Size = new Size(27, 27);
            ((System.ComponentModel.ISupportInitialize)(this.icon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion


        #endregion
    }

}
