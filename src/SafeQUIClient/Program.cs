/*
 * Starts the client: redirects console output to a log file in the temp folder, creates the main
 * form, and runs its server loop on a separate thread. Meanwhile, a window message loop runs on
 * the UI thread until it is ended. Alongside the entry point, it holds helpers used by the
 * dialogs: Win32 calls that force a window to the foreground, right-to-left handling for forms and
 * message boxes based on the current UI culture, and a background routine that trims the process
 * working set.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Globalization;

namespace SafeQUIClient
{
    static class Program
    {
        // Activate an application window.
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Returns the ID of the thread that created the window and writes the owning process ID to
        /// the out value.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetWindowThreadProcessId(HandleRef handle, out int processId);

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern int AttachThreadInput(int idAttach, int idAttachTo, int fAttach);

        [DllImport("KERNEL32.DLL", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        internal static extern bool SetProcessWorkingSetSize(IntPtr pProcess, IntPtr dwMinimumWorkingSetSize, IntPtr dwMaximumWorkingSetSize);

        [DllImport("KERNEL32.DLL", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// Windows may refuse SetForegroundWindow to a thread that does not own the foreground
        /// window. Attaching the two input queues for the call lets it succeed, and they are
        /// detached right after. When both windows share a thread, the call needs no attaching.
        /// </summary>
        public static void MySetForegroundWindow(IntPtr windowHandle)
        {
            HandleRef hWnd = new HandleRef(null, windowHandle);

            //Get handle to the foreground window
            IntPtr foreground = GetForegroundWindow();
            HandleRef foregroundWnd = new HandleRef(null, foreground);
            int pid;

            // Get the thread which created the window
            int hWndThreadInputId = GetWindowThreadProcessId(hWnd, out pid);
            // The pid out values are discarded; only the two thread IDs decide whether input must
            // be attached.
            int foreGndThreadInputId = GetWindowThreadProcessId(foregroundWnd, out pid);

            if (hWndThreadInputId != foreGndThreadInputId)
            {
                AttachThreadInput(foreGndThreadInputId, hWndThreadInputId, 1 /* true */);
                Program.SetForegroundWindow(windowHandle);
                AttachThreadInput(foreGndThreadInputId, hWndThreadInputId, 0 /* false */);
            }
            else
            {
                Program.SetForegroundWindow(windowHandle);
            }
        }

        private static void ReduceMemoryConsumptionInternal()
        {
            // Waits 100 ms and forces a full garbage collection. Passing -1 for both sizes then
            // tells Windows to trim the working set by removing as many pages as it can.
            Thread.Sleep(TimeSpan.FromMilliseconds(100));
            GC.Collect();
            IntPtr pHandle = GetCurrentProcess();
            SetProcessWorkingSetSize(pHandle, new IntPtr(-1), new IntPtr(-1));
        }

        public static void ReduceMemoryConsumption()
        {
            // Runs on a new thread so the wait and the collection do not block the caller.
            Thread thr = new Thread(ReduceMemoryConsumptionInternal);
            thr.Start();
        }

        /// <summary>
        /// Update right to left alignment in dialogs
        /// </summary>
        /// <param name="window">The window in which to update</param>
        public static void UpdateDialogRightToLeftAlignment(Form window)
        {
            // Only right-to-left UI cultures change the form; RightToLeftLayout also mirrors the
            // placement of its controls.
            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                window.RightToLeft = RightToLeft.Yes;
                window.RightToLeftLayout = true;
            }
        }

        /// <summary>
        /// Shows a message box with right to left alignment if needed
        /// </summary>
        public static DialogResult MessageBoxShow(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            IWin32Window parent = owner;
            Form tmpForm = null;
            bool closeTmpForm = false;
            // With no owner, a temporary MainForm is shown and brought to the foreground to act as
            // the parent, and it is closed again once the box returns.
            if (parent == null)
            {
                tmpForm = new MainForm();
                tmpForm.Show();
                closeTmpForm = true;
                MySetForegroundWindow(tmpForm.Handle);
                parent = tmpForm;
            }

            MessageBoxOptions options = 0;
            // RtlReading makes the message box text read right to left for those cultures.
            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                options |= MessageBoxOptions.RtlReading;

            DialogResult res = MessageBox.Show(parent, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, options);

            if (closeTmpForm)
            {
                tmpForm.Close();
            }

            return res;
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // FileMode.Create overwrites the log from the previous run, and AutoFlush writes
                // each line at once. If the file cannot be opened, output stays on the default
                // console.
                StreamWriter wr = new StreamWriter(new FileStream(Path.GetTempPath() + @"SafeQClientUI.log", FileMode.Create));
                wr.AutoFlush = true;
                Console.SetOut(wr);
            }
            catch (Exception) { }

            Console.WriteLine("SafeQ Client is starting....");

            try
            {
                //Change the working directory
                Environment.CurrentDirectory = Application.StartupPath;
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Exceptions raised on the UI message loop go to Application_ThreadException,
                // which logs them instead of ending the application.
                Application.ThreadException += Application_ThreadException;

                MainForm server = new MainForm();

                // The server loop runs on its own thread while this thread runs the message loop.
                Thread th = new Thread(server.ServerThread);
                th.Start();

                // Runs the message loop with no main form, so it returns only when the loop is
                // ended, for example by Application.Exit.
                Application.Run();

                //After the Run method is exited
                server.DisableSystrayIcon();
            }
            catch (Exception exc)
            {
                // Startup and message-loop failures are written to the log rather than shown to
                // the user.
                Console.WriteLine("Exception: " + exc.ToString());
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Logs the message and stack trace; when the handler returns, the application keeps
            // running.
            Console.WriteLine("Unhandled Thread Exception");
            Console.WriteLine(e.Exception.Message);
            Console.WriteLine(e.Exception.StackTrace);
        }
    }
}
