/*
 * Asks the user for a card through a CardDialog built with the given port name. When the dialog
 * closes with OK, the read card code is kept with an OK result; any other close sets Cancel and
 * leaves CardCode as it was.
 */
using System;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;


namespace SafeQUIClient.Commands
{
    public class AuthCardCommand : ICommand
    {
        private CommandResult result;
        private string cardCode;
        private CardDialog receiver = null;
        private String portName;
        
        public string CardCode
        {
            get { return cardCode; }
        }
        public AuthCardCommand(string portName)
        {
            this.portName = portName;
        }

        /// <summary>
        /// A fresh dialog is made on each call, and CardCode is read before the dialog is disposed,
        /// so the value outlives it.
        /// </summary>
        public void Execute()
        {
            receiver = new CardDialog(portName);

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
            receiver.Dispose();
        }

        public CommandResult Result
        {
            get { return result; }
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
