/*
 * Opens a URL in a browser dialog on a dedicated STA thread and, when asked to block, waits for
 * the dialog's result. At most one dialog thread runs at a time: the first request starts one at
 * once, later requests go into a shared queue, and a 200 ms timer starts the next fresh queued
 * item once the previous thread has ended. Requests that waited longer than their own timeout are
 * dropped. The dialog's result crosses threads through a static string guarded by its own lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Commands
{
    public class OpenWeb : Command
    {
        private CommandResult result;

        /// <summary>
        /// Carries the URL and window size to the dialog thread through Thread.Start's single
        /// object argument.
        /// </summary>
        class WebBrowserDialogThreadParam
        {
            public string URL;
            public int WindowWidth;
            public int WindowHeight;
        }

        private static class WebTimer
        {
            /// <summary>
            /// Holds the dialog thread that is running or was most recently started. Both the timer
            /// and GetBrowserResult inspect it.
            /// </summary>
            private static Thread windowThread = null;

            public struct WebWorkItem
            {
                public Int32 Timeout;
                public string WebBrowser;
                public string URL;
                public Int32 WindowWidth;
                public Int32 WindowHeight;
                public DateTime Time;
            }           

            private static void StartThread(WebWorkItem item)
            {
                WebBrowserDialogThreadParam param = new WebBrowserDialogThreadParam();
                param.URL = item.URL;
                param.WindowWidth = item.WindowWidth;
                param.WindowHeight = item.WindowHeight;
                windowThread = new Thread(OpenWeb.WebBrowserDialogThread);
                // Windows Forms dialogs and browser controls need a single-threaded apartment,
                // which must be set before Start.
                windowThread.SetApartmentState(ApartmentState.STA);
                windowThread.Start(param);                
            }
          
            private static void StartTimer()
            {
                // Fires every 200 ms on a thread-pool thread for the rest of the process, since
                // nothing stops it.
                timer = new System.Timers.Timer(200);
                timer.Elapsed += TimerCallback;
                timer.Enabled = true;
            }

            private static void TimerCallback(Object sender, System.Timers.ElapsedEventArgs e)
            {
                lock (workItemList)
                {
                    // Nothing is dequeued while the previous dialog thread is still running.
                    if (!windowThread.IsAlive)
                    {
                        while (workItemList.Count >= 1)
                        {
                            WebWorkItem item = workItemList[0];
                            workItemList.RemoveAt(0);
                            TimeSpan delta = DateTime.Now - item.Time;
                            // Items whose age has reached Timeout milliseconds are discarded and
                            // the loop moves on. With Timeout 5000, an item queued 6000 ms ago is
                            // dropped, while one queued 3000 ms ago is started and ends this pass.
                            if (!(delta.TotalMilliseconds >= item.Timeout))
                            {
                                StartThread(item);
                                break;
                            }
                        }
                    }
                }
            }            

            static public void AddWorkItem(WebWorkItem item)
            {
                // The first request ever creates the queue and starts its dialog straight away
                // without being queued, so its timeout is never checked. Only later requests wait
                // in the queue.
                if (workItemList == null)
                {
                    workItemList = new List<WebWorkItem>();

                    StartThread(item);
                    StartTimer();
                }
                else
                {
                    lock(workItemList)
                    {
                        workItemList.Add(item);
                    }
                }
            }

            static public string GetBrowserResult()
            {
                string result = "";

                // Polls every 50 ms until the timer has emptied the queue, meaning every waiting
                // request has been started or dropped.
                while (true)
                {
                    lock (workItemList)
                    {
                        if (workItemList.Count == 0)
                        {                        
                            break;
                        }
                    }
                    Thread.Sleep(TimeSpan.FromMilliseconds(50));
                }
                // Outside the queue lock, so other requests can still be queued meanwhile.
                windowThread.Join();
                // The dialog thread writes the result under this same lock just before it ends, so
                // after Join this read sees the last dialog's value.
                lock (windowThreadResultLock)
                {
                    result = windowThreadResult;
                }

                return result;
            }
            /// <summary>
            /// Both are created on the first AddWorkItem call and live for the rest of the process.
            /// </summary>
            private static List<WebWorkItem> workItemList = null;
            private static System.Timers.Timer timer = null;           
        }

        public override CommandResult Result
        {
            get { return this.result; }
        }

        string link = "";
        string browserPath = "";
        /// <summary>
        /// This default age limit in milliseconds for a queued request is replaced by whatever the
        /// handler supplies.
        /// </summary>
        int timeout = 600000;
        int windowWidth;
        int windowHeight;
        bool blockingWindow;

        string webResponse = "";

        /// <summary>
        /// Written by the dialog thread and read by GetBrowserResult. It is shared by all
        /// instances, so it holds the result of whichever dialog finished last.
        /// </summary>
        static string windowThreadResult = "";
        static readonly object windowThreadResultLock = new object();

        public string Link 
        { 
            get { return this.link; }
            set { this.link = value; }
        }

        public string BrowserPath
        {
            get { return this.browserPath; }
            set { this.browserPath = value; }
        }

        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        public int WindowWidth
        {
            get { return this.windowWidth; }
            set { this.windowWidth = value; }
        }

        public int WindowHeight
        {
            get { return this.windowHeight; }
            set { this.windowHeight = value; }
        }

        public bool BlockingWindow
        {
            get { return this.blockingWindow; }
            set { this.blockingWindow = value; }
        }

        public string WebResponse
        {
            get { return this.webResponse; }
            set { this.webResponse = value; }
        }

        [STAThread]
        static private void WebBrowserDialogThread(Object threadParam)
        {
            WebDialog dialog = new WebDialog();
            WebBrowserDialogThreadParam param = threadParam as WebBrowserDialogThreadParam;
            dialog.SetSize(param.WindowWidth, param.WindowHeight);
            Console.WriteLine("Navigating to URL: " + param.URL);
            dialog.Navigate(param.URL);
            // Page loading is awaited for at most 30 seconds, while Application.DoEvents keeps the
            // dialog's messages flowing on this thread.
            int timeoutSeconds = 30;
            DateTime startTime = DateTime.Now;
            TimeSpan delta;
            while (!dialog.IsPageComplete())
            {
                Application.DoEvents();
                // A disposed dialog means the window was closed during loading, which ends the
                // wait early.
                if (dialog.IsDisposed)
                {
                    break;
                }
                delta = DateTime.Now - startTime;
                if (delta.TotalSeconds > timeoutSeconds)
                {
                    break;
                }
            }

            // There are three outcomes after loading. A disposed dialog is only logged, a
            // successful navigation shows the dialog modally when the page enables display, and a
            // failed navigation shows an error box naming the URL.
            if (dialog.IsDisposed)
            {
                Console.WriteLine("Navigation cancelled due to server request");
            }
            else
            {
                if (dialog.IsNavigationSuccessful())
                {
                    if (dialog.IsDisplayBrowserEnabled())
                    {
                        Console.WriteLine("Navigation successful");
                        // Brings the window to the front before the modal loop starts.
                        Program.MySetForegroundWindow(dialog.Handle);
                        dialog.ShowDialog();
                    }
                    else
                    {
                        Console.WriteLine("Navigation cancelled due to server request");
                    }
                }
                else
                {
                    Console.WriteLine("Navigation error");

                    String title = Resource.TorleTecSafeQ;
                    String msg = Resource.NavigationError;
                    msg = msg + ": " + param.URL;
                    Program.MessageBoxShow(null, msg, title,
                                           MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            lock (windowThreadResultLock)
            {
                windowThreadResult = dialog.Result;
            }

            // Dispose runs only after the result has been copied out under the lock.
            dialog.Dispose();
            Program.ReduceMemoryConsumption();
        }

        public override void Execute()
        {
            // Only the first two characters of the UI culture name replace the %%%lang%%%
            // placeholder, so "de-DE" gives "de". The culture name must have at least two
            // characters.
            string lang = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
            string url = link.Replace("%%%lang%%%", lang.Substring(0, 2));

            WebTimer.WebWorkItem item;
            item.Timeout = this.timeout;
            item.URL = url;
            item.WindowWidth = windowWidth;
            item.WindowHeight = windowHeight;
            item.WebBrowser = browserPath;
            // The timer compares this enqueue time against Timeout.
            item.Time = DateTime.Now;
            WebTimer.AddWorkItem(item);

            // A non-blocking request returns at once with WebResponse left empty. A blocking one
            // waits until the queue is drained and the current dialog thread ends.
            if (this.BlockingWindow)
            {
                this.WebResponse = WebTimer.GetBrowserResult();
            }

            // The result is OK whatever the dialog did.
            result = CommandResult.OK;
        }
    }
}
