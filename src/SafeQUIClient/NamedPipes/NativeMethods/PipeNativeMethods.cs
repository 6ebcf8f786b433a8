/*
 * Declares the kernel32 entry points that create a named pipe, wait for a client, read, write,
 * close and cancel pending I/O. Each declaration sets SetLastError, so Marshal.GetLastWin32Error
 * can report why a call failed. Handles travel as SafeFileHandle.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace SafeQUIClient.NamedPipes.NativeMethods
{
    /// <summary>
    /// The kernel32 calls behind NamedPipeServerStream.
    /// </summary>
    internal static class PipeNativeMethods
    {
        /// <summary>
        /// The field order and sequential layout must match the Win32 structure, and nLength must
        /// hold its size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public IntPtr lpSecurityDescriptor;
            public int bInheritHandle;
        }

        /// <summary>
        /// CharSet.Auto binds the Unicode entry point on current Windows. Failure returns an
        /// invalid handle, not an exception.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern SafeFileHandle CreateNamedPipe(string lpName, int dwOpenMode, int dwPipeMode, int nMaxInstances, int nOutBufferSize, int nInBufferSize, int nDefaultTimeOut, IntPtr lpSecurityAttributes);

        /// <summary>
        /// Passing IntPtr.Zero as lpOverlapped makes the wait synchronous. A client that connected
        /// first yields false with ERROR_PIPE_CONNECTED.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool ConnectNamedPipe(SafeFileHandle hNamedPipe, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool ReadFile(SafeFileHandle hFile, byte[] lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool WriteFile(SafeFileHandle hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(SafeFileHandle hObject);

        /// <summary>
        /// Cancels only the I/O that the calling thread started on this handle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CancelIo(SafeFileHandle hFile);
    }
}
