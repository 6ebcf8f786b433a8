/*
 * Copies the required "name" and "value" parameters into a PropertyCommand, which stores the pair
 * when executed. Validate rejects a map missing either key, and GetResultParameters returns an
 * empty map whatever the outcome.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;
namespace CommandHandlers
{
    public class SavePropertyHandler : SafeQCommandHandler
    {
        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            PropertyCommand command = new PropertyCommand();
            command.Name = parameters["name"];
            command.Value = parameters["value"];
            return command;
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            if (!parameters.ContainsKey("name"))
                return false;

            if (!parameters.ContainsKey("value"))
                return false;

            return true;
        }



        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            var result = new Dictionary<string, string>();
            return result;
        }
    }
}
