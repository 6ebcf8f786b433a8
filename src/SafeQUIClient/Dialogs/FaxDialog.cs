/*
 * A modal dialog for choosing a fax number. The caller can fill the list box with known numbers
 * through the second constructor, and clicking an entry copies it into the text box. The caller
 * reads FaxNumber after ShowDialog returns, and it holds whatever is in the text box at that
 * moment. Captions are localized each time the form is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace SafeQUIClient.Dialogs
{
    public class FaxDialog
        : Form
    {
        private IContainer components;
        private TextBox numbersTextBox;
        private ListBox numbersListBox;
        private Label label1;
        private Button okButton;
        private Button cancelButton;

        /// <summary>
        /// Reads and writes the text box directly, so both typed text and list picks count.
        /// </summary>
        public String FaxNumber
        {
            get { return numbersTextBox.Text; }
            set { numbersTextBox.Text = value; }
        }

        public FaxDialog()
        {
            InitializeComponent();
        }

        public FaxDialog(IEnumerable<String> numbers)
        {
            InitializeComponent();

            // The list holds exactly the given strings, which is why the selection handler can
            // cast back to String.
            foreach (String number in numbers)
            {
                numbersListBox.Items.Add(number);
            }
        }

        private void numbersListBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            String fax = (String) numbersListBox.SelectedItem;

            numbersTextBox.Text = fax;
        }

        /// <summary>
        /// Runs on every Shown event and replaces the captions that InitializeComponent loaded from
        /// the form's resources.
        /// </summary>
        private void onShow(Object sender, EventArgs e)
        {
            // Set the current UI culture in case if focus lost and the user changes it meanwhile.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;


            // GetString uses the thread's CurrentUICulture, so the culture must be set first, as
            // the line above does.
            this.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("SafeQFaxString");

            label1.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("ChooseFaxNumber");

            cancelButton.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("Cancel");
            okButton.Text = SafeQUIClient.Resources.Resource.ResourceManager.GetString("OK");

            // The dialog could be brought to the foreground
            numbersTextBox.Focus();
            // Handle is available here because the window exists once Shown fires.
            Program.MySetForegroundWindow(Handle);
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
        /// Layout and default texts come from the form's resource file through ApplyResources, and
        /// Shown is wired to onShow here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FaxDialog));

            numbersTextBox = new TextBox();
            numbersListBox = new ListBox();
            label1 = new Label();
            okButton = new Button();
            cancelButton = new Button();

            SuspendLayout();

            resources.ApplyResources(numbersTextBox, "numbersTextBox");
            numbersTextBox.Name = "numbersTextBox";

            numbersListBox.FormattingEnabled = true;
            resources.ApplyResources(numbersListBox, "numbersListBox");
            numbersListBox.Name = "numbersListBox";
            numbersListBox.SelectedIndexChanged += numbersListBox_SelectedIndexChanged;

            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";

            okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(okButton, "okButton");
            okButton.Name = "okButton";
            okButton.UseVisualStyleBackColor = true;

            cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(cancelButton, "cancelButton");
            cancelButton.Name = "cancelButton";
            cancelButton.UseVisualStyleBackColor = true;

            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(label1);
            Controls.Add(numbersListBox);
            Controls.Add(numbersTextBox);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "FaxDialog";
            SizeGripStyle = SizeGripStyle.Hide;
            TopMost = true;
            Shown += onShow;

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
