using System;

namespace SafeQUIClient.NamedPipes.Security
{
    /// <summary>
    /// Access rights of a pipe, at the values of the file access rights.
    /// </summary>
    [Flags]
    public enum PipeRights
    {
        ReadData = 0x1,
        WriteData = 0x2,
        AppendData = 0x4,
        ReadExtendedAttributes = 0x8,
        WriteExtendedAttributes = 0x10,
        ExecuteFile = 0x20,
        ReadAttributes = 0x80,
        WriteAttributes = 0x100,
        Delete = 0x10000,
        ReadPermissions = 0x20000,
        ChangePermissions = 0x40000,
        TakeOwnership = 0x80000,
        Synchronize = 0x100000,
        FullControl = 0x1F01FF
    }
}
