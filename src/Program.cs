/*
 * Starts the Windows Forms app once per user session and shows any failure from the main form in a
 * dialog instead of crashing.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace TheWay
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            bool created;
            // The named mutex is held until the using block ends, so a second launch gets created
            // as false and stops.
            using (new Mutex(true, @"Local\Veltarel.TheWay.Alpha", out created))
            {
                if (!created) { MessageBox.Show("The Way is already open. Return to that window."); return; }
                try { Application.Run(new MainForm()); }
                catch (Exception x) { MessageBox.Show("The Way could not open. Your existing saves have not been replaced.\n\n" + x.Message, "The Way", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            }
        }
    }
}
