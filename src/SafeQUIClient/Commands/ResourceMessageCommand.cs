/*
 * Shows a MessageBox whose caption and text can be loaded by numeric id through
 * Win32Resources.Resources, while its buttons and icon come from raw numbers. It then converts the
 * pressed button into a CommandResult. The setters or properties must be used before Execute.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using Win32Resources;
namespace SafeQUIClient.Commands
{
    public class ResourceMessageCommand : ICommand
    {
        private string dialogCaption;

        /// <summary>
        /// Each call creates a new Win32Resources.Resources and replaces the caption with the
        /// string it returns for that id.
        /// </summary>
        public void SetCaption(uint caption)
        {
            Win32Resources.Resources res = new Win32Resources.Resources();
            dialogCaption = res.GetString(caption);
        }

        public string DialogCaption
        {
            get { return dialogCaption; }
            set { dialogCaption = value;  }
        }

        public void SetText(uint text)
        {
            Win32Resources.Resources res = new Win32Resources.Resources();
            dialogMessage = res. GetString(text);
        }
        public void SetButtons(uint buttons)
        {
            // The number is cast straight to the enum, so it must equal a MessageBoxButtons value;
            // for example, 4 gives YesNo.
            this.buttons = (System.Windows.Forms.MessageBoxButtons)buttons;
        }
        public void SetIcon(uint icon)
        {
            // The icon uses the same cast; if this is never called, the field stays 0, which is
            // MessageBoxIcon.None.
            this.icon = (System.Windows.Forms.MessageBoxIcon )icon;
        }

        private string dialogMessage;
        private MessageBoxButtons buttons;
        private MessageBoxIcon icon;
        private DialogResult dialogResult;
        private CommandResult result;

        public string DialogMessage
        {
            get { return dialogMessage; }
            set { dialogMessage = value; }
        }

        public CommandResult Result
        {
            get { return result; }
        }

        public void Execute()
        {
            this.dialogResult = MessageBox.Show(this.DialogMessage, this.DialogCaption, buttons, icon);
            // Only OK, Yes and No keep their meaning; Cancel, Retry, Abort and Ignore all become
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
