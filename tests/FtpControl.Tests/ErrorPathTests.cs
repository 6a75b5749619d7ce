/*
 * Drives the control through failing command files and failing interactive connects, and checks
 * the result number, result file text or message dialog that each failure produces. Each theory
 * row prefixes its script with a result file line and runs it in batch mode through
 * Harness.RunBatch. It then checks the returned state, the first two lines of the result file,
 * that only one final state was raised, and that the control is idle again. A loopback UDP socket
 * plays a target that answers file data with a reshaped reply, and the interactive test answers
 * each error dialog in turn.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using ZenteRex;

namespace FtpControl.Tests
{
    /// <summary>
    /// The error paths that the control checks, each with its message or batch result. The
    /// stand-in asks for the password 1 here.
    /// </summary>
    public class ErrorPathTests
    {
        /// <summary>
        /// Placeholders {host}, {local} and {closed} are filled in per run. As FeatureTests shows,
        /// "upload" copies from the target to this computer and "download" the other way, so a
        /// missing C:\ file fails as a remote file error (26) and a missing local file as a local
        /// file error (22). In the last row, ignoreerror 1 lets the run pass the failed upload, and
        /// only the unparsable delay value ends it with 23.
        /// </summary>
        [Theory]
        [InlineData("host, nohost.invalid\n", 21, "host not available")]
        [InlineData("host, {host}\ntimeout, abc\n", 23, "command file syntax error")]
        [InlineData("host, 127.0.0.1:abc\n", 23, "command file syntax error")]
        [InlineData("host, {host}\ncommand, 3, 1\nhost, {host}\nupload, C:\\x.txt, {local}/x.txt\n", 21, "host not available")]
        [InlineData("host, {host}\ncommand, 3, 1\nupload, C:\\missing.txt, {local}/x.txt\n", 26, "remote file error")]
        [InlineData("host, {host}\ncommand, 3, 1\ndownload, {local}/missing.txt, C:\\x.txt\n", 22, "local file error")]
        [InlineData("host, 127.0.0.1:{closed}\ntimeout, 50\n", 20, "no answer (timeout)")]
        [InlineData("host, {host}\ncommand, 3, 1\nignoreerror, 1\nupload, C:\\missing.txt, {local}/x.txt\nignoreerror, 0\ndelay, x\n", 23, "command file syntax error")]
        public void A_failed_command_file_ends_with_its_result_number_and_text(string script, int result, string text)
        {
            // The target accepts password 1, so "command, 3, 1" in the scripts logs in before any
            // transfer.
            using (Harness h = new Harness(password: 1))
            {
                File.WriteAllText(Path.Combine(h.Remote, "x.txt"), "x");
                // The result file line comes first so that even a failing host line (first row)
                // still writes result.txt under Root.
                script = "resultfile, " + h.Root + "\\result.txt\n" +
                    script.Replace("{host}", h.Host).Replace("{local}", h.Local).Replace("{closed}", ClosedPort().ToString());
                Assert.Equal(result, h.RunBatch(script));
                // Only the first two lines are compared, since some results may add further lines
                // (the offset test below gets a third).
                Assert.Equal(new[] { result.ToString(), text }, File.ReadAllLines(Path.Combine(h.Root, "result.txt")).Take(2));
                Thread.Sleep(300); // the script has ended: no later line changes the result
                // A single entry proves the failure raised one final state and nothing after it
                // reported another.
                Assert.Equal(new[] { result }, Harness.Ui(() => h.Results.ToArray()));
                Assert.True(Harness.Ui(() => h.Idle()));
            }
        }

        /// <summary>
        /// A missing command file fails at once with 22. Exit then ends the run with -3, before the
        /// delete line, and the result file is never written.
        /// </summary>
        [Fact]
        public void An_unreadable_command_file_gives_22_and_exit_ends_inactive_without_a_result()
        {
            using (Harness h = new Harness())
            {
                // StartAutoMode runs on the UI thread here, and the 22 has already arrived in
                // Results by the time Invoke returns.
                Harness.Ui(() => h.Ftp.StartAutoMode(Path.Combine(h.Root, "missing.txt")));
                Assert.Equal(new[] { 22 }, Harness.Ui(() => h.Results.ToArray()));

                Assert.Equal(-3, h.RunBatch("resultfile, " + h.Root + "\\result.txt\nhost, " + h.Host + "\nexit\ndelete, x, C:\\x.txt\n"));
                Assert.False(File.Exists(Path.Combine(h.Root, "result.txt")));
            }
        }

        [Fact]
        public void A_reply_with_the_wrong_offset_stops_the_copy_with_25()
        {
            // The target is a raw UdpClient on an ephemeral loopback port rather than
            // TargetServer, so the test can shape the replies.
            using (Harness h = new Harness())
            using (UdpClient fake = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // A target that answers each request with its own frame, but file data with an
                // offset that doesn't follow from its size.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            IPEndPoint from = null;
                            byte[] frame = fake.Receive(ref from);
                            // Every frame is echoed back with byte 3 cleared. Only frames whose
                            // command byte is FILE_TRANS_WRITE are reshaped before sending.
                            frame[3] = 0;
                            if (frame[2] == (byte)FtpBuf.FtpCmd.FILE_TRANS_WRITE)
                            {
                                // The reply keeps its first 16 bytes and gains 10 zero bytes, 26
                                // in all, which matches the 0x1A written into byte 1.
                                frame = frame.Take(0x10).Concat(new byte[10]).ToArray();
                                frame[1] = 0x1A;
                                frame[6] = 0;
                                frame[7] = 10;
                                frame[11] = 99;
                            }
                            fake.Send(frame, frame.Length, from);
                        }
                    }
                    catch (Exception)
                    {
                        // closed at the end of the test
                    }
                }) { IsBackground = true }.Start();

                string script = "resultfile, " + h.Root + "\\result.txt\nhost, 127.0.0.1:" + ((IPEndPoint)fake.Client.LocalEndPoint).Port +
                    "\nupload, C:\\x.txt, " + h.Local + "/x.txt\n";
                Assert.Equal(25, h.RunBatch(script));
                // Here the result file has a third line, 10, after the number and text.
                Assert.Equal(new[] { "25", "file transfer error", "10" }, File.ReadAllLines(Path.Combine(h.Root, "result.txt")));
            }
        }

        /// <summary>
        /// The first click connects with the empty default host, and the second with a port that is
        /// not a number. Both give the same fatal message. The third click uses the real host with
        /// password 2 against the expected 1, and no drives get listed.
        /// </summary>
        [Fact]
        public void Interactive_errors_show_their_message()
        {
            using (Harness h = new Harness(password: 1))
            {
                h.Click("button_connection");
                Assert.Equal("FATAL ERROR: Communication channel not available", Harness.Answer<InputBox1>());
                Harness.Ui(() => h.Get<System.Windows.Forms.ComboBox>("combobox_connection").Text = "127.0.0.1:abc");
                h.Click("button_connection");
                Assert.Equal("FATAL ERROR: Communication channel not available", Harness.Answer<InputBox1>());

                Harness.Ui(() =>
                {
                    h.Get<System.Windows.Forms.ComboBox>("combobox_connection").Text = h.Host;
                    h.Get<System.Windows.Forms.TextBox>("textbox_password").Text = "2";
                });
                h.Click("button_connection");
                Assert.Equal("ERROR: remote : access denied", Harness.Answer<InputBox1>());
                Assert.Empty(h.Nodes("treeViewRemote"));
            }
        }

        /// <summary>
        /// Binds a UDP socket to a free loopback port and closes it on leaving the using block, so
        /// the returned port normally has no listener and the timeout row gets no answer.
        /// </summary>
        static int ClosedPort()
        {
            using (UdpClient closed = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)closed.Client.LocalEndPoint).Port;
            }
        }
    }
}
