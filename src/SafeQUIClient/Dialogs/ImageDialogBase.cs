using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// Base of the login and card dialogs: the product image at the left, the product icon, and an
    /// optional timeout after which the dialog closes as Cancel. Derived dialogs place their own
    /// controls to the right of the image.
    /// </summary>
    public class ImageDialogBase
        : Form
    {
        private IContainer components;
        private PictureBox pictureBox;
        private Timer timeoutTimer;

        /// <summary>
        /// Counted from the moment the dialog is shown; zero or less means no timeout.
        /// </summary>
        protected TimeSpan Timeout { get; set; }

        public ImageDialogBase()
        {
            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (Timeout > TimeSpan.Zero)
            {
                timeoutTimer.Interval = (int)Timeout.TotalMilliseconds;
                timeoutTimer.Start();
            }
        }

        private void timeoutTimer_Tick(Object sender, EventArgs e)
        {
            timeoutTimer.Stop();
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            pictureBox = new PictureBox();
            timeoutTimer = new Timer(components);

            SuspendLayout();

            pictureBox.Image = Properties.Resources.SafeQ;
            pictureBox.Location = new Point(12, 12);
            pictureBox.Name = "pictureBox";
            pictureBox.Size = new Size(64, 64);
            pictureBox.SizeMode = PictureBoxSizeMode.Zoom;

            timeoutTimer.Tick += timeoutTimer_Tick;

            Controls.Add(pictureBox);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = Properties.Resources.TorleTec;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ImageDialogBase";
            StartPosition = FormStartPosition.CenterScreen;

            ResumeLayout(false);
        }
    }
}
