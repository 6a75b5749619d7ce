/*
 * Exercises each feature of the control end to end: connecting, serial port selection, browsing
 * both sides, copying files both ways with their dates, deleting, renaming, commands, saved hosts,
 * the info box, command files, keepalive and the conversion helpers. Each test builds a Harness,
 * which runs the control on its UI thread against a TargetServer serving drives C and D from a
 * temporary folder. Files are prepared in Remote (drive C) or Local, the control is driven by
 * clicks, raised key events and dialog answers, and WaitFor polls until the control is idle and
 * its lists show the expected rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using ZenteRex;

namespace FtpControl.Tests
{
    /// <summary>
    /// One test for each feature of the control, run against the target stand-in.
    /// </summary>
    public class FeatureTests
    {
        /// <summary>
        /// The seconds are even because FAT times store seconds in 2-second steps. 2024-03-15
        /// 13:45:30 encodes as date (44&lt;&lt;9)|(3&lt;&lt;5)|15 = 22639 and time
        /// (13&lt;&lt;11)|(45&lt;&lt;5)|15 = 28079, and a stamp one second later stores the same
        /// values.
        /// </summary>
        static readonly DateTime Stamp = new DateTime(2024, 3, 15, 13, 45, 30);

        [Fact]
        public void Connects_over_udp_with_login_lists_the_drives_and_disconnects()
        {
            using (Harness h = new Harness(password: 1234))
            {
                // The password is given as hex text; 0x4D2 is 1234, the password the target was
                // built with.
                h.Connect("0x4D2");
                Assert.Equal(new[] { "C:\\", "D:\\" }, h.Nodes("treeViewRemote"));
                Assert.Equal("DISCONNECT", h.Text("button_connection"));

                h.Click("button_connection");
                Harness.WaitFor(() => h.Get<Button>("button_connection").Text == "CONNECT");
                Assert.Empty(h.Nodes("treeViewRemote"));

                // closing the host disposes the control, and with it the tick timer
                Harness.Ui(() => h.Form.Close());
                // The control keeps its tick timer in the private field timer2, read by
                // reflection. A disposed Threading.Timer throws ObjectDisposedException from
                // Change, which shows the close reached it.
                System.Threading.Timer timer = (System.Threading.Timer)typeof(ZenteRex.FtpControl).GetField("timer2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(h.Ftp);
                Assert.Throws<ObjectDisposedException>(() => timer.Change(0, 10));
            }
        }

        [Fact]
        public void Serial_port_is_filled_from_the_coms_box_and_a_missing_port_is_reported()
        {
            using (Harness h = new Harness())
            {
                Harness.Ui(() =>
                {
                    // Choosing a port from cb_coms_available replaces the port part of the
                    // connection text and keeps the baud rate, so com1:9600 becomes COM97:9600.
                    h.Get<ComboBox>("combobox_connection").Text = "com1:9600";
                    h.Get<ComboBox>("cb_coms_available").Items.Add("COM97");
                    h.Get<ComboBox>("cb_coms_available").SelectedIndex = 0;
                });
                Assert.Equal("COM97:9600", h.Text("combobox_connection"));

                Harness.Ui(() => h.Get<ComboBox>("combobox_connection").Text = "");
                // Clearing the selection first makes the next SelectedIndex = 0 a real change.
                // With empty connection text, the baud rate comes out as 38400.
                Harness.Ui(() => h.Get<ComboBox>("cb_coms_available").SelectedIndex = -1);
                Harness.Ui(() => h.Get<ComboBox>("cb_coms_available").SelectedIndex = 0);
                Assert.Equal("COM97:38400", h.Text("combobox_connection"));

                // COM97 does not exist, so connecting fails with the fatal message and the button
                // keeps its Connect caption.
                h.Click("button_connection");
                Assert.Equal("FATAL ERROR: Communication channel not available", Harness.Answer<InputBox1>());
                Assert.Equal("Connect", h.Text("button_connection"));
            }
        }

        [Fact]
        public void Browses_a_target_drive_with_mask_refresh_and_access_level()
        {
            using (Harness h = new Harness())
            {
                // a.txt holds 5 bytes and b.bin 1536, so drive C lists 2 files of 1541 bytes. The
                // read-only flag on b.bin shows as Access:1.
                File.WriteAllText(Path.Combine(h.Remote, "a.txt"), "12345");
                File.WriteAllBytes(Path.Combine(h.Remote, "b.bin"), new byte[1536]);
                File.SetLastWriteTime(Path.Combine(h.Remote, "a.txt"), Stamp);
                new FileInfo(Path.Combine(h.Remote, "b.bin")).IsReadOnly = true;
                h.Connect();

                h.SelectDrive(0, 2);
                Assert.Equal("a.txt|5 B|" + Stamp, h.Rows("listView_remote")[0]);
                Assert.Equal("Files: 2\nBytes: 1541 B", h.Text("label_remote_files"));
                h.SelectRemoteFile("b.bin");
                Assert.Equal("Access:1", h.Text("LabelRemoteAccess"));
                Assert.Equal("C:\\b.bin", h.Text("label_remote"));

                Harness.Ui(() => h.Get<TextBox>("textBoxRemoteMask").Text = "*.txt");
                // Enter in the mask box reapplies the mask, leaving only a.txt. The mask stays in
                // force, so after the refresh the list holds a.txt and the new c.txt.
                h.Raise("textBoxRemoteMask", "OnKeyPress", new KeyPressEventArgs('\r'));
                Harness.WaitFor(() => h.Idle() && h.Get<ListView>("listView_remote").Items.Count == 1);

                File.WriteAllText(Path.Combine(h.Remote, "c.txt"), "1");
                h.Click("button_remote_refresh");
                Harness.WaitFor(() => h.Idle() && h.Get<ListView>("listView_remote").Items.Count == 2);
                Assert.Equal("c.txt", h.Rows("listView_remote")[1].Split('|')[0]);
            }
        }

        [Fact]
        public void Browses_this_computer_with_mask_and_scaled_sizes()
        {
            using (Harness h = new Harness())
            {
                File.WriteAllBytes(Path.Combine(h.Local, "big.bin"), new byte[1536]);
                File.WriteAllText(Path.Combine(h.Local, "note.txt"), "x");
                Directory.CreateDirectory(Path.Combine(h.Local, "sub"));
                h.Connect(); // the local buttons and mask work while connected

                h.SelectLocalFolder(h.Local);
                // The local label shows the folder behind "/" with backslashes as separators and a
                // trailing backslash.
                Assert.Equal("/" + h.Local.Substring(1).Replace('/', '\\') + "\\", h.Text("label_local"));
                // The date column is cut off after the last '|', and rows are sorted because their
                // order is not fixed. The folder sub appears in the tree but not among the file
                // rows.
                Assert.Equal(new[] { "big.bin|1536 B", "note.txt|1 B" }, h.Rows("listView_local").Select(r => r.Substring(0, r.LastIndexOf('|'))).OrderBy(r => r));
                Harness.Ui(() => h.Get<TreeView>("treeViewLocal").SelectedNode.Expand());
                Assert.Equal(new[] { "sub" }, Harness.Ui(() => h.Get<TreeView>("treeViewLocal").SelectedNode.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));

                // In KiB mode, 1536 bytes show as 1536/1024 = 1.50 K. In MiB mode, 1536/1048576 ≈
                // 0.0015 shows as 0.00 M with two decimals.
                Harness.Ui(() => h.Get<RadioButton>("radioButtonKiBytes").Checked = true);
                Harness.Ui(() => h.Get<TextBox>("textBoxLocalMask").Text = "*.bin");
                h.Click("button_local_refresh");
                Harness.WaitFor(() => h.Rows("listView_local").Length == 1);
                Assert.StartsWith("big.bin|1.50 K|", h.Rows("listView_local")[0]);

                Harness.Ui(() => h.Get<RadioButton>("radioButtonMiBytes").Checked = true);
                h.Raise("textBoxLocalMask", "OnKeyPress", new KeyPressEventArgs('\r'));
                Harness.WaitFor(() => h.Rows("listView_local")[0].StartsWith("big.bin|0.00 M|"));
            }
        }

        [Fact]
        public void Copies_a_target_file_to_this_computer_with_the_target_date()
        {
            using (Harness h = new Harness())
            {
                // 5000 bytes of i*7 wrapped to a byte, so the copy is longer than one small block
                // and has no repeating run of equal bytes.
                byte[] data = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(Path.Combine(h.Remote, "data.bin"), data);
                File.SetLastWriteTime(Path.Combine(h.Remote, "data.bin"), Stamp);
                h.Connect();
                h.SelectDrive(0, 1);
                h.SelectLocalFolder(h.Local);
                h.SelectRemoteFile("data.bin");

                // button_remote_transfer copies the selected target file into the selected local
                // folder, and the copy takes the target's date.
                h.Click("button_remote_transfer");
                Harness.WaitFor(() => h.Idle() && h.Rows("listView_local").Length == 1);
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(h.Local, "data.bin")));
                Assert.Equal(Stamp, File.GetLastWriteTime(Path.Combine(h.Local, "data.bin")));
            }
        }

        [Fact]
        public void Copies_a_local_file_to_the_target_with_its_date_and_lists_it()
        {
            using (Harness h = new Harness())
            {
                byte[] data = Enumerable.Range(0, 3000).Select(i => (byte)(i * 3)).ToArray();
                File.WriteAllBytes(Path.Combine(h.Local, "up.bin"), data);
                // The local date is Stamp plus one second, yet the target keeps Stamp, because the
                // FAT date it is stored in has 2-second resolution.
                File.SetLastWriteTime(Path.Combine(h.Local, "up.bin"), Stamp.AddSeconds(1));
                h.Connect();
                h.SelectDrive(0, 0);
                h.SelectLocalFolder(h.Local);
                h.SelectLocalFile("up.bin");

                h.Click("button_local_transfer");
                Harness.WaitFor(() => h.Idle() && h.Get<ListView>("listView_remote").Items.Count == 1);
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(h.Remote, "up.bin")));
                Assert.Equal(Stamp, File.GetLastWriteTime(Path.Combine(h.Remote, "up.bin")));
                Assert.Equal("up.bin|3000 B|" + Stamp, h.Rows("listView_remote")[0]);
            }
        }

        [Fact]
        public void Deletes_a_target_file_only_after_confirmation()
        {
            using (Harness h = new Harness())
            {
                File.WriteAllText(Path.Combine(h.Remote, "old.txt"), "x");
                h.Connect();
                h.SelectDrive(0, 1);
                h.SelectRemoteFile("old.txt");

                // The Delete key asks first, and Cancel leaves the file in place. The button then
                // asks again, and OK deletes it.
                h.Raise("listView_remote", "OnKeyUp", new KeyEventArgs(Keys.Delete));
                Assert.Equal("C:\\old.txt: Delete remote file ?", Harness.Answer<InputBox1>(ok: false));
                Assert.True(File.Exists(Path.Combine(h.Remote, "old.txt")));

                h.Click("button_remote_delete");
                Harness.Answer<InputBox1>();
                Harness.WaitFor(() => h.Idle() && h.Get<ListView>("listView_remote").Items.Count == 0);
                Assert.False(File.Exists(Path.Combine(h.Remote, "old.txt")));
            }
        }

        [Fact]
        public void Renames_a_target_file_through_the_input_dialog()
        {
            using (Harness h = new Harness())
            {
                File.WriteAllText(Path.Combine(h.Remote, "old.txt"), "content");
                h.Connect();
                h.SelectDrive(0, 1);
                h.SelectRemoteFile("old.txt");

                // Insert opens the rename dialog with the current name filled in. The new name is
                // typed over it before OK.
                h.Raise("listView_remote", "OnKeyUp", new KeyEventArgs(Keys.Insert));
                string shown = null;
                Harness.Answer<InputBox1>(fill: d =>
                {
                    shown = d.Controls.OfType<TextBox>().First().Text;
                    d.Controls.OfType<TextBox>().First().Text = "new.txt";
                });
                Assert.Equal("old.txt", shown);
                Harness.WaitFor(() => h.Idle() && h.Rows("listView_remote").Length == 1 && h.Rows("listView_remote")[0].StartsWith("new.txt|"));
                Assert.Equal("content", File.ReadAllText(Path.Combine(h.Remote, "new.txt")));
                Assert.False(File.Exists(Path.Combine(h.Remote, "old.txt")));
            }
        }

        [Fact]
        public void Sends_a_command_and_shows_its_result()
        {
            using (Harness h = new Harness())
            {
                h.Connect();
                h.Click("ButtonRemoteCommand");
                // Command entry 5 is sent with its argument in hex or decimal text. The first call
                // returns 0, and the second returns 42, the value sent with the first.
                Harness.Answer<CommandBox>(fill: d => { d.comboBoxCommands.SelectedIndex = 5; d.textBox1.Text = "0x2A"; });
                Assert.Equal("RESULT: 0", Harness.Answer<InputBox1>());

                h.Click("ButtonRemoteCommand");
                Harness.Answer<CommandBox>(fill: d => { d.comboBoxCommands.SelectedIndex = 5; d.textBox1.Text = "7"; });
                Assert.Equal("RESULT: 42", Harness.Answer<InputBox1>());
            }
        }

        [Fact]
        public void Restores_nine_saved_hosts_newest_first_and_the_last_local_folder()
        {
            using (Harness h = new Harness())
            {
                // Nine hosts are saved under Host0 to Host8 before the control reads the settings,
                // so reopening shows old0 as the current host.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Harness.SettingsKey))
                {
                    for (int i = 0; i < 9; i++)
                    {
                        key.SetValue("Host" + i, "old" + i + ":8002");
                    }
                }
                h.Open();
                Assert.Equal("old0:8002", h.Text("combobox_connection"));
                h.SelectLocalFolder(h.Local);
                h.Connect();

                // Reopening after a connect puts the connected host first and keeps nine entries,
                // so old8 drops off. The last selected local folder is restored as well.
                h.Open();
                string[] hosts = Harness.Ui(() => h.Get<ComboBox>("combobox_connection").Items.Cast<string>().ToArray());
                Assert.Equal(new[] { h.Host }.Concat(Enumerable.Range(0, 8).Select(i => "old" + i + ":8002")), hosts);
                Assert.Equal("local", Harness.Ui(() => h.Get<TreeView>("treeViewLocal").SelectedNode.Text));
                Assert.EndsWith("local\\", h.Text("label_local"));

                Harness.Ui(() => h.Get<ComboBox>("combobox_connection").Text = "old3:8002");
                // buttonRemoveHost removes the host currently in the connection text, leaving 8
                // entries.
                h.Click("buttonRemoveHost");
                Harness.WaitFor(() => h.Get<ComboBox>("combobox_connection").Items.Count == 8);
                Assert.DoesNotContain("old3:8002", Harness.Ui(() => h.Get<ComboBox>("combobox_connection").Items.Cast<string>().ToArray()));
            }
        }

        [Fact]
        public void Info_shows_title_version_and_copyright()
        {
            using (Harness h = new Harness())
            {
                h.Click("buttonInfo");
                string version = typeof(ZenteRex.FtpControl).Assembly.GetName().Version.ToString();
                Assert.Equal("INFO: FtpControl\n" + version + "\nCopyright (c) the FtpControl developers", Harness.Answer<InputBox1>());
            }
        }

        [Fact]
        public void Runs_a_command_file_with_the_host_set_from_outside()
        {
            using (Harness h = new Harness())
            {
                File.WriteAllText(Path.Combine(h.Remote, "get.txt"), "from target");
                File.SetLastWriteTime(Path.Combine(h.Remote, "get.txt"), Stamp);
                File.WriteAllText(Path.Combine(h.Remote, "gone.txt"), "x");
                File.WriteAllText(Path.Combine(h.Local, "put.txt"), "from here");
                // Lines starting with ';', remarks after ';' and empty lines are skipped. The host
                // is set from outside through SetHost, so the file's nohost.invalid line does not
                // stop the run. The download line sends put.txt to the target and the upload line
                // fetches get.txt with its date, and the run ends disconnected.
                string script = "; a remark\n" +
                    "host, nohost.invalid\n" +
                    "resultfile, " + h.Root + "\\result.txt\n" +
                    "timeout, 300\n" +
                    "delay, 50\n" +
                    "command, 5, 42\n" +
                    "download, " + h.Local + "/put.txt, C:\\put.txt\n" +
                    "upload, C:\\get.txt, " + h.Local + "/get.txt ; remark\n" +
                    "\n" +
                    "delete, x, C:\\gone.txt\n";

                Assert.Equal(0, h.RunBatch(script, h.Host));
                Assert.Equal(new[] { "0", "done" }, File.ReadAllLines(Path.Combine(h.Root, "result.txt")));
                Assert.Equal("from here", File.ReadAllText(Path.Combine(h.Remote, "put.txt")));
                Assert.Equal("from target", File.ReadAllText(Path.Combine(h.Local, "get.txt")));
                Assert.Equal(Stamp, File.GetLastWriteTime(Path.Combine(h.Local, "get.txt")));
                Assert.False(File.Exists(Path.Combine(h.Remote, "gone.txt")));
                Assert.Equal("CONNECT", h.Text("button_connection"));
            }
        }

        [Fact]
        public void Sends_a_keepalive_about_every_five_seconds_on_an_idle_link()
        {
            using (Harness h = new Harness())
            {
                h.Connect();
                // The frame counters are read on the UI thread. No frame goes out in the first 4
                // seconds, then within about 6 more seconds exactly one is sent and one answer
                // received.
                int sent = Harness.Ui(() => h.Ftp.TxFrameCnt);
                int received = Harness.Ui(() => h.Ftp.RxFrameCnt);
                System.Threading.Thread.Sleep(4000);
                Assert.Equal(sent, Harness.Ui(() => h.Ftp.TxFrameCnt));

                Harness.WaitFor(() => h.Ftp.RxFrameCnt == received + 1, 6000);
                Assert.Equal(sent + 1, Harness.Ui(() => h.Ftp.TxFrameCnt));
            }
        }

        [Fact]
        public void Converts_fat_dates_and_number_texts()
        {
            using (Harness h = new Harness())
            {
                Assert.Equal(Stamp, h.Ftp.FromFatDT(22639, 28079));
                ushort date = 0, time = 0;
                h.Ftp.ToFatDT(Stamp.AddSeconds(1), ref date, ref time);
                Assert.Equal(new[] { 22639, 28079 }, new int[] { date, time });

                // Hex may be written with an h suffix, 0x prefix or 16# prefix, and decimal with
                // surrounding spaces. Empty or unparsable text gives 0.
                Assert.Equal(new[] { 26, 26, 26, 26, 0, 0 }, new[] { "1Ah", "0x1A", "16#1A", " 26 ", "", "zz" }
                    .Select(ZenteRex.FtpControl.AldarioHexOrIntStringToInt));
            }
        }
    }
}
