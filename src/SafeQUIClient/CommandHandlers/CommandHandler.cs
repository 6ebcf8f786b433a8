/*
 * Base for the handlers that translate a string dictionary into a Command and a finished Command
 * back into a string dictionary. Create runs Validate first and only then CreateCommand, and the
 * explicit ICommandHandler members forward to the typed versions. The static helpers read optional
 * entries with fallbacks, so subclasses can build commands from partial input.
 */
using System;
using System.Text;
using System.Collections.Generic;
using SafeQUIClient.Commands;
using CommandHandlers;

namespace SafeQUIClient.CommandHandlers
{
    public abstract class CommandHandler : ICommandHandler
    {
        protected Encoding encoding = Encoding.Unicode;
        /// <summary>
        /// The internal constructor limits subclassing to this assembly.
        /// </summary>
        internal CommandHandler() { }

        public Command Create(Dictionary<string, string> parameters)
        {
            // Validate defaults to true, so handlers without an override accept any dictionary,
            // even an empty one.
            if (!this.Validate(parameters))
                throw new ApplicationException("The message is invalid!");

            return this.CreateCommand(parameters);
        }

        ICommand ICommandHandler.Create(Dictionary<string, string> parameters)
        {
            return this.Create(parameters);
        }

        Dictionary<string, string> ICommandHandler.GetResultParameters(ICommand command)
        {
            // The cast throws InvalidCastException when handed an ICommand that is not a Command.
            return this.GetResultParameters((Command)command);
        }

        protected abstract Command CreateCommand(Dictionary<string, string> parameters);

        protected virtual bool Validate(Dictionary<string, string> parameters)
        {
            return true;
        }

        public virtual Dictionary<string, string> GetResultParameters(Command command)
        {
            return new Dictionary<string, string>();
        }

        protected static void CheckResult(CommandResult result)
        {
            if (result != CommandResult.OK)
                throw new ApplicationException("Command not executed with result OK");
        }

        protected TimeSpan GetTimeout(Dictionary<string, string> parameters)
        {
            // The value is read as whole seconds: "15" gives 15 s, while a missing or non-numeric
            // entry such as "abc" gives 60 s. A negative number like "-5" parses and yields a
            // negative span.
            const int defaultTimeout = 60;
            int timeout;
            if (parameters.ContainsKey("timeout") && Int32.TryParse(parameters["timeout"], out timeout))
                return TimeSpan.FromSeconds(timeout);
            return TimeSpan.FromSeconds(defaultTimeout);
        }
        protected static uint GetUintValue(Dictionary<string, string> parameters, String valueName, uint defaultValue = 0)
        {
            string stringval;
            uint val = 0;
            // Parsing fails on negative or out-of-range text such as "-1", which then returns
            // defaultValue.
            if (parameters.TryGetValue(valueName, out stringval) && UInt32.TryParse(stringval, out val))
                return val;
            else
                return defaultValue;
        }

        protected static string GetStringValue(Dictionary<string, string> parameters, String valueName, String defaultValue = null)
        {
            string stringval;
            // A present key returns its value as stored. Only a missing key falls back, and a null
            // default is turned into an empty string.
            if (parameters.TryGetValue(valueName, out stringval))
                return stringval;
            else
                return defaultValue ?? string.Empty ;
        }

        protected static int GetIntValue(Dictionary<string, string> parameters, String valueName, int defaultValue = 0)
        {
            string stringval;
            int val = 0;
            if (parameters.TryGetValue(valueName, out stringval) && int.TryParse(stringval, out val))
                return val;
            else
                return defaultValue;
        }
    }
}
