/*
 * Hosts an FtpControl in a window; given a command file, it runs it unattended and exits with the
 * first event State that is non-negative or -3.
 */
using System;
using System.Windows.Forms;
using ZenteRex;

namespace Example
{
    static class Program
    {
        /// <summary>
        /// Without arguments: the interactive window. With "commandfile [host]": runs the command
        /// file and exits with its result.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "FtpControl example";
            FtpControl ftp = new FtpControl();
            form.ClientSize = ftp.Size;
            ftp.Dock = DockStyle.Fill;
            form.Controls.Add(ftp);
            form.FormClosing += (sender, e) => ftp.Dispose();
            int? result = null;
            if (args.Length > 0)
            {
                if (args.Length > 1)
                {
                    ftp.SetHost(args[1]);
                }
                ftp.MyEvent += (sender, e) =>
                {
                    // Only the first such state counts; other negative states keep the window
                    // open.
                    if (result == null && (e.State >= 0 || e.State == -3))
                    {
                        result = e.State;
                        form.BeginInvoke(new Action(form.Close));
                    }
                };
                // Starting in Shown ensures the form has a handle, which BeginInvoke needs.
                form.Shown += (sender, e) => ftp.StartAutoMode(args[0]);
            }
            Application.Run(form);
            // Also 0 when the window closes before any such state.
            return result ?? 0;
        }
    }
}
