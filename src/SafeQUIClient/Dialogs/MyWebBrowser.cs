/*
 * Hosts a page and records what it asks for, so the owning dialog can read that state once
 * navigation ends. Scripts reach the External object through window.external: SetResult stores the
 * result string, DisableDisplay clears the display flag, and Close sets the close flag and then
 * closes the form. A NavigateErrorSink is connected to the control's ActiveX events when the sink
 * is created, and disconnected before the base sink detaches; it only sets the navigation error
 * flag. Nothing here clears any of these flags once set.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// The browser that WebDialog hosts. The page talks to it through window.external: it sets the
    /// result, asks not to be displayed, or asks to close; navigation errors come from the
    /// browser's NavigateError event.
    /// </summary>
    public class MyWebBrowser : WebBrowser
    {
        /// <summary>
        /// Holds the connection made in CreateSink; it is non-null only between CreateSink and
        /// DetachSink.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        /// <summary>
        /// Set by the sink on any NavigateError and never cleared here, so one failed frame marks
        /// the whole browser as failed.
        /// </summary>
        private bool navigationError;
        private bool displayBrowser = true;
        private bool closeRequested;
        /// <summary>
        /// Starts empty, so a page that never calls SetResult yields "" rather than null.
        /// </summary>
        private string result = "";

        public MyWebBrowser()
        {
            // Every public method of External becomes callable from the page's script.
            ObjectForScripting = new External(this);
        }

        public string Result
        {
            get { return result; }
        }

        public bool IsNavigationSuccessful()
        {
            // Both conditions are needed, so a load that still reaches Complete after a
            // NavigateError counts as failed.
            return ReadyState == WebBrowserReadyState.Complete && !navigationError;
        }

        public bool IsDisplayBrowserEnabled()
        {
            return displayBrowser;
        }

        public bool IsCloseRequested()
        {
            return closeRequested;
        }

        /// <summary>
        /// Calls a script function of the page and returns its value; null when there is no page.
        /// </summary>
        public object ExecuteScript(string name, object[] args)
        {
            if (Document == null)
                return null;
            return Document.InvokeScript(name, args);
        }

        protected override void CreateSink()
        {
            base.CreateSink();
            // Added after the base sink, connecting this browser's own sink to the ActiveX
            // instance's DWebBrowserEvents2 events.
            cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, new NavigateErrorSink(this), typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (cookie != null)
            {
                cookie.Disconnect();
                // Cleared so a second DetachSink does not disconnect twice and a later CreateSink
                // starts fresh.
                cookie = null;
            }
            base.DetachSink();
        }

        /// <summary>
        /// What the page reaches as window.external.
        /// </summary>
        [ComVisible(true)]
        public class External
        {
            private readonly MyWebBrowser browser;

            internal External(MyWebBrowser browser)
            {
                this.browser = browser;
            }

            public void SetResult(string result)
            {
                // The nested class writes the outer browser's private fields directly.
                browser.result = result;
            }

            public void DisableDisplay()
            {
                browser.displayBrowser = false;
            }

            public void Close()
            {
                // Set before the form closes, so code that runs while the form is closing already
                // sees the request.
                browser.closeRequested = true;
                browser.FindForm().Close();
            }
        }

        [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
        internal interface DWebBrowserEvents2
        {
            /// <summary>
            /// Only NavigateError is declared; the sink receives no other event.
            /// </summary>
            [DispId(271)]
            void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
        }

        /// <summary>
        /// No class interface, so COM sees only DWebBrowserEvents2 on the sink.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        internal class NavigateErrorSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly MyWebBrowser browser;

            internal NavigateErrorSink(MyWebBrowser browser)
            {
                this.browser = browser;
            }

            public void NavigateError(object pDisp, ref object URL, ref object frame, ref object statusCode, ref bool cancel)
            {
                // The URL and status code are ignored, and cancel is left as given, so navigation
                // is not stopped.
                browser.navigationError = true;
            }
        }
    }
}
