/*
 * Opens web pages in a WebDialog on their own STA thread, one page at a time. Later requests are
 * queued, and a blocking call can wait until the window closes to get its result. Execute fills
 * the %%%lang%%% placeholder in Link and passes a work item to the static WebTimer queue. A 200 ms
 * timer starts the next queued page once the previous thread has finished, and each thread stores
 * its dialog's result in a locked static field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class URLCommand : ICommand
    {
        /// <summary>
        /// Holds the result of the last browser window, written by the browser thread and read by a
        /// blocking caller, both under windowThreadResultLock.
        /// </summary>
        private static String windowThreadResult = "";
        private static readonly object windowThreadResultLock = new object();
        /// <summary>
        /// Carries the address and window size into the thread, since ParameterizedThreadStart
        /// accepts a single object.
        /// </summary>
        private class WebBrowserDialogThreadParam
        {
            public WebBrowserDialogThreadParam() { }
            public string URL;
            public int windowWidth;
            public int windowHeight;
        }
        public string Link
        {
            set { link = value;  }
            get { return link; }
        }
        public string BrowserPath
        {
            set { browserPath = value; }
            get { return browserPath; }
        }
        public int Timeout
        {
            set { timeout = value; }
            get { return timeout; }
        }
        public int WindowWidth
        {
            set { windowWidth = value; }
            get { return windowWidth; }
        }
        public int WindowHeight
        {
            set { windowHeight = value; }
            get { return windowHeight; }
        }
        public bool BlockingWindow
        {
            set { blockingWindow = value; }
            get { return blockingWindow; }
        }
        public String WebResponse
        {
            set { webResponse = value; }
            get { return webResponse; }
        }
        public CommandResult Result
        {
            get { return result; }
        }
        public bool CanUndo
        {
            get { return false; }
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }

        [STAThread]
        private static void WebBrowserDialogThread(Object threadParam)
        {
            WebDialog wbr = new WebDialog();

            URLCommand.WebBrowserDialogThreadParam param = threadParam as URLCommand.WebBrowserDialogThreadParam;
            wbr.SetSize(param.windowWidth, param.windowHeight);

            System.Console.WriteLine("Navigating to URL: " + param.URL);
            wbr.Navigate( param.URL);
            // The page gets at most 30 seconds to load. The loop pumps messages with DoEvents so
            // the control can progress on this thread, and it stops early if the dialog is
            // disposed meanwhile.
            int navigationTimeoutInSeconds = 30;
            DateTime begTime = DateTime.Now;

            while (!wbr.IsPageComplete())
            {
                Application.DoEvents();
                if (wbr.IsDisposed)
                {
                    break;
                }
                TimeSpan delta = DateTime.Now - begTime;
                if (delta.TotalSeconds > navigationTimeoutInSeconds)
                {
                    break;
                }
            }
            // There are three outcomes after the wait: a disposed window, a loaded page that is
            // shown modally only if the dialog allows display, or an error box naming the URL.
            if (wbr.IsDisposed)
            {
                System.Console.WriteLine("Navigation cancelled due to server request");
            }
            else if (wbr.IsNavigationSuccessful() == true)
            {
                if (wbr.IsDisplayBrowserEnabled() == true)
                {
                    System.Console.WriteLine( "Navigation successful");
                    Program.MySetForegroundWindow(wbr.Handle);
                    // ShowDialog blocks this thread until the page window closes, and that is what
                    // a blocking Execute waits for through Join.
                    wbr.ShowDialog();
                }
                else
                {
                    System.Console.WriteLine("Navigation cancelled due to server request");
                }
            }
            else
            {
                System.Console.WriteLine( "Navigation error");
                // A new thread has its own UI culture, so it is set here before the resource
                // strings are looked up.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
                String title = SafeQUIClient.Resources.Resource.ResourceManager.GetString("TorleTecSafeQ");
                String msg = SafeQUIClient.Resources.Resource.ResourceManager.GetString("NavigationError");

                msg = msg + ": " + param.URL;
                MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The result is stored on every path through the branches above, so a waiting
            // GetBrowserResult gets the value left by this window.
            lock (windowThreadResultLock)
            {
                windowThreadResult = wbr.Result;
            }
            wbr.Dispose();
            Program.ReduceMemoryConsumption();
        }

        public void Execute()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
            String cultureName = Thread.CurrentThread.CurrentUICulture.ToString();
            // For example, the culture "de-DE" turns "/%%%lang%%%/" into "/de/", because only the
            // first two characters of the culture name are used.
            String url = link.Replace("%%%lang%%%", cultureName.Substring(0, 2));
            WebTimer.WebWorkItem item;
            item.timeout = timeout;
            item.URL = url;
            item.windowWidth = windowWidth;
            item.windowHeight = windowHeight;
            item.webBrowser = browserPath;
            // The time stamp records when the request was made; TimerCallback measures the item's
            // timeout from it.
            item.time = DateTime.Now;
            WebTimer.AddWorkItem(item);
            // Only a blocking window waits; otherwise Execute returns OK at once while the page
            // loads in the background, and WebResponse is left as it was.
            if (BlockingWindow)
            {
                WebResponse = WebTimer.GetBrowserResult();
            }
            result = CommandResult.OK;
        }

        /// <summary>
        /// A static queue shared by every URLCommand, which runs pages one after another on the
        /// single thread held in windowThread.
        /// </summary>
        private static class WebTimer
        {
            public struct WebWorkItem
            {
                public int timeout;
                public string webBrowser;
                public string URL;
                public int windowWidth;
                public int windowHeight;
                public DateTime time;
            }
            private static Thread windowThread;
            private static List<WebWorkItem> workItemList;
            private static System.Timers.Timer timer;

            private static void StartThread(WebWorkItem item)
            {
                WebBrowserDialogThreadParam param = new WebBrowserDialogThreadParam();
                param.URL = item.URL;
                param.windowWidth = item.windowWidth;
                param.windowHeight = item.windowHeight;
                // Windows Forms dialogs need a single-threaded apartment, so the state is set
                // before Start; the STAThread attribute on the method does not apply to threads
                // created this way.
                windowThread = new Thread(new ParameterizedThreadStart(WebBrowserDialogThread));
                windowThread.SetApartmentState(ApartmentState.STA);
                windowThread.Start(param);
            }
            private static void StartTimer()
            {
                // Every 200 ms the timer checks whether the next queued page can start.
                timer = new System.Timers.Timer(200);
                timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerCallback);
                timer.Enabled = true;
            }
            private static void TimerCallback(Object sender, System.Timers.ElapsedEventArgs e)
            {
                lock (workItemList)
                {
                    if (!windowThread.IsAlive)
                    {
                        // Items are taken oldest first. An item whose wait has reached its timeout
                        // is dropped and the next one is tried, so with the default 600000 ms a
                        // request queued more than ten minutes earlier is never shown. The first
                        // item still in time starts a thread and ends the pass.
                        while (workItemList.Count >= 1)
                        {
                            WebWorkItem item = workItemList[0];
                            workItemList.RemoveAt(0);
                            TimeSpan delta = DateTime.Now - item.time;
                            if (!(delta.TotalMilliseconds >= item.timeout))
                            {
                                StartThread(item);
                                break;
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// The first call creates the list and starts the thread and the timer directly, so
            /// that item never enters the list; later calls only append to the list under its lock.
            /// </summary>
            public static void AddWorkItem(WebWorkItem item)
            {
                if (workItemList == null)
                {
                    workItemList = new List<WebWorkItem>();
                    StartThread(item);
                    StartTimer();
                }
                else
                {
                    lock (workItemList)
                    {
                        workItemList.Add(item);
                    }
                }
            }
            /// <summary>
            /// Returns the result of the most recently started window, so with several pages queued
            /// the value comes from the last one, not necessarily from the caller's own page.
            /// </summary>
            public static String GetBrowserResult()
            {
                String result = "";
                while (true)
                {
                    lock (workItemList)
                    {
                        // An empty queue means the last page has been handed to a thread.
                        if (workItemList.Count == 0)
                        {
                            break;
                        }
                    }
                    Thread.Sleep(50);
                }
                // Join waits for that window to close, outside the queue lock, so other pages
                // can still be queued meanwhile.
                windowThread.Join();
                lock (windowThreadResultLock)
                {
                    result = windowThreadResult;
                }
                return result;
            }
        }
        private string link = "";
        private string browserPath = "";
        /// <summary>
        /// The timeout is in milliseconds, measured from when Execute queued the item; 600000 is
        /// ten minutes.
        /// </summary>
        private int timeout = 600000;
        private string webResponse = "";
        private int windowWidth;
        private int windowHeight;
        private bool blockingWindow;
        private CommandResult result;
        
    }
}
