// Stands in for the maker's communication library: the serial channel.
using System;
using System.IO.Ports;

namespace Aldario.Com.Services
{
    public class ComSerial : ComChannel
    {
        readonly int dataBits;
        SerialPort port;

        public ComSerial(int readTimeoutMs, int bufferSize, int dataBits) : base(readTimeoutMs, bufferSize)
        {
            this.dataBits = dataBits;
        }

        /// <summary>
        /// The named port at this baud rate, no parity, one stop bit.
        /// </summary>
        protected override void Connect(string portName, int baud)
        {
            port = new SerialPort(portName, baud, Parity.None, dataBits, StopBits.One);
            port.ReadTimeout = ReadTimeoutMs;
            port.Open();
        }

        public override void SendBytes(byte[] buf, int count)
        {
            port.Write(buf, 0, count);
        }

        protected override int Receive(byte[] buf, int offset, int count)
        {
            try
            {
                return port.Read(buf, offset, count);
            }
            catch (TimeoutException)
            {
                return 0;
            }
        }

        protected override void Free()
        {
            if (port != null)
            {
                port.Dispose();
                port = null;
            }
        }
    }
}
