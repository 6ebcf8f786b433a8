/*
 * Creates a parameterless AuthCardKbdReadCommand and, once it has run with CommandResult.OK,
 * returns its card code under "cardnumber". Any other result throws ApplicationException. Validate
 * accepts every parameter map, since PopulateCommand reads no parameters.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace CommandHandlers
{
    public class AuthCardKbdReadCommandHandler : SafeQCommandHandler
    {
        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            AuthCardKbdReadCommand authCommand = (AuthCardKbdReadCommand)command;            
            var result = new Dictionary<string, string>();
            if (authCommand.Result != CommandResult.OK)
            {
                throw new ApplicationException("Command not executed with result OK");
            }
            result.Add("cardnumber", authCommand.CardCode);
            return result;

        }

        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            return new AuthCardKbdReadCommand();
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            return true;
        }
    }

}
