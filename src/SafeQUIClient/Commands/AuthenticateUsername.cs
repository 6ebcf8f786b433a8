/*
 * Prompts for a code in a modal username dialog built from the job, message, timeout and username
 * given at construction, then records whether the dialog was confirmed. Code is copied from the
 * dialog only on OK and otherwise stays null on a fresh instance.
 */
using System;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Commands
{
    public class AuthenticateUsername : Command
    {
        private CommandResult result;
        readonly string userMessage;
        readonly string job;
        readonly TimeSpan timeout;
        readonly string username;
        private string code;

        public override CommandResult Result
        {
            get { return this.result; }
        }

        public string Code
        {
            get { return this.code; }
        }

        public AuthenticateUsername(string job, string userMessage, TimeSpan timeout, string username)
        {
            this.userMessage = userMessage;
            this.job = job;
            this.timeout = timeout;
            this.username = username;
        }

        public override void Execute()
        {
            using (UsernameDialog form = new UsernameDialog(this.userMessage, this.job, this.timeout, this.username ))
            {
                DialogResult dialogResult = form.ShowDialog();

                // Every non-OK dialog result, not only Cancel, ends as CommandResult.Cancel.
                this.result = ConvertFromDialogToCommandResult(dialogResult);
                if (this.result == CommandResult.OK)
                {
                    this.code = form.Code;
                }
            }
        }
    }
}
