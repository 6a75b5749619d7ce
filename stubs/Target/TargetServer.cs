// Stands in for the controller target, a device: answers FtpControl's requests on UDP at
// 127.0.0.1 from a folder. Each subfolder with a one-letter name is a drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ZenteRex;
using Cmd = ZenteRex.FtpBuf.FtpCmd;
using Rsp = ZenteRex.FtpBuf.FtpReqRsp;

namespace Target
{
    public class TargetServer
    {
        const int FrameLimit = 1024;
        const uint PasswordKey = 3;
        const uint Capabilities = (uint)(FtpBuf.FtpFunctions.FTP_FUNC_LINKTIMER | FtpBuf.FtpFunctions.FTP_FUNC_64BITFILESIZE | FtpBuf.FtpFunctions.FTP_FUNC_ACLACCESSLEVEL);

        class Listing
        {
            public List<byte[]> Entries = new List<byte[]>();
            public int Next;
        }

        class OpenFile
        {
            public FileStream Stream;
            public bool Written;
            public UInt16 Date, Time;
        }

        readonly string root;
        readonly uint? password;
        readonly UdpClient udp;
        readonly Dictionary<uint, object> handles = new Dictionary<uint, object>();
        readonly Dictionary<uint, uint> registers = new Dictionary<uint, uint>();
        uint nextHandle = 1;
        bool loggedIn;
        Thread thread;

        public TargetServer(string folder, int port, uint? password)
        {
            root = folder;
            this.password = password;
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        }

        public int Port { get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; } }

        public void Start()
        {
            thread = new Thread(Serve) { IsBackground = true, Name = "target" };
            thread.Start();
        }

        public void Stop()
        {
            udp.Close();
            thread.Join();
            CloseAll();
        }

        void Serve()
        {
            while (true)
            {
                IPEndPoint from = null;
                byte[] frame;
                try
                {
                    frame = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue; // an earlier reply was refused
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                if (frame.Length < 0x10)
                {
                    continue;
                }
                FtpBuf request = new FtpBuf();
                request.BufToHdr(frame);
                FtpBuf reply = new FtpBuf { Command = request.Command };
                Rsp code;
                try
                {
                    code = Answer(request, frame, reply);
                }
                catch (Exception)
                {
                    code = Rsp.FILE_TRANS_ERR_FILE_REMOTE;
                }
                if (code != Rsp.FILE_TRANS_RESPONSE)
                {
                    reply = new FtpBuf { Command = request.Command };
                    reply.ToBuf();
                }
                reply.buf[3] = (byte)code;
                try
                {
                    udp.Send(reply.buf, reply.FrameLen, from);
                }
                catch (SocketException)
                {
                }
            }
        }

        Rsp Answer(FtpBuf request, byte[] frame, FtpBuf reply)
        {
            switch (request.Command)
            {
                case Cmd.FILE_TRANS_CAPABILITY:
                    reply.Size = request.Size & Capabilities;
                    break;
                case Cmd.FILE_TRANS_SHUTDOWN:
                    reply.Size = reply.Pos = FrameLimit;
                    break;
                case Cmd.FILE_TRANS_KEEPALIVE:
                    reply.Size = request.Size;
                    break;
                case Cmd.FILE_TRANS_DISCONNECT:
                    CloseAll();
                    break;
                case Cmd.FILE_TRANS_EXEC_CMD:
                    if (request.Size == PasswordKey)
                    {
                        loggedIn = password == null || request.Pos == password;
                        if (!loggedIn)
                        {
                            return Rsp.FILE_TRANS_ERR_ACCESS;
                        }
                        break;
                    }
                    uint old;
                    registers.TryGetValue(request.Size, out old);
                    registers[request.Size] = request.Pos;
                    reply.Size = old;
                    break;
                default:
                    if (password != null && !loggedIn)
                    {
                        return Rsp.FILE_TRANS_ERR_ACCESS;
                    }
                    return AnswerFile(request, frame, reply);
            }
            reply.ToBuf();
            return Rsp.FILE_TRANS_RESPONSE;
        }

        Rsp AnswerFile(FtpBuf request, byte[] frame, FtpBuf reply)
        {
            string text = Text(frame, request.FrameLen);
            object handle;
            switch (request.Command)
            {
                case Cmd.FILE_TRANS_GETFILELIST:
                    Listing listing = new Listing();
                    if (text == "")
                    {
                        foreach (DirectoryInfo d in new DirectoryInfo(root).GetDirectories().Where(d => d.Name.Length == 1).OrderBy(d => d.Name))
                        {
                            listing.Entries.Add(Entry(d.Name.ToUpper() + ":", 0, 0, 0, 2));
                        }
                    }
                    else
                    {
                        int cut = text.LastIndexOf('\\');
                        DirectoryInfo dir = new DirectoryInfo(LocalPath(text.Substring(0, cut + 1)));
                        if (!dir.Exists)
                        {
                            return Rsp.FILE_TRANS_ERR_FILE_REMOTE;
                        }
                        foreach (FileInfo fi in dir.GetFiles(text.Substring(cut + 1)).OrderBy(f => f.Name))
                        {
                            UInt16 date, time;
                            ToFat(fi.LastWriteTime, out date, out time);
                            listing.Entries.Add(Entry(fi.Name, (uint)fi.Length, date, time, (byte)(fi.IsReadOnly ? 1 : 2)));
                        }
                    }
                    return NewHandle(listing, reply);
                case Cmd.FILE_TRANS_READMULTIDIR:
                    if (!handles.TryGetValue(Number(frame, 0x10), out handle) || !(handle is Listing))
                    {
                        return Rsp.FILE_TRANS_ERR_PARAMETER;
                    }
                    Listing l = (Listing)handle;
                    reply.Pos = (uint)l.Entries.Count;
                    int length = 0;
                    while (l.Next < l.Entries.Count && 0x10 + length + l.Entries[l.Next].Length <= FrameLimit)
                    {
                        l.Entries[l.Next].CopyTo(reply.buf, 0x10 + length);
                        length += l.Entries[l.Next++].Length;
                    }
                    reply.ToBuf((UInt16)(0x10 + length));
                    break;
                case Cmd.FILE_TRANS_FTP_CLOSE:
                case Cmd.FILE_TRANS_CLOSE:
                    uint number = Number(frame, 0x10);
                    if (!handles.TryGetValue(number, out handle))
                    {
                        return Rsp.FILE_TRANS_ERR_PARAMETER;
                    }
                    handles.Remove(number);
                    Close(handle);
                    reply.ToBuf();
                    break;
                case Cmd.FILE_TRANS_OPEN:
                    OpenFile file = new OpenFile();
                    string path = LocalPath(text);
                    if (request.Size == 0)
                    {
                        if (!File.Exists(path))
                        {
                            return Rsp.FILE_TRANS_ERR_FILE_REMOTE;
                        }
                        file.Stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                        ToFat(File.GetLastWriteTime(path), out reply.Date, out reply.Time);
                    }
                    else
                    {
                        file.Stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                        file.Written = true;
                        file.Date = request.Date;
                        file.Time = request.Time;
                    }
                    return NewHandle(file, reply);
                case Cmd.FILE_TRANS_WRITE:
                    OpenFile source = FileOf(frame, 0x10);
                    if (source == null)
                    {
                        return Rsp.FILE_TRANS_ERR_PARAMETER;
                    }
                    source.Stream.Position = request.Pos;
                    int count = source.Stream.Read(reply.buf, 0x10, (int)Math.Min(request.Size, FrameLimit - 0x10));
                    reply.Size = (uint)count;
                    reply.Pos = request.Pos + (uint)count;
                    reply.ToBuf((UInt16)(0x10 + count));
                    break;
                case Cmd.FILE_TRANS_READ:
                    OpenFile target = FileOf(frame, 8);
                    if (target == null)
                    {
                        return Rsp.FILE_TRANS_ERR_PARAMETER;
                    }
                    uint offset = (uint)request.Date << 16 | request.Time;
                    target.Stream.Position = offset;
                    target.Stream.Write(frame, 0x10, request.FrameLen - 0x10);
                    reply.Size = (uint)(request.FrameLen - 0x10);
                    reply.Pos = offset + reply.Size;
                    reply.ToBuf();
                    break;
                case Cmd.FILE_TRANS_DELETE:
                    string doomed = LocalPath(text);
                    if (!File.Exists(doomed))
                    {
                        return Rsp.FILE_TRANS_ERR_FILE_REMOTE;
                    }
                    File.Delete(doomed);
                    reply.ToBuf();
                    break;
                case Cmd.FILE_TRANS_RENAME:
                    string[] names = text.Split('\0');
                    string from = names.Length < 2 ? null : LocalPath(names[0]);
                    if (from == null || !File.Exists(from))
                    {
                        return Rsp.FILE_TRANS_ERR_FILE_REMOTE;
                    }
                    File.Move(from, LocalPath(names[1]));
                    reply.ToBuf();
                    break;
                default:
                    return Rsp.FILE_TRANS_ERR_PARAMETER;
            }
            return Rsp.FILE_TRANS_RESPONSE;
        }

        Rsp NewHandle(object item, FtpBuf reply)
        {
            uint number = nextHandle++;
            handles[number] = item;
            reply.ToBuf(new byte[] { (byte)(number >> 24), (byte)(number >> 16), (byte)(number >> 8), (byte)number }, 4);
            return Rsp.FILE_TRANS_RESPONSE;
        }

        OpenFile FileOf(byte[] frame, int index)
        {
            object handle;
            handles.TryGetValue(Number(frame, index), out handle);
            return handle as OpenFile;
        }

        void Close(object handle)
        {
            OpenFile file = handle as OpenFile;
            if (file == null)
            {
                return;
            }
            string path = file.Stream.Name;
            file.Stream.Close();
            if (file.Written)
            {
                File.SetLastWriteTime(path, new DateTime(1980 + (file.Date >> 9), (file.Date >> 5) & 15, file.Date & 31,
                    file.Time >> 11, (file.Time >> 5) & 63, (file.Time & 31) * 2));
            }
        }

        void CloseAll()
        {
            foreach (object handle in handles.Values)
            {
                try
                {
                    Close(handle);
                }
                catch (Exception)
                {
                }
            }
            handles.Clear();
        }

        /// <summary>
        /// "C:\DIR\name" is the file DIR/name in the subfolder C of the served folder.
        /// </summary>
        string LocalPath(string path)
        {
            if (path.Length < 2 || path[1] != ':')
            {
                throw new ArgumentException("no drive: " + path);
            }
            List<string> parts = new List<string> { root, path.Substring(0, 1) };
            parts.AddRange(path.Substring(2).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries));
            return Path.Combine(parts.ToArray());
        }

        /// <summary>
        /// [name length][name][size 4][date 2][time 2][access 1], big-endian.
        /// </summary>
        static byte[] Entry(string name, uint size, UInt16 date, UInt16 time, byte access)
        {
            List<byte> entry = new List<byte> { (byte)name.Length };
            entry.AddRange(name.Select(c => (byte)c));
            entry.AddRange(new[] { (byte)(size >> 24), (byte)(size >> 16), (byte)(size >> 8), (byte)size });
            entry.AddRange(new[] { (byte)(date >> 8), (byte)date, (byte)(time >> 8), (byte)time, access });
            return entry.ToArray();
        }

        static string Text(byte[] frame, int frameLen)
        {
            string text = new string(frame.Skip(0x10).Take(frameLen - 0x10).Select(b => (char)b).ToArray());
            return text.TrimEnd('\0');
        }

        static uint Number(byte[] frame, int index)
        {
            return (uint)(frame[index] << 24 | frame[index + 1] << 16 | frame[index + 2] << 8 | frame[index + 3]);
        }

        static void ToFat(DateTime t, out UInt16 date, out UInt16 time)
        {
            date = (UInt16)((t.Year - 1980) << 9 | t.Month << 5 | t.Day);
            time = (UInt16)(t.Hour << 11 | t.Minute << 5 | t.Second / 2);
        }
    }
}
