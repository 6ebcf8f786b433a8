/*
 * Keeps a process-wide name-to-value store in a static dictionary and exposes it through two
 * commands: SetProperty writes a pair and GetProperty reads one back. Values written by one
 * command stay visible to every later command in the same process until they are overwritten.
 */
using System.Collections.Generic;

namespace SafeQUIClient.Commands
{
    static class Properties
    {
        static Dictionary<string, string> properties;

        public static void SetProperty(string name, string value)
        {
            // The dictionary is created lazily by whichever method runs first, so a read before
            // any write simply finds nothing.
            if (Properties.properties == null)
                Properties.properties = new Dictionary<string, string>();

            // The indexer overwrites an existing name instead of throwing, while a null name
            // throws ArgumentNullException.
            Properties.properties[name] = value;
        }

        public static string GetProperty(string name)
        {
            if (Properties.properties == null)
                Properties.properties = new Dictionary<string, string>();

            // An absent name returns null, which is how callers tell a missing name from a present
            // one.
            if (!Properties.properties.ContainsKey(name))
                return null;

            return Properties.properties[name];
        }
    }

    public class GetProperty:Command
    {
        private CommandResult result;
        public override CommandResult Result
        {
            get { return this.result; }
        }
        string name = "";
        string strvalue = "";

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }


        public string Value
        {
            get { return this.strvalue; }
            set { this.strvalue = value; }
        }

        public override void Execute()
        {
             Value = Properties.GetProperty(Name);
             // A stored null value cannot be told apart from a missing name here, and both give
             // Cancel.
             result = Value == null ? CommandResult.Cancel : CommandResult.OK;
        }
    }

    public class SetProperty : Command
    {
        private CommandResult result;
        public override CommandResult Result
        {
            get { return this.result; }
        }
        string name = "";
        string strvalue = "";

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }


        public string Value
        {
            get { return this.strvalue; }
            set { this.strvalue = value; }
        }

        public override void Execute()
        {
            Properties.SetProperty(Name, Value);
            // Writing has no failure path, so the result is OK once the store call returns.
            result = CommandResult.OK;
        }
    }
}
