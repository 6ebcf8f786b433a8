/*
 * Abstract base for the handlers. Create first calls Validate and throws ApplicationException when
 * it returns false, then calls PopulateCommand to build the command. Subclasses supply those two
 * steps plus GetResultParameters, which turns an executed command back into a string map.
 */
using SafeQUIClient.Commands;
using System;
using System.Collections.Generic;
using System.Text;
namespace CommandHandlers
{
    public abstract class SafeQCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Defaults to UTF-16 little-endian and is available to subclasses.
        /// </summary>
        protected Encoding encoding = Encoding.Unicode;

        /// <summary>
        /// The internal constructor means only types in this assembly can derive from the handler.
        /// </summary>
        internal SafeQCommandHandler()
        {
        }

        #region ICommandHandler Members

        public virtual ICommand Create(Dictionary<string, string> parameters)
        {
            if (!Validate(parameters))
            {
                throw new ApplicationException(
                    "The message is invalid!");
            }
            return PopulateCommand(parameters); // A factory method returning newly created and populated client command
        }

        #endregion

        protected abstract ICommand PopulateCommand(Dictionary<string, string> parameters);
        public abstract bool Validate(Dictionary<string, string> parameters);
        public abstract Dictionary<string, string> GetResultParameters(ICommand command);
    }
}
