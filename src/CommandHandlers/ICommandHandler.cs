using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace CommandHandlers
{
    /// <summary>
    /// Turns the parameters of a message into a command, and the executed command into the
    /// parameters of the reply.
    /// </summary>
    public interface ICommandHandler
    {
        ICommand Create(Dictionary<string, string> parameters);

        Dictionary<string, string> GetResultParameters(ICommand command);
    }
}
