/*
 * Converts between Message objects and raw bytes, exposing the text encoding it uses.
 */
using System.Text;

namespace SafeQUIClient.Parsers
{
    interface IParser
    {
        System.Text.Encoding Encoding { get; }
        Message GetMessageFromBytes(byte[] bytes);
        byte[] GetBytesFromMessage(Message msg);
    }
}
