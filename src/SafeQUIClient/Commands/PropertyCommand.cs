/*
 * Holds a name and a value and, when executed, passes them to Properties.SetProperty, then marks
 * the result OK. Result keeps its default value until Execute completes, so if SetProperty throws,
 * it is never set to OK.
 */
using System;

namespace SafeQUIClient.Commands
{
    public class PropertyCommand : ICommand
    {
        #region ICommand Members
        private String name = "";
        private String strvalue = "";
        private int timeout = 600000;
        private CommandResult result;

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public String Value
        {
            get { return strvalue; }
            set { strvalue = value; }
        }

        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        public CommandResult Result
        {
            get { return result; }
        }

        public bool CanUndo
        {
            get { return false; }
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            Properties.SetProperty(Name, Value);
            result = CommandResult.OK;			
        }
				
				#endregion
    }
}
