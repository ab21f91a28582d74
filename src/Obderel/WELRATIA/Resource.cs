using System.Text;

namespace Obderel.WELRATIA
{
    /// <summary>
    /// 图标（SVG）。The art is missing: each icon is the same blank placeholder, in an array of its own.
    /// </summary>
    public static class Resource
    {
        private const string Blank =
            "<svg width=\"28px\" height=\"28px\" viewBox=\"0 0 28 28\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\"></svg>";

        public static byte[] Exit { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Refresh { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Refresh_H { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Stop { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Stop_H { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Setting1 { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Setting_H { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Microphone { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] MicrophonH { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Microphone_D { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] MicrophonD_H { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Volume_D { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Volume_D_H { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Volume_33 { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Volume_33_D { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Volume_66 { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Volume_66_D { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Volume_99 { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Volume_99_D { get; } = Encoding.UTF8.GetBytes(Blank);
        public static byte[] Volume_Error { get; } = Encoding.UTF8.GetBytes(Blank);
    }
}
