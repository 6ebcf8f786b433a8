/*
 * Shows a message box whose caption and text come from string resources by numeric id, and whose
 * buttons and icon come from raw numeric values. The setters must run before Execute. Unset
 * buttons and icon stay at 0, which casts to an OK button and no icon.
 */
using System.Windows.Forms;
using SafeQUIClient.Dialogs;
using Win32Resources;

namespace SafeQUIClient.Commands
{
    public class ShowResourceMessage : Command
    {
        private CommandResult result;
        string dialogCaption;
        string dialogMessage;
        MessageBoxButtons buttons;
        MessageBoxIcon icon;
        DialogResult dialogResult;

        public override CommandResult Result
        {
            get { return this.result; }
        }

        public string DialogCaption { get => dialogCaption; set => dialogCaption = value; }

        public override void Execute()
        {
            // Uses the caption, text, buttons and icon set beforehand. Apart from the two cases
            // below, only OK becomes OK, and a No from a YesNo box becomes Cancel.
            dialogResult = Program.MessageBoxShow(null, DialogMessage, DialogCaption, this.buttons, this.icon);
            // Yes keeps its own result, and Retry, the positive choice of its box, counts as OK.
            if (dialogResult == DialogResult.Yes)
                this.result = CommandResult.Yes;
            else if (dialogResult == DialogResult.Retry)
                this.result = CommandResult.OK;
            else
                this.result = this.ConvertFromDialogToCommandResult(dialogResult);
        }

        public void SetCaption(uint caption)
        {
            /* get resources */
            Win32Resources.Resources rm = new Win32Resources.Resources();
            // SetCaption and the DialogCaption property write the same field, so whichever runs
            // last wins.
            dialogCaption = rm.GetString(caption);
        }

        public void SetButtons(uint buttons)
        {
            // The number is cast without a range check, so it must match a MessageBoxButtons
            // value, such as 4 for YesNo.
            this.buttons = (MessageBoxButtons)buttons;
        }

        public void SetText(uint text)
        {
            /* get resources */
            Win32Resources.Resources rm = new Win32Resources.Resources();
            dialogMessage = rm.GetString(text);
        }

        public string DialogMessage { get => dialogMessage; set => dialogMessage = value; }

        public void SetIcon(uint icon)
        {
            // The same applies to icons: 16 gives MessageBoxIcon.Error and 48 gives Warning.
            this.icon = (MessageBoxIcon)icon;
        }
    }
}
