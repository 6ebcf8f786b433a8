/*
 * Shows a CardKBDialog; when it closes with OK, its card code is copied into CardCode with an OK
 * result, and any other close sets Cancel.
 */
using System;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;


namespace SafeQUIClient.Commands
{
    public class AuthCardKbdReadCommand : ICommand
    {
        private CommandResult result;
        private string cardCode;
        /// <summary>
        /// One dialog is built together with the command, and that same instance is shown again on
        /// every Execute.
        /// </summary>
        private CardKBDialog receiver = new CardKBDialog();

        public bool CanUndo
        {
            get { return false; }
        }

        public void Execute()
        {
            DialogResult dialogResult = receiver.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                cardCode = this.receiver.CardCode;
                result = CommandResult.OK;
            }
            else
            {
                this.result = CommandResult.Cancel;
            }
        }

        public CommandResult Result
        {
            get { return result; }
        }

        public string CardCode
        {
            get { return cardCode; }
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }
    }
}
