/*
 * Creates the server end of a named pipe and exposes it as a non-seekable Stream. The handle is
 * created with Overlapped always added, and any NamedPipeSecurity is written to it afterwards.
 * BeginWaitForConnection runs an overlapped connect on a dedicated thread that signals a
 * PipeAsyncResult. EndWaitForConnection joins that thread and CancelWaitForConnection stops it.
 * Read and Write then call ReadFile and WriteFile synchronously. ReadMessage repeats Read until
 * isMessageComplete is true, and Dispose closes the handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using SafeQUIClient.NamedPipes.NativeMethods;
using Microsoft.Win32.SafeHandles;
using System.Threading;
using SafeQUIClient.NamedPipes.Security;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SafeQUIClient.NamedPipes.Server
{
	public class NamedPipeServerStream : Stream
	{
		private bool isConnected;
		public bool IsConnected
		{
			get
			{
				return isConnected;
			}
		}

		/// <summary>
		/// Starts true; Read sets it false when more of the current message remains, and
		/// ReadMessage loops while it is false.
		/// </summary>
		private bool isMessageComplete = true;
		public bool IsMessageComplete
		{
			get
			{
				return this.isMessageComplete;
			}
		}

		private bool disposed = false;
		private SafeFileHandle pipeHandle;

		public NamedPipeServerStream(string pipeName, PipeDirection direction, PipeMode mode, int maximumInstances, NamedPipeSecurity security)
		{
			if (pipeName == null)
				throw new ArgumentNullException("pipeName");
			if (pipeName.Length == 0)
				throw new ArgumentException("pipeName");

			// Overlapped is needed so WaitForConnectionAsync can pass an OVERLAPPED block to
			// ConnectNamedPipe; canRead and canWrite come from the In and Out bits only.
			direction |= PipeDirection.Overlapped;

			int openMode = (int)direction;
			int pipeMode = (int)mode;

			canRead = ((direction & PipeDirection.In) == PipeDirection.In);
			canWrite = ((direction & PipeDirection.Out) == PipeDirection.Out);

			// A value of 0 is taken as 255.
			if (maximumInstances == 0)
			{
				maximumInstances = 255;
			}
			IntPtr secAttrsPointer = IntPtr.Zero, secDescPointer = IntPtr.Zero;

			// The attributes only need to live for the create call, so they are freed right after
			// it, before the handle check, and nothing leaks when creation fails.
			AllocSecurityPointers(ref secAttrsPointer, ref secDescPointer);

			this.pipeHandle = PipeNativeMethods.CreateNamedPipe(pipeName, openMode, pipeMode, maximumInstances, 0, 0, 0, secAttrsPointer);

			FreeSecurityPointers(ref secAttrsPointer, ref secDescPointer);

			if (pipeHandle.IsInvalid == true)
			{
				throw new ApplicationException("Could not create pipe, win32 error : " + Marshal.GetLastWin32Error());
            }

			// Writes only the sections marked as changed in security.
			if (security != null)
			{
				SetAccessControl(security);
			}
		}

		protected void AllocSecurityPointers(ref IntPtr SecurityAttributesPtr, ref IntPtr SecurityDescriptorPtr)
		{
			// The pipe gets the default security descriptor from the creator's token;
			// further access rules are applied through SetAccessControl.
			SecurityDescriptorPtr = IntPtr.Zero;

			PipeNativeMethods.SECURITY_ATTRIBUTES sa = new PipeNativeMethods.SECURITY_ATTRIBUTES();
			// nLength must hold the structure's size; the null descriptor pointer gives the
			// default security, and bInheritHandle = 1 makes the handle inheritable by child
			// processes.
			sa.nLength = Marshal.SizeOf(typeof(PipeNativeMethods.SECURITY_ATTRIBUTES));
			sa.lpSecurityDescriptor = IntPtr.Zero;
			sa.bInheritHandle = 1;

			// This is unmanaged memory and must be released with FreeSecurityPointers.
			SecurityAttributesPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PipeNativeMethods.SECURITY_ATTRIBUTES)));
			Marshal.StructureToPtr(sa, SecurityAttributesPtr, false);
		}

		/// <summary>
		/// Releases both blocks and zeroes the caller's pointers; the descriptor pointer is Zero as
		/// AllocSecurityPointers leaves it.
		/// </summary>
		protected void FreeSecurityPointers(ref IntPtr SecurityAttributesPtr, ref IntPtr SecurityDescriptorPtr)
		{
			Marshal.FreeHGlobal(SecurityAttributesPtr);
			SecurityAttributesPtr = IntPtr.Zero;

			Marshal.FreeHGlobal(SecurityDescriptorPtr);
			SecurityDescriptorPtr = IntPtr.Zero;
		}

		/// <summary>
		/// The disposed flag stops a second close; the handle is closed and the flag set only on
		/// the disposing path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposed == true)
				return;

			base.Dispose(disposing);

			if (disposing == true)
			{
				PipeNativeMethods.CloseHandle(this.pipeHandle);
				disposed = true;
			}
		}

		bool canRead, canWrite;
		public override bool CanRead
		{
			get
			{
				return this.canRead;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return this.canWrite;
			}
		}

		/// <summary>
		/// Reads up to count bytes into a temporary array and returns the number read. The last
		/// Win32 error is taken right after ReadFile, before any other call can overwrite it.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (this.disposed == true)
				throw new ObjectDisposedException("named pipe");

			byte[] outBuffer = new byte[count];

			int noBytesRead = 0;
			int lastError = 0;

			bool success = PipeNativeMethods.ReadFile(this.pipeHandle, outBuffer, count, ref noBytesRead, IntPtr.Zero);

			lastError = Marshal.GetLastWin32Error();

			if (success == true)
			{
				this.isMessageComplete = true;
			}
			else
			{
				// Error 109 ends reading with an IOException, 234 returns a partial chunk with
				// isMessageComplete false, and any other code throws with its number.
				if (lastError == 109)
				{
					throw new IOException("The pipe was closed by the client.");
				}
				else if (lastError == 234)
				{
					this.isMessageComplete = false;
				}
				else
				{
					throw new InvalidOperationException("Last Error :" + lastError);
				}
			}

			// Copies all count bytes of the temporary array, so buffer must hold offset + count
			// bytes, or CopyTo throws.
			outBuffer.CopyTo(buffer, offset);

			return noBytesRead;
		}

		/// <summary>
		/// Runs on the thread made by BeginWaitForConnection. The event is added to so its native
		/// handle stays valid while the OVERLAPPED holds it raw. The OVERLAPPED is pinned so the
		/// kernel writes to a fixed address.
		/// </summary>
		private void WaitForConnectionAsync(object state)
		{
			PipeAsyncResult result = (PipeAsyncResult) state;
			bool releaseHandle = false;
			bool pending = false;

			EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

			GCHandle overlapHandle = new GCHandle();

			try
			{
				NativeOverlapped overlap = new NativeOverlapped();
				waitHandle.SafeWaitHandle.DangerousAddRef(ref releaseHandle);

				overlap.EventHandle = waitHandle.SafeWaitHandle.DangerousGetHandle();

				overlapHandle = GCHandle.Alloc(overlap, GCHandleType.Pinned);

				if (PipeNativeMethods.ConnectNamedPipe(this.pipeHandle, overlapHandle.AddrOfPinnedObject()) == false)
				{
					if (Marshal.GetLastWin32Error() == 997)
					{
						// pending is true only while the connect is outstanding, telling the
						// finally block whether it must cancel it.
						pending = true;
						waitHandle.WaitOne();
						pending = false;
					}
				}

				// An interrupt from CancelWaitForConnection throws out of WaitOne before this
				// point, so isConnected stays false and the result is never signalled.
				isConnected = true;

				result.SetEvent();
				result.SetCompleted();
			}
			catch (ThreadInterruptedException)
			{
			}
			finally
			{
				// A cancelled wait cancels the pending connect and waits for it to end, so the
				// kernel no longer writes into the overlapped block when it is freed.
				if (pending)
				{
					PipeNativeMethods.CancelIo(this.pipeHandle);
					waitHandle.WaitOne();
				}
				if (overlapHandle.IsAllocated)
				{
					overlapHandle.Free();
				}
				// Releases only if DangerousAddRef succeeded.
				if (releaseHandle)
				{
					waitHandle.SafeWaitHandle.DangerousRelease();
				}
				waitHandle.Close();
			}
		}

		/// <summary>
		/// Each call starts a new STA thread and returns at once; AsyncWaitHandle is set when a
		/// client connects.
		/// </summary>
		public IAsyncResult BeginWaitForConnection()
		{
			Thread t = new Thread(new ParameterizedThreadStart(WaitForConnectionAsync));
			t.SetApartmentState(ApartmentState.STA);

			PipeAsyncResult result = new PipeAsyncResult(null, t);

			t.Start(result);

			return result;
		}

		public void CancelWaitForConnection(IAsyncResult ar)
		{
			PipeAsyncResult result = (PipeAsyncResult)ar;

			result.Cancel();
		}

		/// <summary>
		/// Blocks until the worker thread ends, whether it connected or was cancelled; IsConnected
		/// tells the two apart.
		/// </summary>
		public void EndWaitForConnection(IAsyncResult ar)
		{
			PipeAsyncResult result = (PipeAsyncResult)ar;

			result.Join();
		}

		/// <summary>
		/// Collects a message in 1024-byte reads: a 2500-byte message comes as 1024 and 1024 with
		/// more data, then 452 complete, giving 2500 bytes.
		/// </summary>
		public byte[] ReadMessage()
		{
			MemoryStream ms = new MemoryStream();
			byte[] buffer = new byte[1024];

			do
			{
				int bytesRead = Read(buffer, 0, buffer.Length);
				ms.Write(buffer, 0, bytesRead);
			}
			while (this.isMessageComplete == false);

			return ms.ToArray();
		}

		public

		override void Write(byte[] buffer, int offset, int count)
		{
			// Copies the slice to a new array starting at index 0, because WriteFile is given the
			// array with no offset; Array.Copy throws if offset + count passes the end.
			if (offset > buffer.Length)
				throw new ArgumentOutOfRangeException("offset");

			int noBytesWrote = 0;

			byte[] newBuffer = new byte[count];
			Array.Copy(buffer, offset, newBuffer, 0, count);

			bool success = PipeNativeMethods.WriteFile(this.pipeHandle, newBuffer, count, ref noBytesWrote, IntPtr.Zero);

			// Failure carries no error code, and the count of bytes written is not checked.
			if (success == false)
			{
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Nothing is buffered, since Write calls WriteFile straight away.
		/// </summary>
		public override void Flush()
		{
		}

		/// <summary>
		/// Calls Persist on security, so a null argument throws NullReferenceException.
		/// </summary>
		public void SetAccessControl(NamedPipeSecurity security)
		{
			security.Persist(this.pipeHandle);

		}

		/// <summary>
		/// Reads every section from the handle again on each call.
		/// </summary>
		public NamedPipeSecurity GetAccessControl()
		{
			return new NamedPipeSecurity(pipeHandle, AccessControlSections.All);
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override long Position
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override long Length
		{
			get
			{
				throw new NotSupportedException();
			}
		}
	}
}
