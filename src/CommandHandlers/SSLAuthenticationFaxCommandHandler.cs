/*
 * Collects every parameter whose key starts with "faxnumber" into the list offered by an
 * SSLAuthenticationFaxCommand, and after an OK run returns the chosen number under "faxnumber".
 * Validate accepts any map, so an empty list can reach the command. A non-OK result makes
 * GetResultParameters throw.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace CommandHandlers
{
    public class SSLAuthenticationFaxCommandHandler : SafeQCommandHandler
    {
        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            SSLAuthenticationFaxCommand sslAuthCommand = (SSLAuthenticationFaxCommand)command;
            if (sslAuthCommand.Result != CommandResult.OK)
            {
                throw new ApplicationException("Command not executed with result OK");
            }

            var result = new Dictionary<String, String>();
            result["faxnumber"] = sslAuthCommand.FaxNumber;
            return result;
        }

        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            List<String> faxNumbers = new List<string>(); 
            // Numbers are added in dictionary enumeration order, not by any numeric suffix on the
            // keys.
            foreach (String key in parameters.Keys)
            {
                if (key.StartsWith("faxnumber"))
                    faxNumbers.Add(parameters[key]);
            }
            return new SSLAuthenticationFaxCommand(faxNumbers);
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            return true;
        }
    }

}
