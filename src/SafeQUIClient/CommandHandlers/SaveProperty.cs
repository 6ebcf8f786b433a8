/*
 * Stores a name-value pair in the shared in-process property store through a SetProperty command.
 * Both "name" and "value" must be present, and no result entries are returned.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class SaveProperty : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return (parameters.ContainsKey("name") && parameters.ContainsKey("value"));
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            return new SafeQUIClient.Commands.SetProperty 
            { 
                Name = parameters["name"], 
                Value = parameters["value"] 
            };
        }
    }
}
