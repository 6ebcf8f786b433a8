/*
 * Gets a password for a login, either from a stored "password" property or, when none is stored,
 * from a UsernamePasswordDialog in which the user can also change the login. The constructor sets
 * the login, job and message; Execute then fills Password and Result, and Login afterwards holds
 * what the user finally entered.
 */
using System;
using SafeQUIClient.Dialogs;
using System.Windows.Forms;

namespace SafeQUIClient.Commands
{
    public class AuthUserPassCommand : ICommand
    {
        private string userMessage;

        private CommandResult result;
        private string login;
        private string password = null;
        private string job = null;
        private UsernamePasswordDialog receiver = null;

        public string Login { 
            get { return login; } 
        }

        public string Password {
            get { return password; }
            set { password = value; }
        }

        public string Job {
            get { return job; }
            set { job = value; }
        }

        public string UserMessage
        {
            get { return userMessage; }
            set { userMessage = value; }
        }


        public CommandResult Result
        {
            get { return result; }
        }

        public AuthUserPassCommand(string login, string job, string userMessage)
        {
            this.login = login;
            this.job = job;
            this.userMessage = userMessage;
        }

        public void Execute()
        {
            // Execute needs a login; a null login stops it with ArgumentNullException before any
            // property is read or any dialog is shown.
            if ( login == null)
            {
                throw new ArgumentNullException("job");
            }

            String storedPassword = Properties.GetProperty( "password");
            // A stored password skips the dialog entirely: Result becomes OK and Login stays as it
            // was passed to the constructor.
            if (storedPassword != null)
            {
                this.password = storedPassword;
                result = CommandResult.OK;
            }
            else
            {
                this.receiver = new UsernamePasswordDialog();
                this.receiver.Job = job;
                this.receiver.Login = (login == null) ? string.Empty : login;
                // A null message is shown as an empty string rather than passed on as null.
                this.receiver.UserMessage = (userMessage == null) ? string.Empty : userMessage;
                DialogResult dialogResult = receiver.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    this.result = CommandResult.OK;
                    // Both values are copied before the dialog is disposed; on Cancel, Login and
                    // Password keep their earlier values.
                    this.login = receiver.Login;
                    this.password = receiver.Password;
                }
                else
                {
                    this.result = CommandResult.Cancel;
                }
                receiver.Dispose();
            }
        }

        public bool CanUndo
        {
            get { throw new NotImplementedException();  }
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }
    }
}
