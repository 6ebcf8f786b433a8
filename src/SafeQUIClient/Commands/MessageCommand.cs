/*
 * Shows a standard MessageBox whose icon and buttons are chosen from the text in DialogIcon, and
 * converts the button the user pressed into a CommandResult. The caption and message must be set
 * through the properties before Execute.
 */
using System;
using System.Windows.Forms;

namespace SafeQUIClient.Commands
{
    public class MessageCommand :ICommand
    {
        public string DialogIcon
        {
            get { return this.dialogIcon; }
            set { this.dialogIcon = value; }
        }
        public string DialogCaption
        {
            get { return this.dialogCaption; }
            set { this.dialogCaption = value; }
        }
        public string DialogMessage
        {
            get { return this.dialogMessage; }
            set { this.dialogMessage = value; }
        }

        private string dialogIcon;
        private string dialogCaption;
        private string dialogMessage;
        private DialogResult dialogResult;
        private CommandResult result;

        public CommandResult Result
        {
            get { return result; }
        }

        public void Execute() 
        {
            // Error is the starting icon, so a null or unrecognised DialogIcon, such as "info" or
            // "Warning" with a capital letter, shows the error icon; the comparisons are exact and
            // case-sensitive.
            MessageBoxIcon mbIcon = MessageBoxIcon.Error;

            if (DialogIcon == "error")
            {
                mbIcon = MessageBoxIcon.Error;
            }
            if (DialogIcon == "warning")
            {
                mbIcon = MessageBoxIcon.Warning;
            }
            if ( DialogIcon == "question")
            {
                mbIcon = MessageBoxIcon.Question;
            }
            // Only "question" gets Yes and No buttons; every other value, including null, gets a
            // single OK button.
            this.dialogResult = MessageBox.Show(this.DialogMessage, this.DialogCaption, (DialogIcon == "question" ) ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, mbIcon);
            // OK, Yes and No map to the matching results, and any other DialogResult maps to
            // Cancel.
            switch (this.dialogResult)
            {
                case DialogResult.OK:
                    result = CommandResult.OK;
                    break;
                case DialogResult.Yes:
                    result = CommandResult.Yes;
                    break;
                case DialogResult.No:
                    result = CommandResult.No;
                    break;
                default:
                    result = CommandResult.Cancel; 
                    break;
            }
        }

        public bool CanUndo
        {
            get { return false; }
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }
    }
}
