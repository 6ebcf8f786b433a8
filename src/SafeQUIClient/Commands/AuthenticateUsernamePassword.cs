/*
 * Asks for credentials in a modal dialog seeded with the job, a login and a message, and keeps the
 * confirmed login and password. A login is required before Execute runs, and a confirmed dialog
 * replaces it with whatever the dialog holds.
 */
using System;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class AuthenticateUsernamePassword : Command
    {
        private CommandResult result;
        private string login;
        private string password;
        readonly string userMessage;
        readonly string job;
        readonly TimeSpan timeout;


        public override CommandResult Result
        {
            get { return this.result; }
        }

        public string Login
        {
            get { return this.login; }
        }


        public string Password
        {
            get { return this.password; }
        }

        public AuthenticateUsernamePassword(string login, string job, string userMessage, TimeSpan timeout)
        {
            this.login = login;
            this.job = job;
            this.userMessage = userMessage;
            this.timeout = timeout;
        }

        public override void Execute()
        {
            // A null login throws before any dialog appears; an empty string is accepted.
            if (this.login == null)
                throw new ArgumentNullException("Login");

            // A null user message is passed to the dialog as an empty string.
            using (UsernamePasswordDialog form = new UsernamePasswordDialog(this.job, this.login, this.userMessage ?? string.Empty, this.timeout))
            {
                DialogResult dialogResult = form.ShowDialog();

                this.result = ConvertFromDialogToCommandResult(dialogResult);
                if (this.result == CommandResult.OK)
                {
                    // On any non-OK result, the original login is kept and a fresh instance's
                    // password stays null.
                    this.login = form.Login;
                    this.password = form.Password;
                }
            }
        }
    }
}
