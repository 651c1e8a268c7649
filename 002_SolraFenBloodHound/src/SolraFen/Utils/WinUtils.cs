using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SolraFen.Utils
{
    /// <summary>
    /// Window and drawing helpers. Calls into the Windows API are made only on Windows; where the
    /// platform has no such call (Mono on Linux) they do nothing, or the nearest managed
    /// equivalent is used.
    /// </summary>
    public static class WinUtils
    {
        private const int WM_SETREDRAW = 0x000B;

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Stops a window drawing until <see cref="UnlockWindowUpdate"/>. Windows allows one locked
        /// window at a time. Does nothing where the platform has no window locking.
        /// </summary>
        public static void LockWindowUpdate(Control control)
        {
            if (!IsWindows || control == null || !control.IsHandleCreated)
                return;
            NativeMethods.LockWindowUpdate(control.Handle);
        }

        /// <summary>
        /// Lets the window locked by <see cref="LockWindowUpdate"/> draw again. Does nothing where
        /// the platform has no window locking.
        /// </summary>
        public static void UnlockWindowUpdate(Control control)
        {
            if (!IsWindows)
                return;
            NativeMethods.LockWindowUpdate(IntPtr.Zero);
        }

        /// <summary>
        /// Turns a control's drawing off or back on. Turning it on repaints the control and its
        /// children. Where the platform cannot hold drawing, only the repaint is done.
        /// </summary>
        public static void EnableRepaint(this Control control, bool bEnable)
        {
            if (control == null)
                return;
            if (IsWindows && control.IsHandleCreated)
                NativeMethods.SendMessage(control.Handle, WM_SETREDRAW, bEnable ? new IntPtr(1) : IntPtr.Zero, IntPtr.Zero);
            if (bEnable)
                control.Invalidate(true);
        }

        /// <summary>
        /// Mixes two colours channel by channel (alpha included): <paramref name="amount"/> of
        /// <paramref name="color1"/> with the rest of <paramref name="color2"/>. The amount is
        /// kept within 0 (all color2) and 1 (all color1).
        /// </summary>
        public static Color Blend(Color color1, Color color2, double amount)
        {
            double dAmount = double.IsNaN(amount) ? 0.0 : Math.Max(0.0, Math.Min(1.0, amount));
            return Color.FromArgb(
                BlendChannel(color1.A, color2.A, dAmount),
                BlendChannel(color1.R, color2.R, dAmount),
                BlendChannel(color1.G, color2.G, dAmount),
                BlendChannel(color1.B, color2.B, dAmount));
        }

        /// <summary>
        /// The point of <paramref name="rect"/>, edges included, nearest to <paramref name="pt"/>:
        /// the point itself when it lies inside.
        /// </summary>
        public static Point ClosestPointTo(Rectangle rect, Point pt)
        {
            return new Point(
                Math.Max(rect.Left, Math.Min(rect.Right, pt.X)),
                Math.Max(rect.Top, Math.Min(rect.Bottom, pt.Y)));
        }

        /// <summary>
        /// Makes a cursor showing <paramref name="bitmap"/>, with its hot spot at
        /// (<paramref name="hotX"/>, <paramref name="hotY"/>). Falls back to the default cursor if
        /// the platform cannot make one.
        /// </summary>
        public static Cursor CursorFromEmbeddedResource(Bitmap bitmap, int hotX, int hotY)
        {
            if (bitmap == null)
                return Cursors.Default;
            int iHotX = Math.Max(0, Math.Min(bitmap.Width - 1, hotX));
            int iHotY = Math.Max(0, Math.Min(bitmap.Height - 1, hotY));
            try
            {
                if (IsWindows)
                    return CursorFromIcon(bitmap, iHotX, iHotY);
                // Elsewhere a cursor file is built in memory and loaded like one read from disk.
                using (MemoryStream stream = CursorFile(bitmap, iHotX, iHotY))
                {
                    return new Cursor(stream);
                }
            }
            catch (Exception)
            {
                return Cursors.Default;
            }
        }

        private static int BlendChannel(byte b1, byte b2, double dAmount)
        {
            return (int)Math.Round(b1 * dAmount + b2 * (1.0 - dAmount));
        }

        private static Cursor CursorFromIcon(Bitmap bitmap, int hotX, int hotY)
        {
            IntPtr hIcon = bitmap.GetHicon();
            try
            {
                NativeMethods.ICONINFO info;
                if (!NativeMethods.GetIconInfo(hIcon, out info))
                    return Cursors.Default;
                try
                {
                    info.fIcon = false;
                    info.xHotspot = hotX;
                    info.yHotspot = hotY;
                    IntPtr hCursor = NativeMethods.CreateIconIndirect(ref info);
                    return hCursor == IntPtr.Zero ? Cursors.Default : new Cursor(hCursor);
                }
                finally
                {
                    if (info.hbmColor != IntPtr.Zero)
                        NativeMethods.DeleteObject(info.hbmColor);
                    if (info.hbmMask != IntPtr.Zero)
                        NativeMethods.DeleteObject(info.hbmMask);
                }
            }
            finally
            {
                NativeMethods.DestroyIcon(hIcon);
            }
        }

        /// <summary>
        /// A .cur file holding the bitmap as one 32-bit image with an AND mask taken from its
        /// transparency. Cursor files hold at most 256 by 256 pixels, so a larger bitmap is cut.
        /// </summary>
        private static MemoryStream CursorFile(Bitmap bitmap, int hotX, int hotY)
        {
            int iWidth = Math.Min(256, bitmap.Width);
            int iHeight = Math.Min(256, bitmap.Height);
            int iMaskStride = ((iWidth + 31) / 32) * 4;
            int iColorSize = iWidth * iHeight * 4;
            int iMaskSize = iMaskStride * iHeight;
            int iImageSize = 40 + iColorSize + iMaskSize;

            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);

            // Header: reserved, type 2 (cursor), one image.
            w.Write((short)0);
            w.Write((short)2);
            w.Write((short)1);
            // Directory entry: size (0 stands for 256), no palette, hot spot, data size and offset.
            w.Write((byte)(iWidth == 256 ? 0 : iWidth));
            w.Write((byte)(iHeight == 256 ? 0 : iHeight));
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write((short)hotX);
            w.Write((short)hotY);
            w.Write(iImageSize);
            w.Write(6 + 16);
            // Bitmap header; the height counts the colour rows and the mask rows.
            w.Write(40);
            w.Write(iWidth);
            w.Write(iHeight * 2);
            w.Write((short)1);
            w.Write((short)32);
            w.Write(0);
            w.Write(iColorSize + iMaskSize);
            w.Write(0);
            w.Write(0);
            w.Write(0);
            w.Write(0);

            byte[] mask = new byte[iMaskSize];
            // Rows are stored bottom up.
            for (int y = iHeight - 1; y >= 0; y--)
            {
                for (int x = 0; x < iWidth; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    w.Write(c.B);
                    w.Write(c.G);
                    w.Write(c.R);
                    w.Write(c.A);
                    // A set mask bit leaves the screen showing through.
                    if (c.A < 128)
                    {
                        int iRow = iHeight - 1 - y;
                        mask[iRow * iMaskStride + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
            }
            w.Write(mask);
            w.Flush();
            stream.Position = 0;
            return stream;
        }

        private static class NativeMethods
        {
            [StructLayout(LayoutKind.Sequential)]
            public struct ICONINFO
            {
                [MarshalAs(UnmanagedType.Bool)]
                public bool fIcon;
                public int xHotspot;
                public int yHotspot;
                public IntPtr hbmMask;
                public IntPtr hbmColor;
            }

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool LockWindowUpdate(IntPtr hWndLock);

            [DllImport("user32.dll")]
            public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);

            [DllImport("user32.dll")]
            public static extern IntPtr CreateIconIndirect(ref ICONINFO piconinfo);

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool DestroyIcon(IntPtr hIcon);

            [DllImport("gdi32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool DeleteObject(IntPtr hObject);
        }
    }
}
