/*
 * Builds a browser-window command from request parameters and returns the page's response. All six
 * keys must be present, but numeric ones that fail to parse still become 0 instead of being
 * rejected.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public class OpenWeb : CommandHandler
    {
        protected override bool Validate(Dictionary<string, string> parameters)
        {
            return (parameters.ContainsKey("link") &&
                    parameters.ContainsKey("browserPath") &&
                    parameters.ContainsKey("timeout") &&
                    parameters.ContainsKey("windowWidth") &&
                    parameters.ContainsKey("windowHeight") &&
                    parameters.ContainsKey("blockingWindow")
                   );
        }

        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            SafeQUIClient.Commands.OpenWeb browserCommand = new SafeQUIClient.Commands.OpenWeb();
            browserCommand.Link = GetStringValue(parameters, "link");
            browserCommand.BrowserPath = GetStringValue(parameters, "browserPath");
            // Timeout is passed through as a raw integer, which the command compares with elapsed
            // milliseconds when it dequeues queued windows. "0" or unparsable text gives 0, so any
            // request that has to wait in the queue is dropped.
            browserCommand.Timeout = GetIntValue(parameters, "timeout", 0);
            browserCommand.WindowWidth = GetIntValue(parameters, "windowWidth", 0);
            browserCommand.WindowHeight = GetIntValue(parameters, "windowHeight", 0);
            // Any non-zero integer means blocking: "1" or "2" give true, while "0" or "yes" give
            // false.
            browserCommand.BlockingWindow = (GetIntValue(parameters, "blockingWindow", 0) == 0 ? false : true);
            return browserCommand;
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            Commands.OpenWeb browserCommand = (Commands.OpenWeb)command;
            Dictionary<string, string> resultParameters = new Dictionary<string, string>();
            // No CheckResult is made here. For a non-blocking request the response is still the
            // empty default.
            resultParameters["webResponse"] = browserCommand.WebResponse;
            return resultParameters;
        }
    }
}
