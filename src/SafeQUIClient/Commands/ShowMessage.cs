/*
 * Shows a standard message box from a caption, a message and an icon name, and maps the button
 * pressed to a command result. The icon name also decides the buttons: "question" gets Yes and No,
 * and every other name gets an OK button.
 */
using System.Windows.Forms;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class ShowMessage : Command
    {
        private CommandResult result;
        string dialogIcon;
        string dialogCaption;
        string dialogMessage;
        public override CommandResult Result
        {
            get { return this.result; }
        }

        public string DialogIcon { get => dialogIcon; set => dialogIcon = value; }
        public string DialogCaption { get => dialogCaption; set => dialogCaption = value; }
        public string DialogMessage { get => dialogMessage; set => dialogMessage = value; }

        public override void Execute()
        {
            // Matching is exact and case-sensitive, so an unknown or differently cased name such
            // as "Warning" keeps the Error icon.
            MessageBoxIcon dialogIcon = MessageBoxIcon.Error;

            if (DialogIcon == "error") dialogIcon = MessageBoxIcon.Error;
            if (DialogIcon == "warning") dialogIcon = MessageBoxIcon.Warning;
            if (DialogIcon == "question") dialogIcon = MessageBoxIcon.Question;

            DialogResult dialogResult = Program.MessageBoxShow(null, DialogMessage, DialogCaption, DialogIcon == "question" ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, dialogIcon);
            // OK, Yes and No keep their own results; any other outcome becomes Cancel.
            switch (dialogResult)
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
    }
}
