/*
 * Builds a username-code prompt command from request parameters and maps its outcome back. Only
 * "jobname" is required: "usermessage" and "username" fall back to empty strings and "timeout"
 * falls back to 60 seconds. After a successful run the entered code is returned under "code".
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public class AuthenticateUsername : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return (parameters.ContainsKey("jobname"));
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            string job = GetStringValue(parameters, "jobname");
            string userMessage = GetStringValue(parameters, "usermessage");
            string username = GetStringValue(parameters, "username");
            TimeSpan timeout = this.GetTimeout(parameters);
            return new SafeQUIClient.Commands.AuthenticateUsername(job, userMessage, timeout, username);
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            SafeQUIClient.Commands.AuthenticateUsername authenticateUsername = (SafeQUIClient.Commands.AuthenticateUsername)command;
            // Throws for any result other than OK, so "code" is only reported for a confirmed
            // dialog.
            CheckResult(authenticateUsername.Result);

            var result = new Dictionary<string, string>();

            result["code"] = authenticateUsername.Code;

            return result;
        }
    }
}
