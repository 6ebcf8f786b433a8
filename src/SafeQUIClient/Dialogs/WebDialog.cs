/*
 * Hosts a browser control that fills a top-most dialog. Callers size it with SetSize, call
 * Navigate, poll IsPageComplete and the browser's status checks, and read Result once the form has
 * closed. Closing first goes through the page: unless the browser already reports a close request,
 * a page script must agree.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SafeQUIClient.Dialogs
{
    public class WebDialog : System.Windows.Forms.Form
    {
        public WebDialog()
        {
            Program.UpdateDialogRightToLeftAlignment(this);

            InitializeComponent();

            // With scroll bars off, page content beyond the size set through SetSize cannot be
            // scrolled into view.
            webBrowser.ScrollBarsEnabled = false;
            webBrowser.Parent = this;
        }

        /// <summary>
        /// set the dimensions of the underlying browser control, also resize the client area
        /// to fit.
        /// </summary>
        /// <param name="width"> the new width of the browser control.  Set to 0 if you don't want
        /// the width to change</param>
        /// <param name="height"> the new height of the browser control.  Set to 0 if you don't want
        /// the height to change</param>

        public void SetSize(int width, int height)
        {
            // A zero keeps that dimension: from a 370x550 client area, SetSize(0, 400) gives
            // 370x400 to both the form and the browser.
            Size currentsize;

            currentsize = this.ClientSize;
            if (width != 0)
                currentsize.Width = width;
            if (height != 0)
                currentsize.Height = height;
            this.ClientSize = currentsize;
            webBrowser.ClientSize = currentsize;
        }

        public void Navigate(string URL)
        {
            webBrowser.Navigate(URL);
        }

        public bool IsPageComplete()
        {
            return (webBrowser.ReadyState == WebBrowserReadyState.Complete);
        }

        public bool IsNavigationSuccessful()
        {
            return webBrowser.IsNavigationSuccessful();
        }

        public bool IsDisplayBrowserEnabled()
        {
            return webBrowser.IsDisplayBrowserEnabled();
        }

        private void OnShow(object sender, System.EventArgs e)
        {
            this.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("TorleTecSafeQ");
            // TopMost is set again here on Shown, as well as in InitializeComponent.
            TopMost = true;
        }

        private void OnClose(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Result holds the browser's value only from FormClosed on; before that it is the
            // empty initial string or whatever a caller assigned.
            result = webBrowser.Result;
        }

        private void OnClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // The page script userRequestClose is passed its own name and must return it
            // unchanged. A null or different return cancels the close, while a COMException leaves
            // Cancel false, so the form closes.
            if (!webBrowser.IsCloseRequested())
            {
                try
                {
                    string response = "userRequestClose";
                    var res = webBrowser.ExecuteScript(response, new object[] { response });
                    if (res == null || res.ToString() != response)
                        e.Cancel = true;
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The icon is read from MainForm's resources, not from a WebDialog resource.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.webBrowser = new MyWebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.Size = new System.Drawing.Size(370, 550);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // WebDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 550);
            this.Controls.Add(this.webBrowser);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "WebDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WebForm";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(OnClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnClose);
            this.Shown += OnShow;

            this.ResumeLayout(false);
        }

        public string Result
        {
            get { return result; }
            set { result = value; }
        }

        private MyWebBrowser webBrowser;
        private string result = "";
    }
}
