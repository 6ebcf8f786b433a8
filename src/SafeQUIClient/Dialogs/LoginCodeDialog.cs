/*
 * A dialog built on ImageDialogBase that shows a job name and a user message and asks for a code.
 * Callers set Job and UserMessage before showing it and read Code afterwards. Captions are
 * localized on Shown, as in the other dialogs, and OK and Cancel close it with the matching
 * DialogResult.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace SafeQUIClient.Dialogs
{
    public class LoginCodeDialog
        : ImageDialogBase
    {
        private IContainer components;
        private Label label1;
        private Label jobLabel;
        private Label label3;
        private TextBox codeTextBox;
        private Button okButton;
        private Button cancelButton;
        private Label userMessageLabel;

        /// <summary>
        /// Callers write this before showing the dialog to display text in the message label.
        /// </summary>
        public String UserMessage
        {
            get { return userMessageLabel.Text; }
            set { userMessageLabel.Text = value; }
        }

        public String Job
        {
            get { return jobLabel.Text; }
            set { jobLabel.Text = value; }
        }

        /// <summary>
        /// Holds the typed code, which the caller reads once the dialog returns.
        /// </summary>
        public String Code
        {
            get { return codeTextBox.Text; }
            set { codeTextBox.Text = value; }
        }

        public LoginCodeDialog()
        {
            InitializeComponent();
        }

        private void label1_Click(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The culture is set before the lookups so that GetString resolves against the current
        /// culture.
        /// </summary>
        private void onShow(Object sender, EventArgs e)
        {
            // Set the current UI culture in case if focus lost and the user changes it meanwhile.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;

            this.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("SafeClientString");

            label1.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("Job");
            label3.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("User");

            cancelButton.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("Cancel");
            okButton.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("OK");

            // The dialog could be brought to the foreground
            Program.MySetForegroundWindow(Handle);
            // Keeps the dialog above other windows after it is brought to the front.
            TopMost = true;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex call moves a control to index 0, so the last one set,
        /// userMessageLabel, ends frontmost. Together these controls end up ahead of any child
        /// controls added earlier. jobLabel uses AutoEllipsis to cut long job names to fit.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LoginCodeDialog));

            label1 = new Label();
            jobLabel = new Label();
            label3 = new Label();
            codeTextBox = new TextBox();
            okButton = new Button();
            cancelButton = new Button();
            userMessageLabel = new Label();

            SuspendLayout();

            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            label1.Click += label1_Click;

            jobLabel.AutoEllipsis = true;
            resources.ApplyResources(jobLabel, "jobLabel");
            jobLabel.Name = "jobLabel";

            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";

            resources.ApplyResources(codeTextBox, "codeTextBox");
            codeTextBox.Name = "codeTextBox";

            okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(okButton, "okButton");
            okButton.Name = "okButton";
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(cancelButton, "cancelButton");
            cancelButton.Name = "cancelButton";
            cancelButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(userMessageLabel, "userMessageLabel");
            userMessageLabel.Name = "userMessageLabel";

            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            CancelButton = cancelButton;
            Controls.Add(userMessageLabel);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(codeTextBox);
            Controls.Add(label3);
            Controls.Add(jobLabel);
            Controls.Add(label1);
            Name = "LoginCodeDialog";
            Shown += onShow;
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(jobLabel, 0);
            Controls.SetChildIndex(label3, 0);
            Controls.SetChildIndex(codeTextBox, 0);
            Controls.SetChildIndex(okButton, 0);
            Controls.SetChildIndex(cancelButton, 0);
            Controls.SetChildIndex(userMessageLabel, 0);

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
