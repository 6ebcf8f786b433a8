/*
 * Builds an AuthPassCommand from a required "jobname" and an optional "usermessage", and after an
 * OK run returns the command's Code under "code". Validate checks only "jobname", the one key
 * PopulateCommand indexes directly. A non-OK result makes GetResultParameters throw.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;
namespace CommandHandlers
{
    public class AuthPassCommandHandler : SafeQCommandHandler
    {
        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            var authCommand = (AuthPassCommand) command;
            if (authCommand.Result != CommandResult.OK)
            {
                throw new ApplicationException("Command not executed with result OK");
            }
            var result = new Dictionary<string, string>();
            result["code"] = authCommand.Code;
            return result;
        }

        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            // A missing "usermessage" is passed on as an empty string, not null.
            String user_msg = String.Empty;
            String jobname = parameters["jobname"];
         
            if(parameters.ContainsKey("usermessage"))
                user_msg = parameters["usermessage"];

            return new AuthPassCommand(jobname, user_msg);
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            bool parametersOK = true;
            if (!parameters.ContainsKey("jobname"))
                parametersOK = false;
         
            return parametersOK;
        }
    }
}
