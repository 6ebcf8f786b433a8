/*
 * Kind of message; None, zero, is the default value.
 */
namespace SafeQUIClient.Parsers
{
    public enum MessageType
    {
        None = 0,
        Command = 1,
        Response = 2,
        Error = 3
    }
}
