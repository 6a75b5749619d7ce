/*
 * Moves files between a local disk and a remote target over a serial port or UDP, shows both sides
 * as a tree plus a list, and can run a text command file unattended. One state machine does all
 * protocol work: buttons, tree clicks and script lines set StateMachine, often sending the first
 * frame themselves. A 10 ms timer tick on the UI thread then sends the next request and handles
 * timeouts and resends, while OnResponseReceived checks each reply, copies it into DataBuf and
 * advances StateMachine before running a tick at once. A connection runs a capability request, a
 * SHUTDOWN exchange whose reply sets the remote frame limit, an optional password command and a
 * listing; every transfer is open, repeated data frames, close. In script mode each result goes
 * through SetAutoState, which ends the script, disconnects and then raises MyEvent.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using Aldario.Com;
using Aldario.Com.Services;
using System.Threading;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.IO.Ports;

namespace ZenteRex
{
    public partial class FtpControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Carries a script result code from the list below to MyEvent subscribers. SetAutoState
        /// raises it with -1 when a script starts, -3 on an exit line, -2 from the finalizer, and
        /// with the final code once the channel has been closed.
        /// </summary>
        public class MyEventArgs : EventArgs
        {
            public int State;
            public MyEventArgs(int state)
            { State = state; }
        }
        /// <summary>
        /// Results reached through the timer tick are raised on the UI thread, because ticks are
        /// marshalled there; the -2 from the finalizer comes on the finalizer thread.
        /// </summary>
        public event System.EventHandler<MyEventArgs> MyEvent;

        // results of the automatic mode:
        //-3 = inactive
        //-2 = close
        //-1 = busy
        // 0 = done
        //21 = host err
        //22 = file error
        //25 = file trans error

        private const int TIMER_INTERVAL = 10;
        /// <summary>
        /// A request is resent until RetryCnt runs out. With 3 and the default TimeoutMs of 200, a
        /// silent target gets the same frame three times, about 210 ms apart, before the timeout
        /// error.
        /// </summary>
        private const int MAX_RETRY_CNT = 3;
        /// <summary>
        /// Only codes 0 and above are final in SetAutoState; the negative codes are never written
        /// to a result file.
        /// </summary>
        private const int AUTO_RESULT_INACTIVE = -3;
        private const int AUTO_RESULT_CLOSE = -2;
        private const int AUTO_RESULT_BUSY = -1;
        private const int AUTO_RESULT_DONE = 0;

        int i, i2;
        int TimeoutCounter;
        int RetryCnt;
        TransCtrl LocalTrans;
        /// <summary>
        /// Fires every TIMER_INTERVAL ms on a thread-pool thread; timer2_Tick moves the work to the
        /// UI thread.
        /// </summary>
        System.Threading.Timer timer2;
        /// <summary>
        /// Wait before a resend, counted in ticks as TimeoutMs / TIMER_INTERVAL; a script 'timeout'
        /// line sets it.
        /// </summary>
        public int TimeoutMs;
        /// <summary>
        /// True while a tick is being processed and after disposal. Ticks that find it set return
        /// before they post to the UI thread, so timer callbacks cannot queue up behind a slow
        /// tick.
        /// </summary>
        private bool Timer_Active;
        /// <summary>
        /// Set while OnResponseReceived copies a reply into DataBuf; a tick that finds it set skips
        /// its turn rather than read a half-updated buffer.
        /// </summary>
        private bool Response_Active;
        /// <summary>
        /// Count of frames sent since connecting; the result of a remote command (state 0x87) is
        /// also stored here.
        /// </summary>
        public int TxFrameCnt;
        public int RxFrameCnt;
        /// <summary>
        /// Sum of the sizes of the remote files added to the list in the current listing, shown in
        /// label_remote_files.
        /// </summary>
        public uint RemoteByteCnt;
        /// <summary>
        /// Key and value of the next remote command, sent as the Size and Pos fields of an EXEC_CMD
        /// frame.
        /// </summary>
        public uint CommandKey, CommandValue;
        /// <summary>
        /// Open command file in script mode, null when no script runs; each interpreter tick reads
        /// one line of it.
        /// </summary>
        StreamReader CmdStream;
        /// <summary>
        /// Open serial or UDP channel, or null when disconnected; button_connection_Click uses the
        /// null check to choose between connect and disconnect.
        /// </summary>
        IAldarioComChannel ComChannel;
        /// <summary>
        /// The low byte holds the command to send next, or an internal step (0x81 to 0x87) reached
        /// after a reply; FILE_TRANS_WAIT_REPLY is OR-ed in while a reply is due, and 0 means idle.
        /// UI handlers, the tick and the reply callback all read and set it.
        /// </summary>
        int StateMachine;
        /// <summary>
        /// Feature bits from the capability reply, low 4 bits only; 0 for a target that rejects the
        /// request. They enable keepalives, ACL bytes in listings and sending the local file size
        /// on open.
        /// </summary>
        uint Capabilities;
        /// <summary>
        /// Holds the last frame sent, which a timeout resends unchanged. After a reply has been
        /// accepted it also holds that reply's header fields and, for some replies, its payload
        /// from offset 0x10.
        /// </summary>
        public FtpBuf DataBuf;
        /// <summary>
        /// Each reply header is parsed here first, so busy, rejected or malformed replies leave
        /// DataBuf, and with it the frame a resend needs, untouched.
        /// </summary>
        FtpBuf RxDataBuf;
        CommandBox CmdWin;
        /// <summary>
        /// Idle ticks since the last keepalive; only counted in state 0.
        /// </summary>
        uint LinkTimerInterval;
        /// <summary>
        /// Running number sent in the Size field of each keepalive.
        /// </summary>
        uint LinkTimerValue;
        /// <summary>
        /// State of the single local file taking part in a transfer.
        /// </summary>
        public class TransCtrl
        {
            public string Name;
            public System.IO.FileStream Stream;
            public System.IO.BinaryReader Reader;
            public System.IO.BinaryWriter Writer;

            public string RemoteName;
            /// <summary>
            /// True when the local file is created and filled from remote data through WRITE
            /// requests; false when the local file is read and sent through READ frames.
            /// </summary>
            public bool Write;
            /// <summary>
            /// Bytes moved so far. After adding each data reply's Size, the reply's Pos must equal
            /// this, else the transfer fails with code 25.
            /// </summary>
            public uint Offset;
            /// <summary>
            /// FAT date and time from the remote open reply, put on the local file once it is
            /// complete.
            /// </summary>
            public UInt16 Date, Time;
            /// <summary>
            /// Closes writer, reader and stream in that order and nulls each, so a second call, or
            /// a call when nothing is open, does nothing.
            /// </summary>
            public void CloseAccess()
            {
                if (Writer != null)
                {
                    Writer.Close();
                    Writer = null;
                }
                if (Reader != null)
                {                    
                    Reader.Close();
                    Reader = null;
                }
                if (Stream != null)
                {
                    Stream.Close();
                    Stream = null;
                }
            }
        }
        /// <summary>
        /// Result file named by a script 'resultfile' line; emptied once a result has been written,
        /// so each name receives one result.
        /// </summary>
        string ResultFileName;
        /// <summary>
        /// Current script result: AUTO_RESULT_INACTIVE when no script runs, AUTO_RESULT_BUSY while
        /// one runs. Many states check it to choose between a dialog and a script result.
        /// </summary>
        int AutoState;
        /// <summary>
        /// Set by 'ignoreerror,1': error replies and final timeouts then do not end the script.
        /// </summary>
        bool AutoIgnore;
        /// <summary>
        /// A directory and a selected file name. DriveDir normally ends with a separator; FName is
        /// empty when nothing is selected.
        /// </summary>
        struct PathControl
        {
            public string DriveDir;
            public string FName;
        }
        PathControl localPath;
        PathControl remotePath;
        /// <summary>
        /// Set by the reply callback on a busy reply and cleared by the tick, which shows the busy
        /// text on the UI thread.
        /// </summary>
        bool RemoteBusyFlag;
        /// <summary>
        /// When set through SetHost, replaces the address of every 'host' line in a script.
        /// </summary>
        string RemoteNode = "";
        InputBox1 MyDialog = new InputBox1();

        /// <summary>
        /// Sets the batch result. Values &gt;= 0 are final: they end the command file, and they are
        /// written once to the result file (number, text, optional detail) and the file name is
        /// cleared. If the channel is still open, a disconnect is sent first, and MyEvent is raised
        /// when the timer finishes that disconnect. Failures writing the file are ignored.
        /// </summary>
        void SetAutoState(int NewState, string ErrDescription)
        {
            if (NewState >= 0 && ResultFileName != "")
            {
                try
                {
                    // A name without a backslash is taken relative to the current directory at the
                    // time the result is written, not when the script line was read.
                    if (!ResultFileName.Contains("\\"))
                    {
                        ResultFileName = System.Environment.CurrentDirectory + "\\" + ResultFileName;
                    }
                    StreamWriter Sw = new StreamWriter(ResultFileName);
                    Sw.WriteLine(NewState.ToString());
                    Sw.WriteLine(DataBuf.ErrorToString(NewState));
                    if (ErrDescription != "") { Sw.WriteLine(ErrDescription); }
                    Sw.Close();
                    ResultFileName = "";
                }
                catch { }
            }

            // a final result ends the script that is still running
            if (NewState >= 0 && CmdStream != null)
            {
                CmdStream.Close();
                CmdStream = null;
                StateMachine = 0;
            }

            // send a disconnect to the target when a result is set and the channel is open
            if (NewState >= 0 && ComChannel != null)
            {
                StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_DISCONNECT;
                AutoState = NewState;
                return;
            }

            // Negative codes reach this point, and so do final codes once no channel is open; -1
            // and -3 therefore fire MyEvent at once.
            if (MyEvent != null)
            {
                MyEvent(this, new MyEventArgs(NewState));
            }
            AutoState = NewState;
        }

        void ReadRegistry()
        {
            if (AutoState != AUTO_RESULT_INACTIVE) { return; } // only on init and power supply     
            int i;
            string value, name;
            // Reads up to nine saved hosts, Host0 to Host8, stopping at the first missing one, and
            // then the last local directory.
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Aldario\\ZenteRex");
            if (rk != null)
            {
                for (i = 0; i < 9; i++)
                {
                    name = "Host" + i.ToString();
                    value = (string)rk.GetValue(name);
                    if (value == null) { break; }
                    this.combobox_connection.Items.Add(value);
                }
                value = (string)rk.GetValue("LocalPath");
                if (value != null)
                {
                    localPath.DriveDir = value;
                    localPath.FName = "";
                    label_local.Text = localPath.DriveDir;
                    // BuildDriveList must have run first, because SelectLocalNode looks the path
                    // up among the drive nodes and expands down to it.
                    SelectLocalNode();
                    this.local_refresh();
                }
                if (combobox_connection.Items.Count > 0)
                {
                    // The first and most recently used host is preselected.
                    combobox_connection.Text = combobox_connection.Items[0].ToString();
                }
            }
        }

        void WriteRegistry()
        {
            if (AutoState != AUTO_RESULT_INACTIVE) { return; } // only on init and power supply     
            // Errors such as denied registry access are ignored; the settings are then not saved.
            try
            {
                int i;
                string value, name;
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Aldario\\ZenteRex");
                if (rk != null)
                {
                    // Only the first nine list entries are saved. Names without an entry are
                    // deleted, so hosts removed from the list do not come back on the next start.
                    for (i = 0; i < 9; i++)
                    {
                        name = "Host" + i.ToString();
                        if (i < this.combobox_connection.Items.Count)
                        {
                            value = this.combobox_connection.Items[i].ToString();
                            rk.SetValue(name, value);
                        }
                        else
                        {
                            rk.DeleteValue(name, false);
                        }
                    }
                    rk.SetValue("LocalPath", localPath.DriveDir);
                    rk.Close();
                }
            }
            catch (Exception) 
            {
            }
        }

        public FtpControl()
        {
            InitializeComponent();
            this.CmdWin = new CommandBox();
            MyDialog.MyOwner = this;
            StateMachine = 0;
            this.ComChannel = null;

            DataBuf = new FtpBuf();
            RxDataBuf = new FtpBuf();
            LocalTrans = new TransCtrl();
            Timer_Active = false;
            Response_Active = false;
            // Must come before ReadRegistry, which only works while AutoState is inactive. The
            // code is negative, so nothing is written, and MyEvent cannot have a subscriber yet
            // inside the constructor.
            SetAutoState(AUTO_RESULT_INACTIVE, "");
            AutoIgnore = false;
            TimeoutMs = 200;
            ResultFileName = "";

            localPath.DriveDir = "";
            localPath.FName = "";
            remotePath.DriveDir = "";
            remotePath.FName = "";

            // Starts ticking after 10 ms; while no channel is open the state stays 0 and the ticks
            // do nothing visible.
            this.timer2 = new System.Threading.Timer(new System.Threading.TimerCallback(timer2_Tick), null, TimeSpan.FromMilliseconds(TIMER_INTERVAL), TimeSpan.FromMilliseconds(TIMER_INTERVAL));

            // The drive nodes must exist first, so that ReadRegistry can select the saved local
            // directory in them.
            BuildDriveList();
            ReadRegistry();

            this.Disposed += new EventHandler(this.FtpControl_Disposed);
        }

        private void FtpControl_Disposed(object sender, EventArgs e)
        {
            if (this.ComChannel != null)
            {
                // If the target is idle, a last disconnect frame is sent directly, outside the
                // timer. A running exchange gets no disconnect frame, but the channel is closed in
                // either case.
                if (this.StateMachine == 0)
                {
                    DataBuf.Command = FtpBuf.FtpCmd.FILE_TRANS_DISCONNECT;
                    DataBuf.ToBuf();
                    TimeoutCounter = 0;
                    RetryCnt = 1;
                    this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    Thread.Sleep(1000); // give the PLC a chance to read the disconnect command
                }
                this.ComChannel.Close();
                this.ComChannel = null;
            }
        }
        /// <summary>
        /// Stops the timer and reports AUTO_RESULT_CLOSE. The code is negative, so no result file
        /// is written and no disconnect is queued.
        /// </summary>
        ~FtpControl()
        {
            Timer_Active = true;
            timer2.Dispose();
            SetAutoState(AUTO_RESULT_CLOSE, "");

        }

        /// <summary>
        /// Also puts the host into the connection box, so a manual connect uses it as well.
        /// </summary>
        public void SetHost(string nodeIp)
        {
            RemoteNode = nodeIp;
            combobox_connection.Text = nodeIp;
        }
        /// <summary>
        /// Opens the command file and switches to the interpreter state; the next tick reads the
        /// first line. A file that cannot be opened becomes a local file error result right away.
        /// </summary>
        public void StartAutoMode(string CmdFile)
        {
            try
            {
                CmdStream = new StreamReader(CmdFile);
                StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;
                SetAutoState(AUTO_RESULT_BUSY, "");
            }
            catch
            {
                SetAutoState((int)FtpBuf.FtpReqRsp.FILE_TRANS_ERR_FILE_LOCAL, ""); // File not Found, File not useable (Attribut/sharing)
                CmdStream = null;
            }
        }

        /// <summary>
        /// Unpacks FAT fields. Date bits 15-9 are years after 1980, 8-5 the month and 4-0 the day;
        /// time bits 15-11 are the hour, 10-5 the minute and 4-0 the seconds in 2 s steps. Example:
        /// time 0x0021 is 0 h, 1 min, 2 s.
        /// </summary>
        public DateTime FromFatDT(UInt16 FatDate, UInt16 FatTime)
        {
            DateTime dt = DateTime.MinValue;
            dt = dt.AddYears(1980 - 1); // FAT starts 1980, DateTime.MinValue is year 1
            dt = dt.AddYears(FatDate >> 9);
            dt = dt.AddMonths(((FatDate >> 5) & 0x0f) - 1);
            dt = dt.AddDays((FatDate & 0x001f) - 1);
            dt = dt.AddHours(FatTime >> 11);
            dt = dt.AddMinutes((FatTime >> 5) & 0x3f);
            // Shifting left doubles the 2-second count, and the mask drops the minute bit that the
            // shift moves into bit 6; a count of 29 gives 58 s.
            dt = dt.AddSeconds((FatTime << 1) & 0x3f);
            return dt;
        }
        /// <summary>
        /// Packs a DateTime into the same layout. Only seconds/2 fit, so odd seconds are rounded
        /// down: 59 s comes back as 58 s.
        /// </summary>
        public void ToFatDT(DateTime dt, ref UInt16 FatDate, ref UInt16 FatTime)
        {
            FatDate = (UInt16)((dt.Year - 1980) << 9); // FAT= 1980
            FatDate = (UInt16)(FatDate + (dt.Month << 5));
            FatDate = (UInt16)(FatDate + dt.Day);
            FatTime = (UInt16)(dt.Hour << 11);
            FatTime = (UInt16)(FatTime + (dt.Minute << 5));
            FatTime = (UInt16)(FatTime + (dt.Second >> 1));
        }

        /// <summary>
        /// Refills the local list from localPath.DriveDir with the files that match the mask box. A
        /// missing directory or an invalid mask throws from GetFiles after the clear, so the list
        /// stays empty.
        /// </summary>
        private void local_refresh()
        {
            try
            {
                this.listView_local.Items.Clear();
                DirectoryInfo di = new DirectoryInfo(localPath.DriveDir);
                string n;
                foreach (FileInfo fi in di.GetFiles(textBoxLocalMask.Text))
                {
                    n = fi.Name;
                    i = n.LastIndexOf("\\"); // only the filename is required 
                    if (i > 0)
                    {
                        n = n.Substring(i + 1);
                    }
                    this.listView_local.Items.Add(n);
                    // Sizes follow the Byte/KiB/MiB choice at the time of listing; a new unit
                    // shows once the list is filled again.
                    this.listView_local.Items[this.listView_local.Items.Count - 1].SubItems.Add(GetScaledSize((uint)fi.Length));
                    this.listView_local.Items[this.listView_local.Items.Count - 1].SubItems.Add(fi.LastWriteTime.ToString());
                }
            }
            catch { }
        }

        private void cb_coms_available_Click(object sender, EventArgs e)
        {
            // Rebuilt on every click, so ports connected since the last look appear.
            string[] coms = System.IO.Ports.SerialPort.GetPortNames();
            cb_coms_available.Items.Clear();
            for (int i_com = 0; i_com < coms.Length; i_com++)
                cb_coms_available.Items.Add(coms[i_com]);
        }

        /// <summary>
        /// Fired on SelectedIndexChanged. Puts the chosen port into the connection box and keeps
        /// the baud rate of a COM entry already there; otherwise 38400 is used. Example:
        /// 'COM3:115200' plus a choice of COM5 gives 'COM5:115200', while an address:port entry
        /// gives 'COM5:38400'.
        /// </summary>
        private void cb_coms_available_SelectionChangeCommitted(object sender, EventArgs e)
        {
            i = this.combobox_connection.Text.IndexOf(":");
            string com, baud;
            if (i > -1)
            {
                baud = this.combobox_connection.Text.Substring(i + 1).Trim();
                com = this.combobox_connection.Text.Remove(i).ToUpper();
                com = com.Trim();
            }
            else
            {
                baud = "";
                com = this.combobox_connection.Text.ToUpper();
                com = com.Trim();
            }
            i = com.IndexOf("COM");
            if (i > -1)
            {
                com = (string)cb_coms_available.SelectedItem;
                if (baud.Length > 0)
                {
                    this.combobox_connection.Text = com + ":" + baud;
                }
                else
                {
                    this.combobox_connection.Text = (string)cb_coms_available.SelectedItem + ":38400";
                }

            }
            else
            {
                combobox_connection.Text = (string)cb_coms_available.SelectedItem + ":38400";
            }
        }
        /// <summary>
        /// Turns off the local and remote button groups and the mask boxes while a transfer runs,
        /// and back on when it ends or fails; the buttons there start requests that rebuild
        /// DataBuf.
        /// </summary>
        private void SwitchControls(bool NewState)
        {
            this.groupBox_local.Enabled = NewState; // false = transfer in progress
            this.groupBox_remote.Enabled = NewState;
            textBoxRemoteMask.Enabled = NewState;
            textBoxLocalMask.Enabled = NewState;
        }
        /// <summary>
        /// Works as both connect and disconnect. An open channel is torn down by setting the
        /// DISCONNECT state; otherwise the text is parsed and a channel opened. Script 'host' lines
        /// call it too.
        /// </summary>
        private void button_connection_Click(object sender, EventArgs e)
        {
            if (this.ComChannel != null)
            {
                button_connection.Text = "..disconnecting..";
                groupBox_remote.Text = "remote";
                label_remote_files.Text = "";
                treeViewRemote.Nodes.Clear();
                listView_remote.Items.Clear();
                label_remote.Text = "";
                LabelRemoteAccess.Text = "";
                SwitchControls(false);
                this.StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_DISCONNECT; // trigger disconnect
                TxFrameCnt = RxFrameCnt = 0;
                // A transfer cut off here leaves no local file open.
                LocalTrans.CloseAccess();
                return;
            }
            combobox_connection.Text = combobox_connection.Text.Trim();
            if (combobox_connection.Text.Length > 0)
            {   // make list of ip addresses
                // The list is kept most recently used first: the typed entry is moved or added to
                // the top, so [A, B, C] with B typed becomes [B, A, C], and the list is saved at
                // once.
                i = this.combobox_connection.Items.IndexOf(this.combobox_connection.Text);
                if (i < 0)
                {   // Put New address top of list
                    this.combobox_connection.Items.Insert(0, this.combobox_connection.Text);
                }
                else
                {   //Put selected address top of list
                    string BasicAdrs = this.combobox_connection.Items[i].ToString();
                    this.combobox_connection.Items.RemoveAt(i);
                    this.combobox_connection.Items.Insert(0, BasicAdrs);
                    this.combobox_connection.Text = this.combobox_connection.Items[0].ToString();
                }
                WriteRegistry();
            }

            string s;
            s = this.combobox_connection.Text.ToUpper();
            // Text containing "COM" opens a serial port ("COMx:baud", default 38400). Anything
            // else is "address:port" over UDP, default port 8002. A non-numeric baud or port
            // throws from int.Parse: a click then finds no channel, a command file ends with a
            // syntax error.
            try
            {
                if (s.IndexOf("COM") > -1)
                {
                    this.ComChannel = new ComSerial(100, (int)FtpBuf.FtpByteConst.FTP_MAX_DATABUF, 8);
                    this.ComChannel.CallbackFunction = new CallbackHandler(OnResponseReceived);
                    i = s.IndexOf(":");
                    if (i > -1)
                    {
                        i2 = int.Parse(s.Substring(i + 1).Trim());
                        s = s.Remove(i);
                    }
                    else { i2 = 38400; } // default baudrate
                    // A failed Open leaves ComChannel null, and that is reported below like an
                    // exception.
                    if (!this.ComChannel.Open(s, i2))
                    {
                        this.ComChannel = null;
                    }
                }
                else
                {
                    this.ComChannel = new ComUDP(100, (int)FtpBuf.FtpByteConst.FTP_MAX_DATABUF);
                    this.ComChannel.CallbackFunction = new CallbackHandler(OnResponseReceived);
                    i = s.IndexOf(":");
                    if (i > -1)
                    {
                        i2 = int.Parse(s.Substring(i + 1).Trim());
                        s = s.Remove(i);
                    }
                    else { i2 = 8002; } // default port

                    if (!this.ComChannel.Open(s, i2))
                    {
                        this.ComChannel = null;
                    }
                }
            }
            catch (Exception)
            {
                this.ComChannel = null; // not opened
                if (AutoState != AUTO_RESULT_INACTIVE) { throw; } // ends the command file
            }
            // On success the handshake starts with the capability request on the next tick; remote
            // paths and capabilities from an earlier connection are reset.
            if (this.ComChannel != null)
            {
                button_connection.Text = "..connecting..";
                StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_CAPABILITY;
                this.groupBox_remote.Text = "remote : connecting";
                SwitchControls(true);
                TxFrameCnt = RxFrameCnt = 0;
                remotePath.DriveDir = "";
                remotePath.FName = "";
                Capabilities = 0;
            }
            else
            {
                if (AutoState == AUTO_RESULT_INACTIVE)
                {
                    MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Hand, "FATAL ERROR", "Communication channel not available");
                }
                else
                {
                    // In script mode a failed connect is a host error result, with the connection
                    // text as detail.
                    SetAutoState((int)FtpBuf.FtpReqRsp.FILE_TRANS_HOST, combobox_connection.Text);
                }
            }
        } // end of button_connection_Click

        /// <summary>
        /// Runs every 10 ms and after each accepted reply. It first handles an overdue reply
        /// (resend, give up or end a delay), then acts on StateMachine. States that send a frame
        /// set the wait flag, reset TimeoutCounter and RetryCnt, and send DataBuf.
        /// </summary>
        private void timer2_Tick(object state)
        {
            if (Timer_Active) { return;}

            // timer callbacks arrive on a worker thread, continue on the UI thread
            if (this.InvokeRequired)
            {
                // BeginInvoke does not wait, so the timer thread is never blocked by the UI; the
                // tick runs again on the UI thread with the same state.
                this.BeginInvoke(new ParameterizedThreadStart(timer2_Tick), state);
                return;
            }

            // A reply is being copied, and the callback runs a tick itself when it is done.
            if (Response_Active) { return; }
            Timer_Active = true; // prevents system overload

            if (RemoteBusyFlag)
            {
                RemoteBusyFlag = false;
                this.groupBox_remote.Text = "remote : busy";
            }
            // Resend check
            TimeoutCounter++;
            // Only states with the wait flag time out. With TimeoutMs 200 the limit is 20, so the
            // 21st tick without a reply counts as a timeout.
            if ((this.StateMachine & (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY) > 0)
            {
                if (TimeoutCounter > (TimeoutMs / TIMER_INTERVAL))
                {
                    RetryCnt--;
                    if (RetryCnt <= 0)
                    {
                        // When the capability request got no answer the channel is still open, so
                        // the button is set to offer a disconnect.
                        if ((this.StateMachine & 0xff) == (int)FtpBuf.FtpCmd.FILE_TRANS_CAPABILITY)
                        {
                            button_connection.Text = "DISCONNECT";
                        }

                        // A lost keepalive is not an error; the link just goes back to idle.
                        if ((this.StateMachine & 0xff) == (int)FtpBuf.FtpCmd.FILE_TRANS_KEEPALIVE)
                        {
                            this.StateMachine = 0;
                        }

                        else if ((this.StateMachine & 0xff) == (int)FtpBuf.FtpCmd.FILE_TRANS_DISCONNECT)
                        {
                            // A disconnect is sent with RetryCnt 1, so its first timeout lands
                            // here. The reply handler forces this same path, so the channel is
                            // closed on a tick either way.
                            this.ComChannel.Close();
                            this.ComChannel = null;
                            this.StateMachine = 0;
                            if (AutoState != AUTO_RESULT_INACTIVE)
                            {
                                // With a final code this raises MyEvent now that ComChannel is
                                // null; the first call already wrote the result file.
                                SetAutoState(AutoState, "");
                            }
                            // a "host" line that disconnected goes on with the next line
                            if (AutoState == AUTO_RESULT_BUSY)
                            {
                                StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;
                            }
                            button_connection.Text = "CONNECT";
                        }
                        else
                        {
                            // With ignoreerror set, a request that never got an answer only moves
                            // on to the next script line.
                            if (AutoIgnore && AutoState == AUTO_RESULT_BUSY)
                            {
                                StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;
                            }
                            else
                            {
                                StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_ERR_REPLY;
                                // Otherwise the timeout becomes an error reply, which the
                                // ERR_REPLY case handles on this same tick.
                                DataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_TIMEOUT;
                            }
                        }
                    }
                    else
                    {
                        // For a delay line the wait flag only measures time: the first expiry goes
                        // back to the script instead of resending.
                        if ((this.StateMachine & 0xff) == (int)FtpBuf.FtpCmd.FILE_TRANS_DELAY)
                        {
                            if (AutoState == AUTO_RESULT_BUSY)
                            {
                                StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;
                            }
                        }
                        else // Send the same Telegram again
                        {
                            // The unchanged DataBuf frame is sent again, so DataBuf must not be
                            // rebuilt while a reply is due.
                            TimeoutCounter = 0;
                            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                        }
                    }
                }
            }
            switch (StateMachine)
            {
                case 0: // idle, keep the link alive
                    if (ComChannel != null && ((Capabilities &  (int)FtpBuf.FtpFunctions.FTP_FUNC_LINKTIMER)) > 0)
                    {
                        LinkTimerInterval++;
                        // This fires about every 5 s of idle time: the check passes on the 501st
                        // idle tick, since 501 × 10 > 5000.
                        if (LinkTimerInterval * TIMER_INTERVAL > 5000)
                        {
                            LinkTimerInterval = 0;
                            LinkTimerValue++;
                            DataBuf.Command = FtpBuf.FtpCmd.FILE_TRANS_KEEPALIVE;
                            DataBuf.Size = LinkTimerValue;
                            DataBuf.ToBuf();
                            TxFrameCnt++;
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_KEEPALIVE | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                            TimeoutCounter = 0;
                            RetryCnt = MAX_RETRY_CNT;
                            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                         }
                    }
                    break;
                // First handshake step. OnResponseReceived treats a target that answers with an
                // error as having no capabilities.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_CAPABILITY:
                    DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                    DataBuf.Size = 0x0f; // requested capabilities
                    DataBuf.Pos = 0;
                    DataBuf.ToBuf();
                    TxFrameCnt++;
                    StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                    TimeoutCounter = 0;
                    RetryCnt = MAX_RETRY_CNT;
                    this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    break;
                // Second handshake step. The reply's Size becomes the block limit for sending file
                // data, and a Pos above FTP_MAX_DATABUF is refused. The button now offers
                // disconnect because the channel is open.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_SHUTDOWN:
                    this.button_connection.Text = "DISCONNECT";
                    DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                    DataBuf.Size = (uint)FtpBuf.FtpByteConst.FTP_MAX_DATABUF;
                    DataBuf.Pos = (uint)FtpBuf.FtpByteConst.FTP_MAX_DATABUF;
                    DataBuf.ToBuf();
                    label_remote.Text = "";
                    TxFrameCnt++;
                    StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                    TimeoutCounter = 0;
                    RetryCnt = MAX_RETRY_CNT;
                    this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    break;
                case 0x86: // login with password
                    // With no password the login is skipped and the remote root is listed.
                    if (textbox_password.Text.Length == 0)
                    {
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST;
                        break;
                    }
                    // The password goes as remote command 3, with its decimal or hex number in
                    // Pos; text that is not a number sends 0. The state stays 0x86 plus the wait
                    // flag, so its reply is routed to the login case.
                    DataBuf.Command = FtpBuf.FtpCmd.FILE_TRANS_EXEC_CMD;
                    DataBuf.Size = 3; // password command
                    try
                    {
                        DataBuf.Pos = (uint)AldarioHexOrIntStringToInt(textbox_password.Text);
                    }
                    catch
                    {
                        DataBuf.Pos = 0;
                    }
                    DataBuf.ToBuf();
                    TxFrameCnt++;
                    StateMachine |= (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                    TimeoutCounter = 0;
                    RetryCnt = MAX_RETRY_CNT;
                    this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    break;
                // Starts a directory listing. An empty DriveDir asks for the root, whose entries
                // rebuild the remote tree. Otherwise the mask is appended, so 'C:\' and '*.*' give
                // 'C:\*.*', and the file choice is cleared.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST:
                    DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                    listView_remote.Items.Clear();
                    RemoteByteCnt = 0;
                    label_remote_files.Text = "";

                    string FullName = remotePath.DriveDir;
                    label_remote.Text = FullName;

                    if (FullName == "")
                    {
                        treeViewRemote.Nodes.Clear();
                    }
                    else
                    {
                        FullName = FullName + textBoxRemoteMask.Text;
                        remotePath.FName = "";
                    }
                    DataBuf.ToBuf(FullName);
                    TxFrameCnt++;
                    StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                    TimeoutCounter = 0;
                    RetryCnt = MAX_RETRY_CNT;
                    this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    break;
                // Asks for the next batch of entries on the listing handle from the GETFILELIST
                // reply; repeated until a reply carries no entries.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_READMULTIDIR:
                    DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                    DataBuf.Size = (uint)FtpBuf.FtpAttribs.STDFLAGS;
                    DataBuf.ToBuf(DataBuf.Handle, 4);
                    TxFrameCnt++;
                    StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                    TimeoutCounter = 0;
                    RetryCnt = MAX_RETRY_CNT;
                    this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    break;
                case 0x81:  // directory entries received
                    // A reply longer than the 16-byte header carries entries; a header-only reply
                    // ends the listing.
                    if (DataBuf.FrameLen > 0x10)
                    {
                        int x, i2;
                        x = 0x10;
                        i2 = DataBuf.FrameLen - 0x10; // x = idx, i2 = rest
                        while (i2 > 0) // Process Lines
                        {
                            string Line = "";
                            string ACL = "";
                            // The reply's command code picks the layout: a READMULTIDIR reply
                            // holds several length-prefixed entries, any other reply one name that
                            // fills the whole payload.
                            if (DataBuf.Command == FtpBuf.FtpCmd.FILE_TRANS_READMULTIDIR)
                            {
                                // entry: [name length][name][size 4][date 2][time 2][ACL]
                                i = DataBuf.buf[x];
                                x++;
                                i2--;
                                // The name plus the 8 fixed bytes must fit in what is left. With
                                // 19 bytes left, a 5-byte name needs 13 and fits; otherwise the
                                // rest of the frame is dropped.
                                if (i + 8 > i2)
                                {
                                    break; // entry exceeds the received frame
                                }
                                while (i > 0) // Filename
                                {
                                    Line = Line + ((char)DataBuf.buf[x]);
                                     x++;
                                    i2--;
                                    i--;
                                }
                                // Size, date and time are big-endian. DataBuf.Size, Date and Time
                                // are reused to carry them to the list item below.
                                DataBuf.Size = (uint)(DataBuf.buf[x] << 24);
                                x++;
                                DataBuf.Size += (uint)(DataBuf.buf[x] << 16);
                                x++;
                                DataBuf.Size += (uint)(DataBuf.buf[x] << 8);
                                x++;
                                DataBuf.Size += DataBuf.buf[x];
                                x++;
                                DataBuf.Date = (UInt16)(DataBuf.buf[x] << 8);
                                x++;
                                DataBuf.Date += DataBuf.buf[x];
                                x++;
                                DataBuf.Time = (UInt16)(DataBuf.buf[x] << 8);
                                x++;
                                DataBuf.Time += (DataBuf.buf[x]);
                                x++;
                                i2 -= 8;
                                // The ACL byte is only read when the target announced ACL support
                                // and bytes remain.
                                if (((Capabilities & (int)FtpBuf.FtpFunctions.FTP_FUNC_ACLACCESSLEVEL)) > 0 && i2 > 0)
                                {
                                    ACL = DataBuf.buf[x].ToString();
                                    x++;
                                    i2--;
                                }
                            }
                            else
                            {
                                // older response: drive name, ACL marker at the end
                                if ((Capabilities &  (int)FtpBuf.FtpFunctions.FTP_FUNC_ACLACCESSLEVEL) > 0)
                                {
                                    //with ACL 
                                    if (DataBuf.buf[x + i2 - 2] == 0x1a) // ACL marker 
                                    {
                                        // The byte after the marker is the access level, and both
                                        // bytes are cut from the name.
                                        ACL = DataBuf.buf[x + i2 - 1].ToString();
                                        i2 -= 2;
                                    }
                                }
                                while (i2 > 0) // Filename
                                {                                   
                                    Line = Line + ((char)DataBuf.buf[x]);
                                    i2--;
                                    x++;
                                }
                            }
                            if (Line.EndsWith("\0"))
                            {
                                Line = Line.Substring(0, Line.Length - 1); // drop "0x00"
                            }
                            if (Line.EndsWith(":")) // C:, D: ...
                            {
                                Line = Line + "\\"; // Add "\\"
                            }
                            // An entry with a colon becomes a drive node in the remote tree, with
                            // its access level as Tag; any other entry becomes a file row.
                            if (Line.Contains(":")) // Drive letter as Node
                            {
                                AddDriveNode(this.treeViewRemote, Line, ACL);
                            }
                            else
                            {
                                ListViewItem li = this.listView_remote.Items.Add(Line);
                                li.SubItems.Add(GetScaledSize(DataBuf.Size));
                                // Same FAT decoding as in FromFatDT.
                                DateTime dt = DateTime.MinValue;
                                dt = dt.AddYears(1980 - 1); // FAT starts 1980, DateTime.MinValue is year 1
                                dt = dt.AddYears(DataBuf.Date >> 9);
                                dt = dt.AddMonths(((DataBuf.Date >> 5) & 0x0f) - 1);
                                dt = dt.AddDays((DataBuf.Date & 0x001f) - 1);
                                dt = dt.AddHours(DataBuf.Time >> 11);
                                dt = dt.AddMinutes((DataBuf.Time >> 5) & 0x3f);
                                dt = dt.AddSeconds((DataBuf.Time << 1) & 0x3f);
                                li.SubItems.Add(dt.ToString());
                                li.Tag = ACL; // Hidden
                                RemoteByteCnt += DataBuf.Size;
                                Line = "Files: ";
                                // The file count comes from the reply header's Pos; the byte total
                                // is summed here over the rows added.
                                Line += DataBuf.Pos;
                                Line += "\n";
                                Line += "Bytes: ";
                                Line += GetScaledSize(RemoteByteCnt);
                                label_remote_files.Text = Line;
                            }
                        }
                        // The next batch is requested on the next tick.
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_READMULTIDIR;
                    }
                    else
                    {
                        // A listing with no files still shows zero counts.
                        if (label_remote_files.Text.Length == 0)
                        {
                            label_remote_files.Text = "Files: 0" + "\nBytes: 0";
                        }
                        // End of the listing: the listing handle is closed with FTP_CLOSE, and its
                        // reply returns to idle.
                        groupBox_remote.Text = "remote : connected";
                        SwitchControls(true);
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_FTP_CLOSE;
                        DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                        DataBuf.ToBuf(DataBuf.Handle, 4);
                        TxFrameCnt++;
                        StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                        TimeoutCounter = 0;
                        RetryCnt = MAX_RETRY_CNT;
                        this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    }
                    break;
                case 0x83: // remote file opened
                    try
                    {
                        groupBox_remote.Text = "remote : file openend";
                        // Write means data flows from remote to local: the local file is created
                        // or truncated, and the remote file's FAT stamp is kept for the end.
                        if (LocalTrans.Write)
                        {
                            LocalTrans.Stream = new System.IO.FileStream(LocalTrans.Name, System.IO.FileMode.Create);
                            LocalTrans.Writer = new System.IO.BinaryWriter(LocalTrans.Stream);
                            LocalTrans.Offset = 0;
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_WRITE;

                            LocalTrans.Date = DataBuf.Date;
                            LocalTrans.Time = DataBuf.Time;
                        }
                        else
                        {
                            // Otherwise the existing local file is opened read-only and sent in
                            // READ frames.
                            LocalTrans.Stream = new System.IO.FileStream(LocalTrans.Name, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            LocalTrans.Reader = new System.IO.BinaryReader(LocalTrans.Stream);
                            LocalTrans.Offset = 0;
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_READ;
                        }
                    }
                    catch
                    {
                        // A local file that cannot be created or opened ends the transfer, with a
                        // dialog by hand and an error result in script mode.
                        StateMachine = 0;
                        if (AutoState == AUTO_RESULT_INACTIVE)
                        {
                            MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Hand, "ERROR", "Error local file access");
                        }
                        else
                        {
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_ERR_REPLY;
                            DataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_ERR_FILE_LOCAL;
                        }
                        SwitchControls(true);
                    }
                    break;
                // Asks for the next block of the remote file at Offset, at most FTP_MAX_DATABUF
                // bytes, on the handle from the open reply.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_WRITE:
                    DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                    DataBuf.Size = (uint)FtpBuf.FtpByteConst.FTP_MAX_DATABUF;
                    DataBuf.Pos = LocalTrans.Offset;
                    DataBuf.ToBuf(DataBuf.Handle, 4);
                    TxFrameCnt++;
                    StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                    TimeoutCounter = 0;
                    RetryCnt = MAX_RETRY_CNT;
                    this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    break;
                case 0x82: // file data received
                    try
                    {
                        if (DataBuf.FrameLen > 0x10)
                        {
                            // The target returns the new end position in Pos. A 240-byte block at
                            // Offset 0 must come with Pos 240, else the transfer stops with code
                            // 25 and the byte count reached as detail.
                            LocalTrans.Offset += DataBuf.Size;
                            if (DataBuf.Pos != LocalTrans.Offset)
                            {
                                LocalTrans.CloseAccess();
                                groupBox_remote.Text = "remote : error file ofs :" + DataBuf.Pos;
                                StateMachine = 0;
                                SwitchControls(true);

                                if (AutoState == AUTO_RESULT_INACTIVE)
                                {
                                    MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Hand, "ERROR", groupBox_remote.Text);
                                }
                                else
                                {
                                    SetAutoState(25, LocalTrans.Offset.ToString());
                                }
                                break;
                            }
                            // The payload starts after the 16-byte header.
                            LocalTrans.Writer.Write(DataBuf.buf, 0x10, DataBuf.FrameLen - 0x10);
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_WRITE;
                            groupBox_remote.Text = "remote : reading file ofs :" + DataBuf.Pos;
                        }
                        else
                        {
                            // A header-only reply marks the end of the remote file.
                            LocalTrans.CloseAccess();

                            // set file datetime
                            FileInfo fi = new FileInfo(LocalTrans.Name);
                            // Done after CloseAccess, so the final flush of the file cannot
                            // overwrite the time taken from the target.
                            fi.LastWriteTime = FromFatDT(LocalTrans.Date, LocalTrans.Time);
                            fi.LastAccessTime = fi.CreationTime = fi.LastWriteTime;

                            // process next telegram
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_CLOSE;
                            DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                            DataBuf.ToBuf(DataBuf.Handle, 4);
                            TxFrameCnt++;
                            StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                            TimeoutCounter = 0;
                            RetryCnt = MAX_RETRY_CNT;
                            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);

                            // update local dir
                            local_refresh();
                        }
                    }
                    catch
                    {
                        // Local write errors stop the transfer as a local file error.
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_ERR_REPLY;
                        DataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_ERR_FILE_LOCAL;
                    }
                    break;
                // Sends the next block of the local file. A block holds at most RemoteLen, capped
                // at FTP_MAX_DATABUF, minus the 16-byte header: with RemoteLen 256, up to 240
                // bytes are read into buf at 0x10.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_READ:
                    DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                    i = DataBuf.RemoteLen;
                    if (i > (int)FtpBuf.FtpByteConst.FTP_MAX_DATABUF)
                    {
                        i = (int)FtpBuf.FtpByteConst.FTP_MAX_DATABUF;
                    }
                    i -= 0x10;
                    try
                    {
                        DataBuf.Size = (uint)LocalTrans.Reader.Read(DataBuf.buf, 0x10, i);
                        // End of the local file: close it and then the remote handle.
                        if (DataBuf.Size == 0)
                        {
                            LocalTrans.CloseAccess();

                            // process next telegram
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_CLOSE;
                            DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                            DataBuf.ToBuf(DataBuf.Handle, 4);
                            TxFrameCnt++;
                            StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                            TimeoutCounter = 0;
                            RetryCnt = MAX_RETRY_CNT;
                            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                        }
                        else
                        {
                            // Date and Time carry the write offset as high and low 16 bits, so
                            // offset 0x12345 gives 0x0001 and 0x2345.
                            DataBuf.Date = (UInt16)(LocalTrans.Offset >> 16);
                            DataBuf.Time = (UInt16)(LocalTrans.Offset & 0xffff);
                            DataBuf.ToBuf((UInt16)(DataBuf.Size + 0x10));
                            Array.Copy(DataBuf.Handle, 0, DataBuf.buf, 8, 4); // Handle from Open Response

                            groupBox_remote.Text = "remote : writing file ofs :" + LocalTrans.Offset;

                            TxFrameCnt++;
                            StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                            TimeoutCounter = 0;
                            RetryCnt = MAX_RETRY_CNT;
                            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                        }
                    }
                    catch
                    {
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_ERR_REPLY;
                        DataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_ERR_FILE_LOCAL;
                    }
                    break;
                case 0x84: // file data sent
                    LocalTrans.Offset += DataBuf.Size;
                    // The target must confirm a non-empty block and report the new end position; a
                    // mismatch gives code 25, with the local offset as detail.
                    if (DataBuf.Pos != LocalTrans.Offset || DataBuf.Size == 0)
                    {
                        LocalTrans.CloseAccess();
                        groupBox_remote.Text = "remote : error file ofs :" + DataBuf.Pos;
                        StateMachine = 0;
                        SwitchControls(true);
                        if (AutoState == AUTO_RESULT_INACTIVE)
                        {
                            MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Hand, "ERROR", "Error local file access");
                            break;
                        }
                        SetAutoState(25, LocalTrans.Offset.ToString());
                        break;
                    }
                    StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_READ;
                    break;
                case 0x85: // remote file closed
                    // In script mode the next line follows. By hand, a file sent to the target
                    // relists the remote directory, and a file received refreshes the local list.
                    if (AutoState == AUTO_RESULT_BUSY)
                    {
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;
                        break;
                    }
                    if (!LocalTrans.Write)
                    {
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST;
                    }
                    else
                    {
                        StateMachine = 0;
                        local_refresh();
                    }
                    SwitchControls(true);
                    groupBox_remote.Text = "remote : connected";
                    break;
                // Sends CommandKey in Size and CommandValue in Pos; the reply leads to 0x87, or
                // back to the script.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_EXEC_CMD:
                    DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                    DataBuf.Size = CommandKey;
                    DataBuf.Pos = CommandValue;
                    DataBuf.ToBuf();
                    TxFrameCnt++;
                    StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                    TimeoutCounter = 0;
                    RetryCnt = MAX_RETRY_CNT;
                    this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    break;
                case 0x87: // command result received
                    // The reply's Size is the command result; it is shown in a dialog only when no
                    // script runs.
                    TxFrameCnt = (int)DataBuf.Size;
                    if (AutoState == AUTO_RESULT_INACTIVE)
                    {
                        MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.None, "RESULT", TxFrameCnt.ToString());
                    }
                    StateMachine = 0;
                    break;
                // Common end for all errors. The reply code or local error in DataBuf.ReqRsp is
                // shown, the local file closed and the controls enabled again; in script mode the
                // code becomes the final result.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_ERR_REPLY:
                    groupBox_remote.Text = "remote : " + DataBuf.ErrorToString((int)DataBuf.ReqRsp);
                    LocalTrans.CloseAccess();
                    StateMachine = 0;
                    SwitchControls(true);
                    if (AutoState == AUTO_RESULT_INACTIVE)
                    {
                        MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Hand, "ERROR", groupBox_remote.Text);
                    }
                    else
                    {
                        SetAutoState((int)DataBuf.ReqRsp, "");
                    }
                    break;
                // With RetryCnt 1 the first timeout already closes the channel, so a target that
                // is gone does not hold up disconnecting.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_DISCONNECT:
                    DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                    DataBuf.ToBuf();
                    StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                    TimeoutCounter = 0;
                    RetryCnt = 1;
                    this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                    break;
                // Runs one script line per tick. Lines are 'key,arguments'; text after ';' is
                // dropped, and the key is trimmed and compared in lower case. End of file is a
                // success result.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER:
                    string s = this.CmdStream.ReadLine();
                    if (s == null)
                    {
                        SetAutoState(AUTO_RESULT_DONE, "");
                        break;
                    }
                    try
                    {
                        i2 = s.IndexOf(";");    // remove remarks
                        if (i2 >= 0)
                        {
                            s = s.Remove(i2);
                        }
                        if (s.Length == 0) { break; } // empty line -> do nothing -> trigger input next line by timer 

                        label_remote.Text = s;

                        i2 = s.IndexOf(",");

                        string Key;
                        if (i2 >= 0)
                        {
                            Key = s.Substring(0, i2);
                            Key = Key.ToLower();
                            Key = Key.Trim();
                            s = s.Substring(i2 + 1);
                        }
                        else
                        {
                            Key = s.Trim();
                            s = "";
                        }
                        s = s.Trim();

                        // Connects, or disconnects if a channel is already open; the state that
                        // button_connection_Click sets decides what the following ticks do.
                        if (Key == "host")
                        {
                            if (RemoteNode != "")
                            {   // Override the Setting from file channel, host = IP or COM
                                s = RemoteNode;
                            }
                            combobox_connection.Text = s;
                            this.button_connection_Click(this, null);
                            break;
                        }

                        // Ends the script without writing a result and keeps the channel open;
                        // MyEvent gets -3.
                        if (Key == "exit")
                        {
                            CmdStream.Close();
                            CmdStream = null;
                            StateMachine = 0;
                            SetAutoState(AUTO_RESULT_INACTIVE, "");
                            break;
                        }


                        if (Key == "resultfile")
                        {
                            ResultFileName = s.Trim();
                            break;
                        }

                        // Waits the given milliseconds by starting TimeoutCounter below zero. With
                        // TimeoutMs 200 and 'delay,1000' it starts at 20 - 100 = -80, so the
                        // timeout check passes after 101 ticks, about 1 s.
                        if (Key == "delay")
                        {
                            CommandValue = uint.Parse(s);
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_DELAY;
                            StateMachine |= (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                            TimeoutCounter = TimeoutMs / TIMER_INTERVAL - ((int)CommandValue / TIMER_INTERVAL);
                            RetryCnt = MAX_RETRY_CNT;
                            break;
                        }

                        if (Key == "timeout")
                        {
                            // Changes the resend wait for all later requests; 500 means 50 ticks.
                            TimeoutMs = int.Parse(s);
                            break;
                        }
                        if (Key == "ignoreerror")
                        {
                            // Only '1' enables; any other value disables.
                            if (s.Trim() == "1")
                            {
                                AutoIgnore = true;
                            }
                            else
                            {
                                AutoIgnore = false;
                            }
                            break; // enable or disable ignoring errors
                        }

                        // process next telegram
                        if (this.ComChannel == null)
                        {
                            // The remaining keys need a connection; without one the script ends
                            // with a host error. With a channel open, an unknown key does nothing
                            // and the next tick reads the next line.
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_ERR_REPLY;
                            DataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_HOST;
                            break;
                        }

                        // 'command,key,value' takes two decimal numbers. Without a second comma
                        // both are 0, so 'command,5' sends key 0 and value 0. Key 3 also copies
                        // the value into the password box.
                        if (Key == "command")
                        {
                            i2 = s.IndexOf(",");
                            if (i2 >= 0)
                            {
                                Key = s.Substring(0, i2);
                                CommandKey = uint.Parse(Key);
                                s = s.Substring(i2 + 1);
                                CommandValue = uint.Parse(s);
                                if (CommandKey == 3)
                                {
                                    textbox_password.Text = s;
                                }
                            }
                            else
                            {
                                CommandValue = 0;
                                CommandKey = 0;
                            }
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_EXEC_CMD;
                            break;
                        }

                        // 'download,local,remote' sends the local file to the target; without a
                        // second comma the local name is empty.
                        if (Key == "download")
                        {
                            i2 = s.IndexOf(",");
                            if (i2 >= 0)
                            {
                                Key = s.Substring(0, i2);
                                s = s.Substring(i2 + 1);
                            }
                            else
                            {
                                Key = "";
                            }
                            StartDownload(Key.Trim(), s.Trim());
                            break;
                        }

                        // 'upload,remote,local' copies the target file into the local file.
                        if (Key == "upload")
                        {
                            i2 = s.IndexOf(",");
                            if (i2 >= 0)
                            {
                                Key = s.Substring(0, i2);
                                s = s.Substring(i2 + 1);
                            }
                            else
                            {
                                Key = ""; 
                            }
                            StartUpload(Key.Trim(), s.Trim());
                            break;
                        }

                        // Deletes the path after the second comma, or the only argument when there
                        // is no second comma.
                        if (Key == "delete")
                        {
                            i2 = s.IndexOf(",");
                            if (i2 >= 0)
                            {
                                Key = s.Substring(0, i2);
                                s = s.Substring(i2 + 1);
                            }
                            else
                            {
                                Key = "";
                            }

                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_DELETE;
                            DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
                            DataBuf.ToBuf(s.Trim());
                            TxFrameCnt++;
                            StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
                            TimeoutCounter = 0;
                            RetryCnt = MAX_RETRY_CNT;
                            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
                            break;
                        }
                    }
                    catch
                    {
                        // Any parse error, such as a non-numeric delay, and a failed connect
                        // rethrown by button_connection_Click end the script with a syntax error.
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_ERR_REPLY;
                        DataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_ERR_CMDFILE_SYNTAX;
                    }
                    break;
                default:
                    break;
            }
            Timer_Active = false;
        }
        /// <summary>
        /// Called by the channel with received bytes. It returns 0 while fewer bytes have arrived
        /// than the big-endian length in the first two, else the whole buffer length. An accepted
        /// reply is copied into DataBuf, StateMachine moves to the next step and a tick runs at
        /// once.
        /// </summary>
        int OnResponseReceived(CallbackResult sr)
        {
            RxFrameCnt++;
            // Replies that arrive with no wait pending, such as late answers to a frame already
            // given up on, are counted and discarded.
            if ((StateMachine & (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY) == 0)
            {
                return sr.bufLen;
            }
            if (sr.bufLen < 2) { return 0; }
            int i = sr.buf[0] << 8;
            i += sr.buf[1];
            if (sr.bufLen < i) { return 0; }
            Response_Active = true; // Memory Lock Acknowledge Data

            RxDataBuf.BufToHdr(sr.buf);
            // FrameLen must cover the header and fit both the received data and DataBuf.buf, so
            // the payload copies below stay in range.
            if (RxDataBuf.FrameLen < 0x10 || RxDataBuf.FrameLen > i || RxDataBuf.FrameLen > DataBuf.buf.Length)
            {
                // malformed frame, drop it and let the resend handle it
                Response_Active = false;
                return sr.bufLen;
            }
            if (RxDataBuf.ReqRsp != FtpBuf.FtpReqRsp.FILE_TRANS_RESPONSE)
            {
                // A busy target restarts the retry count, so waiting goes on; resends still happen
                // at the usual interval.
                if (RxDataBuf.ReqRsp == FtpBuf.FtpReqRsp.FILE_TRANS_BUSY)
                {
                    RetryCnt = MAX_RETRY_CNT;
                    Response_Active = false;
                    RemoteBusyFlag = true;
                    return sr.bufLen;
                }

                // With ignoreerror, a failed open in a running script goes straight to the next
                // line, and any other error reply is turned into an empty success reply.
                if (AutoIgnore)
                {
                    if (RxDataBuf.Command == FtpBuf.FtpCmd.FILE_TRANS_OPEN)
                    {
                        if (AutoState == AUTO_RESULT_BUSY)
                        {
                            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;
                            Response_Active = false;
                            return sr.bufLen;
                        }
                    }
                    RxDataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_RESPONSE;
                    RxDataBuf.FrameLen = 0x10;
                }
                else
                {
                    if (RxDataBuf.Command == FtpBuf.FtpCmd.FILE_TRANS_CAPABILITY)
                    {
                        // older targets do not know the capability request
                        RxDataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_RESPONSE;
                        // Size 0 leaves all capability bits clear.
                        RxDataBuf.Size = 0;
                    }
                    else if (RxDataBuf.Command == FtpBuf.FtpCmd.FILE_TRANS_DISCONNECT)
                    {
                        // A rejected disconnect still closes the channel.
                        RxDataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_RESPONSE;
                    }
                    else
                    {
                        // Other errors go to the ERR_REPLY state with the target's code.
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_ERR_REPLY;
                        DataBuf.ReqRsp = RxDataBuf.ReqRsp;
                        Response_Active = false;
                        return sr.bufLen;
                    }
                }
            }
            // Only the header fields are copied; the payload is copied per state below.
            DataBuf.FrameLen = RxDataBuf.FrameLen;
            DataBuf.Command = RxDataBuf.Command;
            DataBuf.ReqRsp = RxDataBuf.ReqRsp;
            DataBuf.Size = RxDataBuf.Size;
            DataBuf.Pos = RxDataBuf.Pos;
            DataBuf.Date = RxDataBuf.Date;
            DataBuf.Time = RxDataBuf.Time;

        switch (StateMachine & 0xff) // remove flag bits
            {
                case (int)FtpBuf.FtpCmd.FILE_TRANS_CAPABILITY:
                    // Only the four requested bits are kept.
                    Capabilities = (DataBuf.Size & 0x0f);
                    StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_SHUTDOWN;
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_SHUTDOWN:
                    DataBuf.RemoteLen = (int)DataBuf.Size;
                    StateMachine = 0x86; // login with password
                    if (AutoState == AUTO_RESULT_BUSY)
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;


                    // A Pos above the local buffer size is refused as a parameter error.
                    if (DataBuf.Pos > (int)FtpBuf.FtpByteConst.FTP_MAX_DATABUF)
                    {
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_ERR_REPLY;
                        DataBuf.ReqRsp = FtpBuf.FtpReqRsp.FILE_TRANS_ERR_PARAMETER;
                    }
                    // RemoteLen is capped so that data blocks fit DataBuf.buf.
                    if ((int)FtpBuf.FtpByteConst.FTP_MAX_DATABUF < DataBuf.RemoteLen)
                    {
                        DataBuf.RemoteLen = (int)FtpBuf.FtpByteConst.FTP_MAX_DATABUF;
                    }

                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST:
                    // The first 4 payload bytes are the handle that the following READMULTIDIR and
                    // FTP_CLOSE frames use.
                    Array.Copy(sr.buf, 0x10, DataBuf.Handle, 0, 4);
                    StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_READMULTIDIR;
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_READMULTIDIR:
                    Array.Copy(sr.buf, 0x10, DataBuf.buf, 0x10, DataBuf.FrameLen - 0x10);
                    StateMachine = 0x81; // directory entries received
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_FTP_CLOSE:
                    StateMachine=0;
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_OPEN:
                    // The handle from the open reply goes into every WRITE, READ and CLOSE frame
                    // of this transfer.
                    Array.Copy(sr.buf, 0x10, DataBuf.Handle, 0, 4);
                    StateMachine = 0x83; // remote file opened
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_WRITE:
                    Array.Copy(sr.buf, 0x10, DataBuf.buf, 0x10, DataBuf.FrameLen - 0x10);
                    StateMachine = 0x82; // file data received
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_CLOSE:
                    StateMachine = 0x85; // remote file closed
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_READ:
                    StateMachine = 0x84; // file data sent
                    break;
                // Delete and rename relist the remote directory by hand; in a script the next line
                // follows.
                case (int)FtpBuf.FtpCmd.FILE_TRANS_DELETE:
                    StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST;
                    if (AutoState == AUTO_RESULT_BUSY)
                    {
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;
                    }
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_RENAME:
                    StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST;
                    break;
                case 0x86: // login with password
                    StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST;
                    if (AutoState == AUTO_RESULT_BUSY)
                    {
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;
                    }
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_EXEC_CMD:
                    StateMachine = 0x87; // command result received
                    if (AutoState == AUTO_RESULT_BUSY)
                    {
                        StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_REMOTECMDINTERPRETER;
                    }
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_KEEPALIVE:
                    StateMachine = 0;
                    break;
                case (int)FtpBuf.FtpCmd.FILE_TRANS_DISCONNECT:
                    // close the channel on the next tick
                    RetryCnt = 1;
                    // RetryCnt 1 and a counter just above the limit make the next tick take the
                    // timeout branch, which closes the channel. With TimeoutMs 200 the counter
                    // becomes 21, and the tick raises it to 22.
                    TimeoutCounter = TimeoutMs / TIMER_INTERVAL + 1;
                    break;
                default:
                    StateMachine = 0;
                    break;
            }
            Response_Active = false;
            // Handles the new state at once instead of waiting for the next 10 ms tick. If a tick
            // is already running, the call returns and the timer picks the state up.
            timer2_Tick(null);
            return sr.bufLen;
        }

        /// <summary>
        /// 'Transfer to local' fetches the selected remote file into the selected local directory
        /// under the same name.
        /// </summary>
        private void button_remote_transfer_Click(object sender, EventArgs e)
        {
            if (this.localPath.DriveDir == "")
            {
                MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Exclamation, "INFO", "Select local directory first");
                return;
            }
            if (this.remotePath.FName == "")
            {
                MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Exclamation, "INFO", "Select remote file first");
                return;
            }
            if (remotePath.FName == "\t")
            {
                // '\t' marks a nameless entry; it is cleared so that the full name is the
                // directory itself.
                remotePath.FName = "";
            }
            string remotefile = CreateFullName(remotePath);
            StartUpload(remotefile, this.localPath.DriveDir + this.remotePath.FName);
        }
        /// <summary>
        /// Copies a remote file into a local file. Only the OPEN frame is sent here; the local file
        /// is created when the open reply arrives in state 0x83, and WRITE requests follow.
        /// </summary>
        private void StartUpload(string remotefile, string localfile)
        {
            LocalTrans.Write = true;
            LocalTrans.Name = localfile;
            LocalTrans.RemoteName = remotefile;
            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_OPEN;
            DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
            DataBuf.Size = 0; // File Transfer START
            DataBuf.ToBuf(remotefile);
            TxFrameCnt++;
            StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
            TimeoutCounter = 0;
            RetryCnt = MAX_RETRY_CNT;
           
            SwitchControls(false);
            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
        }

        /// <summary>
        /// 'Transfer to remote' sends the selected local file into the selected remote directory
        /// under the same name.
        /// </summary>
        private void button_local_transfer_Click(object sender, EventArgs e)
        {
            if (remotePath.DriveDir == "")
            {
                MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Exclamation, "INFO", "Select remote directory first");
                return;
            }
            if (localPath.FName == "")
            {
                MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Exclamation, "INFO", "Select local file first");
                return;
            }
            string localfile = CreateFullName(localPath);
            StartDownload(localfile, remotePath.DriveDir + localPath.FName);
        }
        /// <summary>
        /// Sends a local file to the target, starting with an OPEN frame that carries the local
        /// file's FAT date and time. The local file is only opened when the open reply arrives.
        /// </summary>
        private void StartDownload(string localfile, string remotefile)
        {
            LocalTrans.Write = false;
            LocalTrans.Name = localfile;
            LocalTrans.RemoteName = remotefile;
            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_OPEN;
            DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
            FileInfo fi = new FileInfo(LocalTrans.Name);
            // With 64-bit file size support the open frame announces the local length; otherwise
            // Size is 1. If the local file does not exist, opening it in state 0x83 fails once the
            // open reply arrives.
            if ((Capabilities & (int)FtpBuf.FtpFunctions.FTP_FUNC_64BITFILESIZE) > 0 && fi.Exists)
            {
                DataBuf.Size = (uint)fi.Length;
            }
            else
            {
                DataBuf.Size = 1;
            }
            ToFatDT(fi.LastWriteTime, ref DataBuf.Date, ref DataBuf.Time);
            DataBuf.ToBuf(remotefile);
            TxFrameCnt++;
            StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
            TimeoutCounter = 0;
            RetryCnt = MAX_RETRY_CNT;
            SwitchControls(false);
            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
        }
        /// <summary>
        /// Asks for confirmation, then sends DELETE; the reply relists the remote directory.
        /// </summary>
        private void button_remote_delete_Click(object sender, EventArgs e)
        {
            if (remotePath.FName == "")
            {
                MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Exclamation, "INFO", "Select remote file first");
                return;
            }
            if (remotePath.FName == "\t")
            {
                remotePath.FName = "";
            }
            string remotefile = CreateFullName(remotePath);
            if (DialogResult.OK != MyDialog.ExecuteDialog(MessageBoxButtons.OKCancel, MessageBoxIcon.Question, remotefile, "Delete remote file ?"))
            {
                return;
            }
            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_DELETE;
            DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
            DataBuf.ToBuf(remotefile);
            TxFrameCnt++;
            StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
            TimeoutCounter = 0;
            RetryCnt = MAX_RETRY_CNT;
            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
        }

        /// <summary>
        /// Asks for a new name in the same directory; an unchanged name sends nothing.
        /// </summary>
        private void button_remote_rename_Click(object sender, EventArgs e)
        {
            if (remotePath.FName == "")
            {
                MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Exclamation, "INFO", "Select remote file first");
                return;
            }
            if (remotePath.FName == "\t")
            {
                remotePath.FName = "";
            }
            string FullName = CreateFullName(remotePath);
            if (DialogResult.OK != MyDialog.ExecuteDialog(MessageBoxButtons.OKCancel, MessageBoxIcon.None, FullName, "Enter new file name", remotePath.FName))
            {
                return;
            }
            if (MyDialog.ResultText == remotePath.FName)
            {
                return;
            }
            // The payload is the old full name, a NUL, then the new full name, e.g. 'C:\a.txt',
            // NUL, 'C:\b.txt'.
            FullName = FullName + "\0" + remotePath.DriveDir + MyDialog.ResultText;
            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_RENAME;
            DataBuf.Command = (FtpBuf.FtpCmd)StateMachine;
            DataBuf.ToBuf(FullName);
            TxFrameCnt++;
            StateMachine = (int)DataBuf.Command | (int)FtpBuf.FtpCmd.FILE_TRANS_WAIT_REPLY;
            TimeoutCounter = 0;
            RetryCnt = MAX_RETRY_CNT;
            this.ComChannel.SendBytes(DataBuf.buf, DataBuf.FrameLen);
        }

        /// <summary>
        /// Only works while idle; the listing itself is sent on the next tick.
        /// </summary>
        private void button_remote_refresh_Click(object sender, EventArgs e)
        {
            if (this.StateMachine == 0)
            {
                TreeNode node = treeViewRemote.SelectedNode;
                if (node != null)
                {
                    LabelRemoteAccess.Text = "Access:" + (string)node.Tag;
                }
                this.StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST; // relist listview
            }
        }

        /// <summary>
        /// Formats a byte count in the unit chosen in the Size box. KiB and MiB use two decimals in
        /// the current culture, so 1536 gives '1.50 K' where the decimal mark is a point.
        /// </summary>
        string GetScaledSize(uint Size)
        {
            string s, u;
            if (radioButtonMiBytes.Checked)
            {
                u = " M";
                s = ((float)Size/1048576.0).ToString("F");
             }
            else if (radioButtonKiBytes.Checked)
            {
                u = " K";
                s = ((float)Size/1024.0).ToString("F");
            }
            else 
            {
                u = " B";
                s = Size.ToString();
            }
            return s + u;
        }

        private void button_local_refresh_Click(object sender, EventArgs e)
        {
            this.local_refresh();
        }
        /// <summary>
        /// Adds a placeholder child so that the tree shows an expand marker for a node whose
        /// children are not loaded; only a collapsed node without children gets one. Returns
        /// whether one was added.
        /// </summary>
        public bool FakeNode(TreeNode pTreeNodeToFake)
        {
            bool fSuccess = false;
            if (pTreeNodeToFake != null && 
                !pTreeNodeToFake.IsExpanded &&
                pTreeNodeToFake.Nodes.Count == 0)
            {
                TreeNode tn = new TreeNode("fake");
                tn.Tag = "fake"; // Hidden Tag
                pTreeNodeToFake.Nodes.Add(tn);
                fSuccess = true;
            }
            return fSuccess;
        }
        /// <summary>
        /// The Tag keeps the access level, which is read back when the node is selected.
        /// </summary>
        public void AddDriveNode(TreeView tv, string name, string AccessLevel)
        {
            TreeNode tn = new TreeNode(name);
            tn.Tag = AccessLevel;
            if (tv.ImageList != null && tv.ImageList.Images.Count > 0)
            {
                tn.ImageIndex = 0;
                tn.SelectedImageIndex = 0;
            }
            FakeNode(tn);
            tv.Nodes.Add(tn);
        }
        /// <summary>
        /// Directory nodes get the folder image and a placeholder so they can be expanded; file
        /// nodes get the third image and no placeholder.
        /// </summary>
        public void AddDirFileNode(TreeView tv, TreeNode tn, string name, bool isDir)
        {
            TreeNode tnNew = new TreeNode(name);
            if (isDir)
            {
                if (tv.ImageList != null && tv.ImageList.Images.Count > 1)
                {
                    tnNew.ImageIndex = 1;
                    tnNew.SelectedImageIndex = 1;
                }
                FakeNode(tnNew);
                tn.Nodes.Add(tnNew);
            }
            else
            {   // File Node
                if (tv.ImageList != null && tv.ImageList.Images.Count > 2)
                {
                    tnNew.ImageIndex = 2;
                    tnNew.SelectedImageIndex = 2;
                }
                tn.Nodes.Add(tnNew);
            }
        }

        /// <summary>
        /// Fills a local directory node with its subdirectories when it is expanded; files are only
        /// shown in the list. If the directory cannot be read, the expansion is cancelled and the
        /// placeholder restored so it can be tried again.
        /// </summary>
        private void BuildSubList(TreeViewCancelEventArgs e)
        {
            if (e.Action == TreeViewAction.Expand)
            {
                try
                {
                    DirectoryInfo dir = new DirectoryInfo(CreateFullPath(e.Node));
                    // Add a node for each directory
                    if (dir != null)
                    {
                        foreach (FileSystemInfo info in dir.GetFileSystemInfos())
                        {
                            // If this entry is a Directory, then add it.
                            if (info.GetType() == typeof(DirectoryInfo))
                            {
                                DirectoryInfo d = (DirectoryInfo)info;
                                AddDirFileNode(treeViewLocal, e.Node, d.Name, true);
                            }
                        }
                    }
                }
                catch
                {
                    e.Cancel = true;
                    FakeNode(e.Node);
                }
            }
        }

        /// <summary>
        /// Adds one root node per logical drive; if the drives cannot be read, a single node shows
        /// the error text.
        /// </summary>
        private void BuildDriveList()
        {
            int i;
            string[] array = new string[1];
            try
            {
                array = System.IO.Directory.GetLogicalDrives();

            }
            catch { array[0] = "Exception building drive list !"; }

            for (i = 0; i < array.Length; i++)
            {
                AddDriveNode(this.treeViewLocal, array[i], "");
            }
        }

        /// <summary>
        /// Selecting a local node makes its path the local directory with a trailing separator, so
        /// 'C:\' then 'Data' gives 'C:\Data\'. It also clears the file choice and relists.
        /// </summary>
        private void treeViewLocal_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            this.localPath.DriveDir = CreateFullPath(e.Node);
            if (!this.localPath.DriveDir.EndsWith("\\") && !this.localPath.DriveDir.EndsWith("/"))
            {
                this.localPath.DriveDir += "\\";
            }
            this.localPath.FName = "";
            this.label_local.Text = localPath.DriveDir;
            this.local_refresh();

        }

        /// <summary>
        /// Replaces a placeholder with the real subdirectories and leaves a node that is already
        /// filled as it is.
        /// </summary>
        private void treeViewLocal_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            if (e.Node.Nodes.Count > 0)
            {
                // Have we FAKED a node for this item we wish to expand?
                if (e.Node.Nodes[0].Tag != null)
                {
                    // Yes! We have a node faked. Lets build the sub nodes...
                    if (e.Node.Nodes[0].Tag.ToString() == "fake")
                    {
                        // Cleanly done!
                        e.Node.Nodes.Clear();

                        // Build our child list.
                        BuildSubList(e);
                    }
                }
            }
        }

        /// <summary>
        /// Used by both trees. Dropping the children on collapse and putting a placeholder back
        /// makes the next expand read the directory again.
        /// </summary>
        private void treeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.Nodes.Clear();
            TreeNode faked = new TreeNode("fake");
            faked.Tag = "fake";
            e.Node.Nodes.Add(faked);
        }
        /// <summary>
        /// Joins node texts from the root down with one separator, without doubling it after drive
        /// names that end in one: 'C:\', 'Sub', 'Data' gives 'C:\Sub\Data'.
        /// </summary>
        string CreateFullPath(TreeNode tn)
        {
            string s = tn.Text;
            while (tn.Parent != null)
            {
                tn = tn.Parent;
                if(tn.Text.EndsWith("\\") || tn.Text.EndsWith("/"))
                {
                    s = tn.Text + s;
                }
                else
                {
                    s = tn.Text + "\\" + s;
                }
            }
            return s;
        }

        private void listView_local_Click(object sender, EventArgs e)
        {
            if (listView_local.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem item = listView_local.SelectedItems[0];
            localPath.FName = item.Text;
            this.label_local.Text = CreateFullName(localPath);
        }

        /// <summary>
        /// Joins the directory and the file name with exactly one separator between them.
        /// </summary>
        string CreateFullName(PathControl p)
        {
            if (p.DriveDir.EndsWith("\\") || p.DriveDir.EndsWith("/"))
            {
                return p.DriveDir + p.FName;
            }
            return p.DriveDir + "\\" + p.FName;

        }
        /// <summary>
        /// Nodes of the remote tree are only added as drives, so expanding one just removes its
        /// placeholder.
        /// </summary>
        private void treeViewRemote_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Nodes.Count > 0)
            {
                // Have we FAKED a node for this item we wish to expand?
                if (e.Node.Nodes[0].Tag != null)
                {
                    // Yes! We have a node faked. Lets build the sub nodes...
                    if (e.Node.Nodes[0].Tag.ToString() == "fake")
                    {
                        // Cleanly done!
                        e.Node.Nodes.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Ignored unless idle, so a running exchange is not cut off, though the selection itself
        /// still changes. Otherwise the node's path becomes the remote directory, and the next tick
        /// lists it.
        /// </summary>
        private void treeViewRemote_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (StateMachine != 0)
            {
                return;
            }
            this.remotePath.DriveDir = CreateFullPath(e.Node);
            this.remotePath.FName = "";
            label_remote.Text = this.remotePath.DriveDir;
            LabelRemoteAccess.Text = "Access:" + (string)e.Node.Tag; // Hidden
            StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST; // relist listview
        }

        /// <summary>
        /// Clicking the node that is already selected raises no BeforeSelect, so this relists it.
        /// </summary>
        private void treeViewRemote_Click(object sender, EventArgs e)
        {
            Point p = treeViewRemote.PointToClient(Cursor.Position);
            TreeNode tn = treeViewRemote.GetNodeAt(p);
            if (tn != null && tn == treeViewRemote.SelectedNode)
            {
                if (StateMachine != 0)
                {
                    return;
                }
                this.remotePath.DriveDir = CreateFullPath(tn);
                this.remotePath.FName = "";
                label_remote.Text = this.remotePath.DriveDir;
                LabelRemoteAccess.Text = "Access:" + (string)tn.Tag; // Hidden
                StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_GETFILELIST; // relist listview
            }
        }

        /// <summary>
        /// Keeps the remote file choice and the access label in step with the list. It is also
        /// called on every selection change, so arrow keys update them too.
        /// </summary>
        private void listView_remote_Click(object sender, EventArgs e)
        {
            if (listView_remote.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem item = listView_remote.SelectedItems[0];
            remotePath.FName = item.Text;
            // To the buttons an empty FName means nothing is selected, so a nameless entry is
            // stored as a tab and turned back into '' before use.
            if (remotePath.FName == "")
            {
                remotePath.FName = "\t"; // Flag for root directory
            }
            label_remote.Text = CreateFullName(remotePath);
            LabelRemoteAccess.Text = "Access:" + (string)item.Tag; // first Tag = ACL; Hidden
        }

        private void buttonInfo_Click(object sender, EventArgs e)
        {
            object[] attributes = typeof(FtpControl).Assembly.GetCustomAttributes(
                                                        typeof(AssemblyTitleAttribute), false);
            AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];

            attributes = typeof(FtpControl).Assembly.GetCustomAttributes(
                                                            typeof(AssemblyCopyrightAttribute), false);
            AssemblyCopyrightAttribute copyrightAttribute = (AssemblyCopyrightAttribute)attributes[0];
            string s = titleAttribute.Title + "\n";
            s += typeof(FtpControl).Assembly.GetName().Version + "\n";
            s += copyrightAttribute.Copyright;
            MyDialog.ExecuteDialog(MessageBoxButtons.OK, MessageBoxIcon.Asterisk, "INFO", s);
        }

        /// <summary>
        /// Parses decimal, or hex when the text ends in 'h' or starts with '0x' or '16#': '1Ah',
        /// '0x1A' and '16#1A' all give 26. The markers are removed wherever they occur. Empty text
        /// and anything unparsable give 0.
        /// </summary>
        public static int AldarioHexOrIntStringToInt(string aldarioHexString)
        {
            aldarioHexString = aldarioHexString.Trim();

            if (string.IsNullOrEmpty(aldarioHexString))
                return 0;

                try
                {
                    if (aldarioHexString.EndsWith("h") || aldarioHexString.StartsWith("0x") || aldarioHexString.StartsWith("16#"))
                    return System.Int32.Parse(aldarioHexString.Replace("h", string.Empty).Replace("0x", string.Empty).Replace("16#", string.Empty).Trim(),
                        System.Globalization.NumberStyles.HexNumber);
                    else
                    {
                        return System.Int32.Parse(aldarioHexString);
                    }
                }
                catch
                {
                    return 0;
                }
        }
        /// <summary>
        /// Only works while idle. The command chosen in the dialog is sent on the next tick, with
        /// its list index as key and its text, decimal or hex, as value.
        /// </summary>
        private void Button_RemoteCommand_Click(object sender, EventArgs e)
        {
            if (this.StateMachine != 0)
            {
                return;
            }
            this.CmdWin.ShowDialog();
            if (CmdWin.DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                return; 
            }
            this.CommandKey = (uint)(this.CmdWin.comboBoxCommands.SelectedIndex);
            this.CommandValue = (uint)AldarioHexOrIntStringToInt(this.CmdWin.textBox1.Text);
            this.StateMachine = (int)FtpBuf.FtpCmd.FILE_TRANS_EXEC_CMD;
        }

        /// <summary>
        /// INS renames and DEL deletes the selected remote file, but only while the remote buttons
        /// are enabled.
        /// </summary>
        private void listView_remote_KeyUp(object sender, KeyEventArgs e)
        {
            if (groupBox_remote.Enabled)
            {
                switch (e.KeyValue)
                {
                    case (int)Keys.Insert: // INS
                        this.button_remote_rename_Click(sender, e);
                        break;
                    case (int)Keys.Delete: // DEL
                        this.button_remote_delete_Click(sender, e);
                        break;
                }
            }
        }

        private void listView_remote_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            listView_remote_Click(sender, e);
        }

        /// <summary>
        /// Enter relists with the new mask; marking the key handled keeps the text box from
        /// processing it further.
        /// </summary>
        private void textBoxRemoteMask_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                button_remote_refresh_Click(sender, e);
            }
        }

        /// <summary>
        /// Same handling for the local list.
        /// </summary>
        private void textBoxLocalMask_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                button_local_refresh_Click(sender, e);
            }
        }
        /// <summary>
        /// Removes the shown host from the list; the registry keeps it until the next connect saves
        /// the list.
        /// </summary>
        private void buttonRemoveHost_Click(object sender, EventArgs e)
        {
            int i;
            i = combobox_connection.Items.IndexOf(combobox_connection.Text);
            if (i >= 0)
            {
                combobox_connection.Items.RemoveAt(i);
            }

        }

        /// <summary>
        /// Walks localPath.DriveDir one segment at a time and expands each matching node so its
        /// children exist, then selects the deepest node found; 'C:\Data\Logs\' is matched as
        /// 'C:\', 'Data', 'Logs'. Setting SelectedNode fires treeViewLocal_BeforeSelect, which sets
        /// localPath to that node and refreshes the list.
        /// </summary>
        void SelectLocalNode()
        {
            int i, i2;
            string s, n;
            TreeViewCancelEventArgs tvce;
            TreeNode tsn = null;
            TreeNodeCollection tn;
            bool FirstSegment;

            s = localPath.DriveDir;
            tn = treeViewLocal.Nodes;
            FirstSegment = true;
            while (s != "")
            {
                i = s.IndexOf("\\");
                if (FirstSegment && s.StartsWith("/"))
                {
                    i = 0; // Mono's drive "/" is the first segment
                }
                if (i >= 0)
                {
                    if (FirstSegment)
                    {
                        // The first segment keeps its separator, to match drive node texts such as
                        // 'C:\'.
                        n = s.Substring(0, i + 1);
                        FirstSegment = false;
                    }
                    else
                    {
                        n = s.Substring(0, i);
                    }
                    s = s.Substring(i + 1, s.Length - i - 1);
                    tvce = null;
                    for (i2 = 0; i2 < tn.Count; i2++)
                    {
                        if (n == tn[i2].Text)
                        {
                            tsn = tn[i2];
                            tvce = new TreeViewCancelEventArgs(tsn, false, TreeViewAction.Expand);
                            treeViewLocal_BeforeExpand(this, tvce);
                            tn = tsn.Nodes;
                            break;
                        }

                    }
                    if (tvce == null) { break; } // folder gone: the last one found is selected
                }
            }
            treeViewLocal.SelectedNode = tsn;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SelectLocalNode();
        }
    } // end of class FtpControl
} // end of namespace ZenteRex
