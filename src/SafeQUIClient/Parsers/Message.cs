/*
 * Carries a parsed request or its reply between the pipe parser and MainForm's request handling,
 * with its three values fixed when it is constructed.
 */
using System.Collections.Generic;

namespace SafeQUIClient.Parsers
{
    /// <summary>
    /// One message of the pipe protocol: its name, its type and its key=value parameters.
    /// </summary>
    public class Message
    {
        private readonly string name;
        private readonly MessageType type;
        private readonly Dictionary<string, string> messageContents;

        public Message(string name, MessageType type, Dictionary<string, string> messageContents)
        {
            this.name = name;
            this.type = type;
            // The dictionary is stored as given, not copied, so later changes by the caller or
            // through MessageContents change this message; readonly only fixes the reference.
            this.messageContents = messageContents;
        }

        public string Name
        {
            get { return name; }
        }

        public MessageType Type
        {
            get { return type; }
        }

        public Dictionary<string, string> MessageContents
        {
            get { return messageContents; }
        }
    }
}
