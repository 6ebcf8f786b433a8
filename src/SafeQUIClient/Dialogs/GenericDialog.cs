using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// A dialog with a title, a body text and the buttons the server names, numbered from 1 in the
    /// given order. GetResultButton returns the number of the button pressed, or 0 when the window
    /// was closed another way.
    /// </summary>
    public class GenericDialog
        : Form
    {
        private Label bodyLabel;
        private int resultButton;

        /// <summary>
        /// Enter presses the button numbered buttonDefault.
        /// </summary>
        public GenericDialog(String title, String body, List<String> buttons, int buttonDefault)
        {
            Program.UpdateDialogRightToLeftAlignment(this);

            SuspendLayout();

            bodyLabel = new Label();
            bodyLabel.Location = new Point(12, 12);
            bodyLabel.Name = "bodyLabel";
            bodyLabel.Text = body;
            Controls.Add(bodyLabel);

            int x = 12;
            for (int i = 0; i < buttons.Count; i++)
            {
                int number = i + 1;
                Button button = new Button();
                button.Location = new Point(x, 84);
                button.Name = "button" + number;
                button.Size = new Size(90, 25);
                button.Text = buttons[i];
                button.UseVisualStyleBackColor = true;
                button.Click += delegate
                {
                    resultButton = number;
                    DialogResult = DialogResult.OK;
                };
                Controls.Add(button);
                if (number == buttonDefault)
                {
                    AcceptButton = button;
                    ActiveControl = button;
                }
                x += 96;
            }

            ClientSize = new Size(Math.Max(x + 6, 300), 121);
            bodyLabel.Size = new Size(ClientSize.Width - 24, 60);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "GenericDialog";
            StartPosition = FormStartPosition.CenterScreen;
            Text = title;
            TopMost = true;
            Shown += onShow;

            ResumeLayout(false);
        }

        public int GetResultButton()
        {
            return resultButton;
        }

        private void onShow(Object sender, EventArgs e)
        {
            // The dialog could be brought to the foreground
            Program.MySetForegroundWindow(Handle);
            TopMost = true;
        }
    }
}
