/*
 * Builds a login-and-password prompt from request parameters and returns the entered credentials.
 * A missing "login" becomes an empty string rather than null, so the command's null check on the
 * login does not trip from this path. "jobname" is the only key that must be present.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public class AuthenticateUsernamePassword : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return (parameters.ContainsKey("jobname"));
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            string job = GetStringValue(parameters, "jobname");
            string login = GetStringValue(parameters, "login");
            string userMessage = GetStringValue(parameters, "usermessage");
            TimeSpan timeout = this.GetTimeout(parameters);
            return new SafeQUIClient.Commands.AuthenticateUsernamePassword(login, job, userMessage, timeout);
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            SafeQUIClient.Commands.AuthenticateUsernamePassword authenticateUsernamePassword = (SafeQUIClient.Commands.AuthenticateUsernamePassword)command;
            CheckResult(authenticateUsernamePassword.Result);

            var result = new Dictionary<string, string>();

            // The login is read back from the command because a confirmed dialog replaces the one
            // passed in. Both entries appear only after CheckResult has passed.
            result["login"] = authenticateUsernamePassword.Login;
            result["password"] = authenticateUsernamePassword.Password;

            return result;
        }
    }
}
