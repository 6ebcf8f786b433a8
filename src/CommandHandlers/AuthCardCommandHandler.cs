/*
 * Turns a parameter map into an AuthCardCommand bound to the port named under "portname", and
 * after execution returns the card number under "cardnumber". Validate only checks that "portname"
 * is present, which is the one key PopulateCommand indexes. The result is read only when the
 * command finished with CommandResult.OK.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace CommandHandlers
{
    public class AuthCardCommandHandler : SafeQCommandHandler
    {
        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            String portName = parameters["portname"];
            return new AuthCardCommand(portName);
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            bool result = true;
            if (!parameters.ContainsKey("portname"))
                result = false;
            return result;
        }

        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            AuthCardCommand authCommand = (AuthCardCommand) command;
            var result = new Dictionary<string, string>();
            if (authCommand.Result != CommandResult.OK)
            {
                // Any other outcome is reported as an exception rather than as an empty map.
                throw new ApplicationException("Command not executed with result OK");
            }
            result.Add("cardnumber", authCommand.CardCode);
            return result;
        }
    }

}
