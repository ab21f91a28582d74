/*
 * Renders SVG bytes into the image this PictureBox shows, redrawing when the bytes are set or the
 * control is resized. Setting Svg stores the bytes and calls Conver2Image, which wraps them in a
 * stream, parses an SvgDocument and passes it to ConvertSvgToImage. That method resets the
 * document's view box from its own serialized text, sizes it to the control, rasterizes it and
 * swaps the result into Image. Nothing is drawn until the control has a parent.
 */
using Svg;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Obderel.WELRATIA.FormUtils;

namespace Obderel.WELRATIA.Controls
{
    public class UPicControl : PictureBox
    {
        /// <summary>
        /// Raw SVG bytes, null until Svg is first set; Conver2Image does nothing while it is null.
        /// </summary>
        private byte[] _svg;
        private IContainer components;

        public byte[] Svg
        {
            get => _svg;
            set
            {
                // A null assignment is replaced by Resource.Exit, so after any set the field is
                // not left null.
                if (value == null)
                    _svg = Resource.Exit;
                else
                    _svg = value;

                Conver2Image();
            }
        }

        private static Stream Bytes2Stream(byte[] bytes)
        {
            if (bytes == null)
                return null;

            var stream = new MemoryStream(bytes);
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }

        protected override void OnResize(EventArgs e)
        {
            // Re-rendering runs before the base handler, so the image is redrawn at the new Width
            // and Height on each resize.
            Conver2Image();
            base.OnResize(e);
        }

        public void Conver2Image()
        {
            if (_svg == null)
                return;

            SvgDocument sd = ReadSvg(Bytes2Stream(_svg));
            ConvertSvgToImage(sd);
        }

        public UPicControl()
        {
            InitializeComponent();

            this.SetNoFocuseButton();
        }
        /// <summary>
        /// 转换stream为SvgDocument
        /// </summary>
        /// <param name="stream">数据流</param>
        /// <returns></returns>
        private static SvgDocument ReadSvg(Stream stream)
        {
            if (stream == null)
                return null;

            //根据数据流创建svg文档
            return SvgDocument.Open<SvgDocument>(stream);
        }
        /// <summary>
        /// 转换SvgDocument到图片
        /// </summary>
        /// <param name="sdoc">SvgDocument</param>
        private void ConvertSvgToImage(SvgDocument sdoc)
        {
            if (sdoc is null)
                return;

            Image img;
            string xml = sdoc.ToString();
            if (string.IsNullOrEmpty(xml))
                return;

            // <svg ... viewBox="0 0 34 34" ...
            var key1 = "viewBox=";
            var key2 = "\" ";
            // The value is the text between viewBox= and the next quote followed by a space; a
            // match at index 0 is ignored. For viewBox="0 0 34 34" followed by a space, the slice
            // is "0 0 34 34 with a leading quote, which the Replace calls strip, leaving four
            // parts.
            var n1 = xml.IndexOf(key1);
            if (n1 > 0)
            {
                n1 += key1.Length;
                var n2 = xml.IndexOf(key2, n1);
                var viewBox = xml[n1..n2];
                viewBox = viewBox.Replace("\"", string.Empty).Replace("'", string.Empty);

                if (!string.IsNullOrEmpty(viewBox))
                {
                    string[] arr = viewBox.Split(' ');
                    // Only exactly four space-separated parts are used; a part that fails to parse
                    // becomes 0.
                    if (arr.Length == 4)
                    {
                        float.TryParse(arr[0], out var left);
                        float.TryParse(arr[1], out var top);
                        float.TryParse(arr[2], out var width);
                        float.TryParse(arr[3], out var height);
                        sdoc.ViewBox = new SvgViewBox(left, top, width, height);
                    }
                }
            }

            // Without a parent nothing is rendered, so a control not yet placed on a form keeps
            // its current Image.
            if (Parent == null)
                return;

            // A zero or negative size falls back to 28 pixels on that side.
            sdoc.Width = Width <= 0 ? 28 : Width;
            sdoc.Height = Height <= 0 ? 28 : Height;

            using Bitmap sbmp = sdoc.Draw();

            // The rendered bitmap is round-tripped through PNG bytes to produce the Image that is
            // shown; it is copied, as an image read from a stream needs the stream while it lives.
            using (var ms = new MemoryStream())
            {
                sbmp.Save(ms, ImageFormat.Png);//将图像以指定的格式保存到缓存内存中
                using var png = Image.FromStream(ms);
                img = new Bitmap(png);
            }

            // The new image is assigned before the old one is disposed, so the control is not left
            // showing a disposed image.
            var old = Image;
            Image = img;
            old?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Name = "UPicControl";
            ResumeLayout(false);
        }
    }
}
