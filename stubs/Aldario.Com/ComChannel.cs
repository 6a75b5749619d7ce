// Stands in for the maker's communication library: the receive thread shared by both channels.
using System;
using System.Threading;

namespace Aldario.Com.Services
{
    /// <summary>
    /// Keeps the received bytes and hands them to the callback on its own receive thread, until
    /// Close. Each read waits at most ReadTimeoutMs, so the thread sees Close in time.
    /// </summary>
    public abstract class ComChannel : IAldarioComChannel
    {
        protected readonly int ReadTimeoutMs;
        readonly CallbackResult received;
        Thread receiveThread;
        volatile bool running;

        protected ComChannel(int readTimeoutMs, int bufferSize)
        {
            ReadTimeoutMs = readTimeoutMs;
            received = new CallbackResult { buf = new byte[bufferSize] };
        }

        public CallbackHandler CallbackFunction { get; set; }

        /// <summary>
        /// Opens the channel and starts receiving. False when it can't be opened.
        /// </summary>
        public bool Open(string name, int value)
        {
            try
            {
                Connect(name, value);
            }
            catch (Exception)
            {
                Free();
                return false;
            }
            StartReceiving();
            return true;
        }

        public abstract void SendBytes(byte[] buf, int count);

        /// <summary>
        /// Opens the socket or port; throws when it can't.
        /// </summary>
        protected abstract void Connect(string name, int value);

        /// <summary>
        /// Reads into buf at offset, at most count bytes. Returns the count read, 0 when nothing
        /// came within the read timeout.
        /// </summary>
        protected abstract int Receive(byte[] buf, int offset, int count);
        protected abstract void Free();

        void StartReceiving()
        {
            running = true;
            receiveThread = new Thread(ReceiveLoop) { IsBackground = true, Name = GetType().Name };
            receiveThread.Start();
        }

        public void Close()
        {
            running = false;
            if (receiveThread != null && receiveThread != Thread.CurrentThread)
            {
                receiveThread.Join();
            }
            receiveThread = null;
            Free();
        }

        void ReceiveLoop()
        {
            while (running)
            {
                int n;
                try
                {
                    n = Receive(received.buf, received.bufLen, received.buf.Length - received.bufLen);
                }
                catch (Exception)
                {
                    if (!running) { break; }
                    continue; // a refused or broken read, the next one may succeed
                }
                if (n <= 0 || !running) { continue; }
                received.bufLen += n;
                while (received.bufLen > 0 && CallbackFunction != null)
                {
                    int used = CallbackFunction(received);
                    if (used <= 0) { break; }
                    used = Math.Min(used, received.bufLen);
                    received.bufLen -= used;
                    Array.Copy(received.buf, used, received.buf, 0, received.bufLen);
                }
                if (received.bufLen == received.buf.Length)
                {
                    received.bufLen = 0; // full with no frame taken: drop it
                }
            }
        }
    }
}
