/*
 * Shows a GenericDialog built from a title, body text, button captions and a default button
 * number. It then turns the number of the button the user pressed into a CommandResult.
 */
using System;
using SafeQUIClient.Dialogs;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SafeQUIClient.Commands
{
    public class GenericDialogCommand : ICommand
    {
        private CommandResult result;
        private GenericDialog receiver = null;
        /// <summary>
        /// These defaults are always replaced by the constructor arguments, which are passed on to
        /// the dialog unchanged.
        /// </summary>
        private string title = "TorleTec SafeQ Client";
        private string body = "Generic dialog";
        private List<String> buttons = new List<String>();
        private int buttonDefault = 1;
        public GenericDialogCommand(string title, string body, List<String> buttons, int buttonDefault)
        {
            this.title = title;
            this.body = body;
            this.buttons = buttons;
            this.buttonDefault = buttonDefault;
        }

        public bool CanUndo
        {
            get { return false; }
        }

        public void Execute()
        {

            receiver = new GenericDialog(this.title, this.body, this.buttons, this.buttonDefault);

            // The DialogResult returned by ShowDialog is not used; the outcome comes only from
            // GetResultButton.
            receiver.ShowDialog();

            // Button numbers 1 to 3 map to B1 to B3; any other number, for example 0 or 4, gives
            // Cancel.
            switch (receiver.GetResultButton())
            {
                case 1:
                    result = CommandResult.B1;
                    break;
                case 2:
                    result = CommandResult.B2;
                    break;
                case 3:
                    result = CommandResult.B3;
                    break;
                default:
                    result = CommandResult.Cancel;
                    break;
            }
            receiver.Dispose();

        }

        public CommandResult Result
        {
            get { return result; }
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }
    }
}
