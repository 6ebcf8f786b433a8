/*
 * Shows a fixed-size login form to the right of ImageDialogBase's image, with a job line, a login
 * field, a masked password field, a message and OK and Cancel buttons. The constructor that takes
 * arguments runs InitializeComponent first, so the property setters write into controls that
 * already exist. onShow fills the captions from resources in the current culture, and only then
 * raises the window. OK and Cancel close the dialog through their DialogResult, and Enter and Esc
 * press them.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// Shows a job and a message and returns the typed login and password. onShow overwrites only
    /// the fixed captions, so values set through the properties before showing survive.
    /// </summary>
    public class UsernamePasswordDialog
        : ImageDialogBase
    {
        /// <summary>
        /// label1, label3 and label4 stay empty until onShow gives them their captions.
        /// </summary>
        private Label label1;
        private Label jobLabel;
        private Label label3;
        private TextBox loginTextBox;
        private Label label4;
        private TextBox passwordTextBox;
        private Button okButton;
        private Button cancelButton;
        private Label userMessageLabel;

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

        public String Login
        {
            get { return loginTextBox.Text; }
            set { loginTextBox.Text = value; }
        }

        /// <summary>
        /// There is no setter, so the password always starts empty.
        /// </summary>
        public String Password
        {
            get { return passwordTextBox.Text; }
        }

        public UsernamePasswordDialog()
        {
            InitializeComponent();
        }

        public UsernamePasswordDialog(String job, String login, String userMessage, TimeSpan timeout)
            : this()
        {
            // The setters need the controls that this() created, so this() must run before them.
            Job = job;
            Login = login;
            UserMessage = userMessage;
            // ImageDialogBase starts its timer on show only when this is positive.
            Timeout = timeout;
        }

        private void onShow(Object sender, EventArgs e)
        {
            // Set the current UI culture in case if focus lost and the user changes it meanwhile.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;

            // Read after the culture is set, so the captions match the culture at this moment.
            this.Text = SafeQUIClient.Resources.Resource.SafeQLogin;

            label1.Text = SafeQUIClient.Resources.Resource.Job;
            label3.Text = SafeQUIClient.Resources.Resource.User;
            label4.Text = SafeQUIClient.Resources.Resource.Password;

            cancelButton.Text = SafeQUIClient.Resources.Resource.Cancel;
            okButton.Text = SafeQUIClient.Resources.Resource.OK;

            // The dialog could be brought to the foreground
            Program.MySetForegroundWindow(Handle);
            TopMost = true;
        }

        /// <summary>
        /// TabIndex 0 and 1 put the login field and then the password field first in tab order, and
        /// AcceptButton and CancelButton bind Enter and Esc.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            jobLabel = new Label();
            label3 = new Label();
            loginTextBox = new TextBox();
            label4 = new Label();
            passwordTextBox = new TextBox();
            okButton = new Button();
            cancelButton = new Button();
            userMessageLabel = new Label();

            SuspendLayout();

            label1.Location = new Point(90, 12);
            label1.Name = "label1";
            label1.Size = new Size(70, 20);

            jobLabel.AutoEllipsis = true;
            jobLabel.Location = new Point(165, 12);
            jobLabel.Name = "jobLabel";
            jobLabel.Size = new Size(190, 20);

            label3.Location = new Point(90, 40);
            label3.Name = "label3";
            label3.Size = new Size(70, 20);

            loginTextBox.Location = new Point(165, 38);
            loginTextBox.Name = "loginTextBox";
            loginTextBox.Size = new Size(190, 20);
            loginTextBox.TabIndex = 0;

            label4.Location = new Point(90, 68);
            label4.Name = "label4";
            label4.Size = new Size(70, 20);

            passwordTextBox.Location = new Point(165, 66);
            passwordTextBox.Name = "passwordTextBox";
            passwordTextBox.Size = new Size(190, 20);
            passwordTextBox.TabIndex = 1;
            passwordTextBox.UseSystemPasswordChar = true;

            userMessageLabel.Location = new Point(90, 96);
            userMessageLabel.Name = "userMessageLabel";
            userMessageLabel.Size = new Size(265, 40);

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(199, 143);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 2;
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(280, 143);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 3;
            cancelButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(367, 178);
            Controls.Add(userMessageLabel);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(passwordTextBox);
            Controls.Add(label4);
            Controls.Add(loginTextBox);
            Controls.Add(label3);
            Controls.Add(jobLabel);
            Controls.Add(label1);
            Name = "UsernamePasswordDialog";
            Shown += onShow;

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
