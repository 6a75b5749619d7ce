// Stands in for the maker's communication library: the channel interface and its callback.
namespace Aldario.Com
{
    /// <summary>
    /// The bytes a channel holds: buf[0..bufLen) is everything received and not yet consumed.
    /// </summary>
    public class CallbackResult
    {
        public byte[] buf;
        public int bufLen;
    }

    /// <summary>
    /// Returns 0 while the frame is incomplete (the bytes are kept), otherwise the count consumed.
    /// </summary>
    public delegate int CallbackHandler(CallbackResult result);

    public interface IAldarioComChannel
    {
        CallbackHandler CallbackFunction { get; set; }
        bool Open(string name, int value);
        void Close();
        void SendBytes(byte[] buf, int count);
    }
}
