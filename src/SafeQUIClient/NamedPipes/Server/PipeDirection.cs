/*
 * Bit flags for opening a pipe; Duplex (3) equals In | Out.
 */
using System;

namespace SafeQUIClient.NamedPipes.Server
{
    [Flags]
    public enum PipeDirection
    {
        None = 0,
        In = 1,
        Out = 2,
        Duplex = 3,
        Overlapped = 0x40000000,
        WriteDac = 262144
    }
}
