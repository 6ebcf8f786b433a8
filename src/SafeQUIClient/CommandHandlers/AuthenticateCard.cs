/*
 * Turns a request dictionary into a card-reading command and reads its outcome back. Only the
 * optional "timeout" entry is used, defaulting to 60 seconds, and after the command runs the read
 * card code is returned under "cardnumber".
 */
using System.Collections.Generic;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public class AuthenticateCard : CommandHandler
    {
        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            SafeQUIClient.Commands.AuthenticateCard authenticateCard = new SafeQUIClient.Commands.AuthenticateCard();
            authenticateCard.Timeout = this.GetTimeout(parameters);
            return authenticateCard;
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            SafeQUIClient.Commands.AuthenticateCard authenticateCard = (SafeQUIClient.Commands.AuthenticateCard)command;
            // Throws unless the dialog ended with OK, so a cancelled card read never yields a
            // cardnumber entry.
            CheckResult(authenticateCard.Result);

            var result = new Dictionary<string, string>();

            result.Add("cardnumber", authenticateCard.CardCode);

            return result;
        }
    }
}
