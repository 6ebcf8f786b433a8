namespace SafeQUIClient.Commands
{
    /// <summary>
    /// One request from the print service, of either generation: Execute runs the interaction and
    /// Result is read afterwards to build the reply.
    /// </summary>
    public interface ICommand
    {
        void Execute();

        CommandResult Result { get; }
    }
}
