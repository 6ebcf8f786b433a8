/*
 * Builds a message-box command from "text", "captionText" and "icon", all three of which are
 * required. The icon string is passed on unchanged for the command to map, and no result entries
 * are returned beyond the base's empty dictionary.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public class ShowMessage : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return (parameters.ContainsKey("text") && parameters.ContainsKey("captionText") && parameters.ContainsKey("icon"));
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            SafeQUIClient.Commands.ShowMessage showMessage = new SafeQUIClient.Commands.ShowMessage();
            showMessage.DialogCaption = GetStringValue(parameters, "captionText");
            showMessage.DialogMessage = GetStringValue(parameters, "text"); 
            showMessage.DialogIcon = GetStringValue(parameters, "icon"); 
            return showMessage;
        }
    }
}
