/*
 * Copies "captionText", "text" and "icon" into a MessageCommand's DialogCaption, DialogMessage and
 * DialogIcon. Validate rejects the map unless all three keys exist, which PopulateCommand relies
 * on since it indexes them directly. GetResultParameters returns an empty map whatever the
 * command's outcome.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;
namespace CommandHandlers
{
    public class MessageCommandHandler : SafeQCommandHandler
    {
        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            MessageCommand command = new MessageCommand();
            command.DialogCaption = parameters["captionText"];
            command.DialogMessage = parameters["text"];
            command.DialogIcon = parameters["icon"];
            return command;
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            if (!parameters.ContainsKey("text"))
                return false;

            if (!parameters.ContainsKey("captionText"))
                return false;

            if (!parameters.ContainsKey("icon"))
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
