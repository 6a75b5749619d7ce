// Stands in for the maker's communication library: the UDP channel.
using System;
using System.Net;
using System.Net.Sockets;

namespace Aldario.Com.Services
{
    public class ComUDP : ComChannel
    {
        Socket socket;

        public ComUDP(int readTimeoutMs, int bufferSize) : base(readTimeoutMs, bufferSize)
        {
        }

        /// <summary>
        /// UDP to host:port; an empty or unresolvable host throws.
        /// </summary>
        protected override void Connect(string host, int port)
        {
            if (string.IsNullOrEmpty(host))
            {
                throw new ArgumentException("no host");
            }
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
            {
                address = Array.Find(Dns.GetHostAddresses(host), a => a.AddressFamily == AddressFamily.InterNetwork);
            }
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.ReceiveTimeout = ReadTimeoutMs;
            socket.Connect(new IPEndPoint(address, port));
        }

        public override void SendBytes(byte[] buf, int count)
        {
            try
            {
                socket.Send(buf, count, SocketFlags.None);
            }
            catch (SocketException)
            {
                // lost like a datagram on the wire; the sender's timeout resends
            }
        }

        protected override int Receive(byte[] buf, int offset, int count)
        {
            try
            {
                return socket.Receive(buf, offset, count, SocketFlags.None);
            }
            catch (SocketException e) when (e.SocketErrorCode == SocketError.TimedOut)
            {
                return 0;
            }
        }

        protected override void Free()
        {
            if (socket != null)
            {
                socket.Close();
                socket = null;
            }
        }
    }
}
