/*
 * Base for every command: Execute does the work and Result reports its outcome afterwards.
 */
using SafeQUIClient.CommandHandlers;

namespace SafeQUIClient.Commands
{
    public abstract class Command : ICommand
    {
        public abstract void Execute();

        public abstract CommandResult Result { get; }

        protected CommandResult ConvertFromDialogToCommandResult(System.Windows.Forms.DialogResult dialogResult)
        {
            // Only OK maps to OK; Abort, No, None and any other value become Cancel.
            return (dialogResult == System.Windows.Forms.DialogResult.OK) ? CommandResult.OK : CommandResult.Cancel;
        }
    }
}
