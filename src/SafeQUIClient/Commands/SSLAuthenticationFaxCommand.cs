/*
 * Lets the user pick a fax number from the given list in a FaxDialog. On OK, the chosen number is
 * stored in FaxNumber with an OK result.
 */
using System;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;
using System.Collections.Generic;
namespace SafeQUIClient.Commands
{
    public class SSLAuthenticationFaxCommand : ICommand
    {
        private FaxDialog receiver;
        private IEnumerable<string > faxNumbers;
        private CommandResult result;

        private string faxNumber;

        public string FaxNumber
        {
            get { return faxNumber; }
        }

        public SSLAuthenticationFaxCommand(IEnumerable<string> faxNumbers)
        {
            this.faxNumbers = faxNumbers;
        }
        public void Execute()
        {
            receiver = new FaxDialog(this.faxNumbers);
            DialogResult dialogResult = receiver.ShowDialog();
            // There is no else branch, so any other close leaves result and faxNumber at their
            // earlier values, which for a new command are the default CommandResult value and
            // null.
            if (dialogResult == DialogResult.OK)
            {
                faxNumber = receiver.FaxNumber;
                result = CommandResult.OK;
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
