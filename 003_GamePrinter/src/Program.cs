/*
 * Runs MainForm as the Windows Forms application on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace GamePrinter {
    internal static class Program {
        [STAThread]
        private static void Main() {
            Application.Run(new MainForm());
        }
    }
}
