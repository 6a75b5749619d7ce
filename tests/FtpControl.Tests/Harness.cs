using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Target;
using Xunit;
using ZenteRex;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FtpControl.Tests
{
    /// <summary>
    /// A form holding one FtpControl on a UI thread with a running message loop, as the example
    /// host joins it, and the target stand-in on 127.0.0.1 serving a temporary folder with the
    /// drives C and D. Actions are posted to the UI thread, so a test can answer the dialogs.
    /// </summary>
    sealed class Harness : IDisposable
    {
        public const string SettingsKey = @"Software\Aldario\ZenteRex";
        static readonly Form dispatcher = StartUiThread();

        public readonly string Root = Path.Combine(Path.GetTempPath(), "ftpcontrol-" + Guid.NewGuid().ToString("N"));
        public readonly string Remote, Local;
        public readonly TargetServer Target;
        public Form Form;
        public ZenteRex.FtpControl Ftp;
        /// <summary>
        /// Every final MyEvent state of the control, in order.
        /// </summary>
        public readonly List<int> Results = new List<int>();

        public Harness(uint? password = null)
        {
            Remote = Directory.CreateDirectory(Path.Combine(Root, "target", "C")).FullName;
            Directory.CreateDirectory(Path.Combine(Root, "target", "D"));
            Local = Directory.CreateDirectory(Path.Combine(Root, "local")).FullName;
            Target = new TargetServer(Path.Combine(Root, "target"), 0, password);
            Target.Start();
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            Open();
        }

        public string Host { get { return "127.0.0.1:" + Target.Port; } }

        /// <summary>
        /// Shows a new form with a new control, as a new start of the host.
        /// </summary>
        public void Open()
        {
            Ui(() =>
            {
                Close();
                Ftp = new ZenteRex.FtpControl { Dock = DockStyle.Fill };
                Ftp.MyEvent += (sender, e) =>
                {
                    if (e.State >= 0 || e.State == -3)
                    {
                        Results.Add(e.State);
                    }
                };
                Form = new Form { ClientSize = Ftp.Size };
                Form.Controls.Add(Ftp);
                Form.Show();
            });
        }

        void Close()
        {
            foreach (Form dialog in Application.OpenForms.OfType<InputBox1>().Concat<Form>(Application.OpenForms.OfType<CommandBox>()).ToArray())
            {
                dialog.DialogResult = DialogResult.Cancel; // left open by a failed test
            }
            if (Ftp != null)
            {
                Ftp.Dispose();
                Form.Dispose();
            }
        }

        public void Dispose()
        {
            Ui(Close);
            Target.Stop();
            Directory.Delete(Root, true);
        }

        static Form StartUiThread()
        {
            Form form = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                form = new Form();
                IntPtr handle = form.Handle;
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return form;
        }

        public static T Ui<T>(Func<T> f)
        {
            return (T)dispatcher.Invoke(f);
        }

        public static void Ui(Action a)
        {
            dispatcher.Invoke(a);
        }

        /// <summary>
        /// Runs a user action without waiting for it, since it may open a modal dialog.
        /// </summary>
        public static void Post(Action a)
        {
            dispatcher.BeginInvoke(a);
        }

        public T Get<T>(string name) where T : Control
        {
            return (T)Ftp.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// True when no request is running.
        /// </summary>
        public bool Idle()
        {
            return (int)typeof(ZenteRex.FtpControl).GetField("StateMachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ftp) == 0;
        }

        public string Text(string name)
        {
            return Ui(() => Get<Control>(name).Text);
        }

        public void Click(string name)
        {
            Post(() => Get<Button>(name).PerformClick());
        }

        /// <summary>
        /// Raises a protected event method such as OnClick or OnKeyUp of a control.
        /// </summary>
        public void Raise(string name, string method, EventArgs e)
        {
            Post(() => typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<Control>(name), new object[] { e }));
        }

        public static void WaitFor(Func<bool> condition, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!Ui(condition))
            {
                Assert.True(DateTime.Now < end, "timed out waiting");
                Thread.Sleep(20);
            }
        }

        public string[] Nodes(string tree)
        {
            return Ui(() => Get<TreeView>(tree).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
        }

        /// <summary>
        /// The rows of a list view, each "name|size|date".
        /// </summary>
        public string[] Rows(string list)
        {
            return Ui(() => Get<ListView>(list).Items.Cast<ListViewItem>()
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray());
        }

        /// <summary>
        /// Waits for the open dialog of that type, returns its caption and text, fills in the text
        /// box when input is given and presses OK or Cancel.
        /// </summary>
        public static string Answer<T>(string input = null, bool ok = true, Action<T> fill = null) where T : Form
        {
            T dialog = null;
            WaitFor(() => (dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)) != null);
            string shown = Ui(() =>
            {
                string text = dialog.Text + ": " + string.Join(" ", dialog.Controls.OfType<Label>().Select(l => l.Text));
                if (input != null)
                {
                    dialog.Controls.OfType<TextBox>().First().Text = input;
                }
                if (fill != null)
                {
                    fill(dialog);
                }
                dialog.Controls.OfType<Button>().First(b => b.Text == (ok ? "OK" : "Cancel")).PerformClick();
                return text;
            });
            WaitFor(() => !dialog.Visible);
            return shown;
        }

        /// <summary>
        /// Connects to the stand-in and waits for its drive list.
        /// </summary>
        public void Connect(string password = "")
        {
            Ui(() =>
            {
                Get<ComboBox>("combobox_connection").Text = Host;
                Get<TextBox>("textbox_password").Text = password;
            });
            Click("button_connection");
            WaitFor(() => Idle() && Get<TreeView>("treeViewRemote").Nodes.Count == 2);
        }

        /// <summary>
        /// Selects a remote drive and waits until its list holds that many files.
        /// </summary>
        public void SelectDrive(int index, int files)
        {
            Post(() => Get<TreeView>("treeViewRemote").SelectedNode = Get<TreeView>("treeViewRemote").Nodes[index]);
            WaitFor(() => Idle() && Get<ListView>("listView_remote").Items.Count == files);
        }

        public void SelectRemoteFile(string name)
        {
            Ui(() => Get<ListView>("listView_remote").Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true);
        }

        /// <summary>
        /// Walks the local tree from the drive "/" down to the folder, expanding each node, and
        /// selects it.
        /// </summary>
        public void SelectLocalFolder(string path)
        {
            Ui(() =>
            {
                TreeNode node = Get<TreeView>("treeViewLocal").Nodes.Cast<TreeNode>().First(n => n.Text == "/");
                foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    node.Expand();
                    node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
                }
                Get<TreeView>("treeViewLocal").SelectedNode = node;
            });
        }

        public void SelectLocalFile(string name)
        {
            Ui(() => Get<ListView>("listView_local").Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true);
            Raise("listView_local", "OnClick", EventArgs.Empty);
        }

        /// <summary>
        /// Runs a command file in batch mode and waits for the final MyEvent state.
        /// </summary>
        public int RunBatch(string commands, string host = null)
        {
            string file = Path.Combine(Root, "commands.txt");
            File.WriteAllText(file, commands);
            Results.Clear();
            Post(() =>
            {
                if (host != null)
                {
                    Ftp.SetHost(host);
                }
                Ftp.StartAutoMode(file);
            });
            WaitFor(() => Results.Count > 0, 20000);
            return Results[0];
        }
    }
}
