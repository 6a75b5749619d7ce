using System;

namespace ZenteRex
{
    /// <summary>
    /// One protocol frame: a 16-byte big-endian header and its data. Header bytes 0-1 frame length
    /// (header included), 2 command, 3 request/response code, 4-7 Size, 8-11 Pos, 12-13 Date,
    /// 14-15 Time. The data starts at 0x10.
    /// </summary>
    public class FtpBuf
    {
        public enum FtpCmd
        {
            // wire commands, below 0x80
            FILE_TRANS_OPEN = 0x01,
            FILE_TRANS_CLOSE = 0x02,
            FILE_TRANS_READ = 0x03,
            FILE_TRANS_WRITE = 0x04,
            FILE_TRANS_DELETE = 0x05,
            FILE_TRANS_RENAME = 0x06,
            FILE_TRANS_GETFILELIST = 0x07,
            FILE_TRANS_READMULTIDIR = 0x08,
            FILE_TRANS_FTP_CLOSE = 0x09,
            FILE_TRANS_EXEC_CMD = 0x0A,
            FILE_TRANS_SHUTDOWN = 0x0B,
            FILE_TRANS_DISCONNECT = 0x0C,
            FILE_TRANS_KEEPALIVE = 0x0D,
            FILE_TRANS_CAPABILITY = 0x0E,
            // internal states of FtpControl, apart from its follow-up states 0x81..0x87
            FILE_TRANS_REMOTECMDINTERPRETER = 0xA0,
            FILE_TRANS_DELAY = 0xA1,
            FILE_TRANS_ERR_REPLY = 0xA2,
            // flag: a request is sent and its reply is awaited
            FILE_TRANS_WAIT_REPLY = 0x100
        }

        /// <summary>
        /// Request/response codes. Error codes are also the batch result numbers.
        /// </summary>
        public enum FtpReqRsp
        {
            FILE_TRANS_RESPONSE = 0,
            FILE_TRANS_REQUEST = 1,
            FILE_TRANS_BUSY = 2,
            FILE_TRANS_TIMEOUT = 20,
            FILE_TRANS_HOST = 21,
            FILE_TRANS_ERR_FILE_LOCAL = 22,
            FILE_TRANS_ERR_CMDFILE_SYNTAX = 23,
            FILE_TRANS_ERR_PARAMETER = 24,
            // 25: file transfer (offset) error, set by FtpControl as a number
            FILE_TRANS_ERR_FILE_REMOTE = 26,
            FILE_TRANS_ERR_ACCESS = 27
        }

        /// <summary>
        /// Capability bits, inside the 0x0f asked for by the capability request.
        /// </summary>
        public enum FtpFunctions
        {
            FTP_FUNC_LINKTIMER = 0x01,
            FTP_FUNC_64BITFILESIZE = 0x02,
            FTP_FUNC_ACLACCESSLEVEL = 0x04
        }

        public enum FtpAttribs
        {
            STDFLAGS = 0x0F // entries of every kind
        }

        public enum FtpByteConst
        {
            FTP_MAX_DATABUF = 0x800
        }

        public byte[] buf = new byte[(int)FtpByteConst.FTP_MAX_DATABUF];
        public UInt16 FrameLen;
        public FtpCmd Command;
        public FtpReqRsp ReqRsp;
        public uint Size;
        public uint Pos;
        public UInt16 Date;
        public UInt16 Time;
        public byte[] Handle = new byte[4];
        public int RemoteLen = (int)FtpByteConst.FTP_MAX_DATABUF;

        /// <summary>
        /// Writes a header-only request.
        /// </summary>
        public void ToBuf()
        {
            ToBuf((UInt16)0x10);
        }

        /// <summary>
        /// Writes the request header with this frame length; the data at 0x10 stays as it is.
        /// </summary>
        public void ToBuf(UInt16 frameLength)
        {
            FrameLen = frameLength;
            Put(0, FrameLen, 2);
            buf[2] = (byte)Command;
            buf[3] = (byte)FtpReqRsp.FILE_TRANS_REQUEST;
            Put(4, Size, 4);
            Put(8, Pos, 4);
            Put(12, Date, 2);
            Put(14, Time, 2);
        }

        public void ToBuf(byte[] data, int length)
        {
            Array.Copy(data, 0, buf, 0x10, length);
            ToBuf((UInt16)(0x10 + length));
        }

        /// <summary>
        /// Writes the text one byte per character and a closing NUL.
        /// </summary>
        public void ToBuf(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                buf[0x10 + i] = (byte)text[i];
            }
            buf[0x10 + text.Length] = 0;
            ToBuf((UInt16)(0x10 + text.Length + 1));
        }

        /// <summary>
        /// Reads the header fields of a received frame.
        /// </summary>
        public void BufToHdr(byte[] frame)
        {
            FrameLen = (UInt16)Get(frame, 0, 2);
            Command = (FtpCmd)frame[2];
            ReqRsp = (FtpReqRsp)frame[3];
            Size = Get(frame, 4, 4);
            Pos = Get(frame, 8, 4);
            Date = (UInt16)Get(frame, 12, 2);
            Time = (UInt16)Get(frame, 14, 2);
        }

        public string ErrorToString(int code)
        {
            switch (code)
            {
                case (int)FtpReqRsp.FILE_TRANS_RESPONSE: return "done";
                case (int)FtpReqRsp.FILE_TRANS_REQUEST: return "request";
                case (int)FtpReqRsp.FILE_TRANS_BUSY: return "target busy";
                case (int)FtpReqRsp.FILE_TRANS_TIMEOUT: return "no answer (timeout)";
                case (int)FtpReqRsp.FILE_TRANS_HOST: return "host not available";
                case (int)FtpReqRsp.FILE_TRANS_ERR_FILE_LOCAL: return "local file error";
                case (int)FtpReqRsp.FILE_TRANS_ERR_CMDFILE_SYNTAX: return "command file syntax error";
                case (int)FtpReqRsp.FILE_TRANS_ERR_PARAMETER: return "parameter error";
                case 25: return "file transfer error";
                case (int)FtpReqRsp.FILE_TRANS_ERR_FILE_REMOTE: return "remote file error";
                case (int)FtpReqRsp.FILE_TRANS_ERR_ACCESS: return "access denied";
                default: return "error " + code;
            }
        }

        void Put(int index, uint value, int count)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                buf[index + i] = (byte)value;
                value >>= 8;
            }
        }

        static uint Get(byte[] frame, int index, int count)
        {
            uint value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | frame[index + i];
            }
            return value;
        }
    }
}
