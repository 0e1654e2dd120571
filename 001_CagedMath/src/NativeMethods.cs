#if WINDOWS
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Xna.Framework;

namespace CagedMath
{
    /// <summary>
    /// Loads a Windows cursor from a file through user32.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr LoadCursorFromFile(
           String path);

        public static Cursor LoadCustomCursor(string path)
        {
            // A zero handle means the load failed. Win32Exception then picks up the last error,
            // which is recorded because SetLastError is true.
            IntPtr hCurs = LoadCursorFromFile(path);
            if (hCurs == IntPtr.Zero)
                throw new Win32Exception();
            var curs = new Cursor(hCurs);
            // Setting the private ownHandle field makes the Cursor treat the native handle as its
            // own, so disposing it releases the handle. This depends on the Windows Forms field
            // name.
            var fi = typeof(Cursor).GetField("ownHandle",
               BindingFlags.NonPublic | BindingFlags.Instance);
            fi.SetValue(curs, true);
            return curs;
        }
    }
}
#endif
