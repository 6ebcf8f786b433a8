/*
 * Builds an AuthUserPassCommand from a required "jobname" and optional "login" and "usermessage",
 * and after an OK run returns the entered "login" and "password". Validate requires only "jobname"
 * because the other two keys fall back to empty strings in PopulateCommand. GetResultParameters
 * throws ApplicationException for any non-OK result.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace CommandHandlers
{
    public class AuthUserPassCommandHandler : SafeQCommandHandler
    {
        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            String login = String.Empty;
            String user_msg = String.Empty;
            String jobname = parameters["jobname"];
            if (parameters.ContainsKey("login"))
                login = parameters["login"];
            if (parameters.ContainsKey("usermessage"))
                user_msg = parameters["usermessage"];
            
            return new AuthUserPassCommand(login, jobname, user_msg);
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            bool parametersOK = true;
            if (!parameters.ContainsKey("jobname"))
                parametersOK = false;

            return parametersOK; 
        }

        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            AuthUserPassCommand authCommand = (AuthUserPassCommand)command;
            if (authCommand.Result != CommandResult.OK)
            {
                throw new ApplicationException("Command not executed with result OK");
            }
        
            var result = new Dictionary<string, string>();
            // Both keys are set on every OK result, whatever values the command holds.
            result["login"] = authCommand.Login;
            result["password"] = authCommand.Password;
            return result;
        }
    }
}
