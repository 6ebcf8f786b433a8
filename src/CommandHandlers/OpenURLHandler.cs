/*
 * Fills a URLCommand from six required parameters (link, browser path, timeout, window size and a
 * blocking flag), and after execution returns the command's WebResponse under "webResponse".
 * Validate checks only that each key exists, not that the numeric ones parse. Unlike the
 * authentication handlers, GetResultParameters does not check the command's Result.
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;
namespace CommandHandlers
{
    public class OpenURLHandler : SafeQCommandHandler
    {
        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            URLCommand command = new URLCommand();

            command.Link = parameters["link"];
            command.BrowserPath = parameters["browserPath"];
            // The four numeric values go through int.Parse, so a present but non-numeric value
            // throws FormatException even after Validate has passed.
            command.Timeout = int.Parse(parameters["timeout"]);
            command.WindowWidth = int.Parse(parameters["windowWidth"]);
            command.WindowHeight = int.Parse(parameters["windowHeight"]);
            // Any value other than 0 turns blocking on; for example, "1" and "-1" both give true.
            command.BlockingWindow = int.Parse(parameters["blockingWindow"]) == 0 ? false : true;

            return command;
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            if (!parameters.ContainsKey("link"))
                return false;

            if (!parameters.ContainsKey("browserPath"))
                return false;

            if (!parameters.ContainsKey("timeout"))
                return false;

            if (!parameters.ContainsKey("windowWidth"))
                return false;

            if (!parameters.ContainsKey("windowHeight"))
                return false;

            if (!parameters.ContainsKey("blockingWindow"))
                return false;

            return true;
        }

        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            URLCommand urlCommand = (URLCommand)command;

            var result = new Dictionary<string, string>();
            result["webResponse"] = urlCommand.WebResponse;

            return result;
        }
    }
}
