/*
 * Builds a generic multi-button dialog command. All entries are optional: missing text becomes an
 * empty string and a missing "buttonDefault" becomes 0.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public class ShowGenericDialog : CommandHandler
    {
        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            string title = GetStringValue(parameters, "title");
            string body = GetStringValue(parameters, "body");
            int defaultButton = GetIntValue(parameters, "buttonDefault");
            List<string> buttons = new List<string>();
            foreach (string key in parameters.Keys)
            {
                // Button labels come from every "button_" key in dictionary enumeration order.
                // "buttonDefault" lacks the underscore and is not collected.
                if (key.StartsWith("button_"))
                {
                    buttons.Add(parameters[key]);
                }
            }
            return new SafeQUIClient.Commands.ShowGenericDialog(title, body, buttons, defaultButton);
        }
    }
}
