/*
 * Shows a LoginCodeDialog labelled with a job name and a user message. On OK the code the user
 * typed is exposed through Code; any other close sets Cancel and leaves Code unchanged.
 */
using System;
using SafeQUIClient.Dialogs;
using System.Windows.Forms;

namespace SafeQUIClient.Commands
{
    public class AuthPassCommand : ICommand
    {
        private CommandResult result;
        private LoginCodeDialog receiver = null;
        private String code;
        private String job;
        private String userMessage;

        public String Code
        {
            get { return code; }
        }

        #region Constructors
        public AuthPassCommand(String job, String userMessage)
        {
            this.userMessage = userMessage;
            this.job = job;
        }
        #endregion

        public bool CanUndo
        {
            get { return false; }
        }

        public void Execute()
        {

            // A new dialog is made per call, and Job and UserMessage are assigned before
            // ShowDialog so they are in place when it opens.
            receiver = new LoginCodeDialog();

            receiver.Job = job;
            receiver.UserMessage = userMessage;
            DialogResult dialogResult = receiver.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                this.result = CommandResult.OK;
                // The code must be read before the Dispose below.
                code = receiver.Code;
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

        public void Undo()
        {
            throw new NotImplementedException();
        }
    }
}
