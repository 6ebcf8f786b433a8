/*
 * Implements IDisposable by routing Dispose() to Dispose(true); the class keeps no state of its
 * own.
 */
using System;
using SafeQUIClient.NamedPipes.NativeMethods;
using Microsoft.Win32.SafeHandles;

namespace SafeQUIClient.NamedPipes.Server
{
	public class NamedPipeServer : IDisposable
	{
		public void Dispose(bool disposing)
		{
		}

		public void Close()
		{

		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion
	}
}
