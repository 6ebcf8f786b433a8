/*
 * Implements IAsyncResult around one dedicated thread. The worker calls SetEvent, which releases
 * waiters on AsyncWaitHandle, and then SetCompleted. Join and Cancel act on the thread itself.
 * BeginWaitForConnection passes null as the state.
 */
using System;
using System.Threading;

namespace SafeQUIClient.NamedPipes.Server
{
	public class PipeAsyncResult : IAsyncResult
	{
		private object state;

		/// <summary>
		/// Manual reset keeps it signalled once set, so every later wait returns at once.
		/// </summary>
		private EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

		private bool isCompleted = false;

		private Thread dedicatedThread;

		public void SetEvent()
		{
			this.waitHandle.Set();
		}

	    public void ResetEvent()
		{
			this.waitHandle.Reset();
		}

		public void SetCompleted()
		{
			this.isCompleted = true;
		}

		/// <summary>
		/// Interrupt breaks a blocked WaitOne with ThreadInterruptedException, which
		/// WaitForConnectionAsync catches before its cleanup.
		/// </summary>
		public void Cancel()
		{
			this.dedicatedThread.Interrupt();
			this.dedicatedThread.Abort();
		}

		public void Join()
		{
			this.dedicatedThread.Join();
		}

		public PipeAsyncResult(object state, Thread thread)
		{
			this.state = state;
			this.dedicatedThread = thread;
		}

		public Thread DedicatedThread
		{
			get
			{
				return this.dedicatedThread;
			}
		}

		#region IAsyncResult Members

		public object AsyncState
		{
			get { return this.state; }
		}

		public WaitHandle AsyncWaitHandle
		{
			get { return this.waitHandle; }
		}

		/// <summary>
		/// The work always runs on the dedicated thread.
		/// </summary>
		public bool CompletedSynchronously
		{
			get { return false; }
		}

		public bool IsCompleted
		{
			get
			{
				return this.isCompleted;
			}
			set
			{
				this.isCompleted = value;
			}
		}

		#endregion
	}
}
