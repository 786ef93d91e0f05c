using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media;
using WiFiExplorer.Extensions;

namespace WiFiExplorer
{
    /// <summary>
    /// The small icon Windows shows for files of an extension (that of the program the extension
    /// is associated with), as an image for a menu item's Icon.
    /// </summary>
    public class AssociatedIconHelper
    {
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Icons by extension, so the shell is asked once per extension. Null where it has none.
        /// </summary>
        private readonly Dictionary<string, ImageSource?> icons = new Dictionary<string, ImageSource?>(StringComparer.OrdinalIgnoreCase);

        public static AssociatedIconHelper SharedHelper { get; } = new AssociatedIconHelper();

        /// <summary>
        /// A new Image each call, since an element can sit in only one menu item; null when the
        /// extension has no icon.
        /// </summary>
        public Image? GetIconImageForExtension(string extension)
        {
            if (!this.icons.TryGetValue(extension, out ImageSource? source))
            {
                source = LoadIcon(extension);
                this.icons[extension] = source;
            }

            return source == null ? null : new Image { Source = source, Width = 16, Height = 16 };
        }

        private static ImageSource? LoadIcon(string extension)
        {
            // With SHGFI_USEFILEATTRIBUTES the shell answers for the name alone; no file is read.
            SHFILEINFO info = new SHFILEINFO();
            SHGetFileInfo("file" + extension, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES);
            if (info.hIcon == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                return System.Drawing.Icon.FromHandle(info.hIcon).ToImageSource();
            }
            finally
            {
                DestroyIcon(info.hIcon);
            }
        }
    }
}
