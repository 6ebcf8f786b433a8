/*
 * Pipe mode flags; Wait, ByteType and ByteRead are zero, the defaults.
 */
using System;

namespace SafeQUIClient.NamedPipes.Server
{
    [Flags]
    public enum PipeMode
    {
        Wait = 0,
        ByteType = 0,
        ByteRead = 0,
        NoWait = 1,
        MessageType = 2,
        MessageRead = 4
    }
}
