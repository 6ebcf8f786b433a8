/*
 * Builds a GenericDialogCommand from optional parameters: "title", "body", "buttonDefault" and any
 * number of keys beginning with "button_", each giving one button label. Missing keys keep the
 * defaults set in PopulateCommand, so Validate accepts every map. GetResultParameters returns an
 * empty map.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace CommandHandlers
{
    public class GenericDialogCommandHandler : SafeQCommandHandler
    {
        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            var result = new Dictionary<String, String>();
            return result;

        }

        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            string title = "TorleTec SafeQ Client";
            string body = "Generic dialog";
            List<string> labels = new List<string>();
            int buttonDefault = 1;

            // Labels are added in the dictionary's enumeration order, not sorted by the suffix
            // after "button_". A non-numeric "buttonDefault" makes Int32.Parse throw
            // FormatException.
            foreach (String key in parameters.Keys)
            {
                if (key.Equals("title"))
                    title = parameters[key];
                if (key.Equals("body"))
                    body = parameters[key];
                if (key.Equals("buttonDefault"))
                    buttonDefault = Int32.Parse(parameters[key]);
                if (key.StartsWith("button_"))
                    labels.Add(parameters[key]);
            }
            return new GenericDialogCommand(title, body, labels, buttonDefault);
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            return true;
        }
    }

}
