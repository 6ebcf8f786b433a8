/*
 * Reads a named value from the shared in-process property store. "name" is required. The result is
 * taken from the store itself rather than from the command, and it is reported under the key
 * "password", with a missing value turned into an empty string.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public class GetProperty : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return (parameters.ContainsKey("name"));
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            return new SafeQUIClient.Commands.GetProperty { Name = parameters["name"] };
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            Commands.GetProperty getProperty = command as Commands.GetProperty;
            string val = Commands.Properties.GetProperty(getProperty.Name);
            ret.Add("password", val ?? "");
            return ret;
        }
    }
}
