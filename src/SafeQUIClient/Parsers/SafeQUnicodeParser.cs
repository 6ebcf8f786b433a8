/*
 * Turns SafeQ wire text in UTF-16 into Message objects and back. A message is ';'-separated: a
 * header, then "COMMAND", "RESPONSE" or "ERROR" plus a space and a name, then key=value pairs. Any
 * ';', '=' or '#' inside keys and values travels as a %-code, and '%' itself as %25.
 * GetMessageFromBytes decodes with Translate and GetBytesFromMessage encodes with TranslateBack.
 * The text ends with a newline and a NUL.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SafeQUIClient.Parsers
{
	public class SafeQUnicodeParser : IParser
    {
		Dictionary<string, string> replacements = new Dictionary<string, string>();
		string messageHeader = "SafeQClient 1.0";
		Encoding encoding = Encoding.Unicode;

		public SafeQUnicodeParser()
		{
			replacements.Add("%B3", ";");
			replacements.Add("%D3", "=");
			replacements.Add("%32", "#");
		}

		public Encoding Encoding
		{
			get { return encoding; }
		}

        /// <summary>
        /// Example: "SafeQClient 1.0;COMMAND Print;Doc=a%B3b\n\0" trims and splits into three
        /// parts. The header matches no branch and is skipped. This gives name Print, type Command
        /// and Doc = "a;b".
        /// </summary>
        public Message GetMessageFromBytes(byte[] bytes)
        {
			String s = this.Encoding.GetString(bytes);

			// The closing NUL goes first, so the newline before it is trimmed from the last value too.
			s = s.TrimEnd('\0').Trim();

			String msgName = string.Empty;
			MessageType msgType = MessageType.None;

			Dictionary<string, string> parameters = new Dictionary<string, string>();

			String[] vars = s.Split(new char[] { ';' });
			foreach (String var in vars)
			{
				if (var.StartsWith("COMMAND"))
				{
					String[] cmds = var.Split(new char[] { ' ' });
					// A type word with no space after it, such as "COMMAND" alone, makes cmds[1]
					// throw IndexOutOfRangeException.
					msgName = cmds[1];
					msgType = MessageType.Command;
				}
				else if (var.StartsWith("RESPONSE"))
				{
					String[] cmds = var.Split(new char[] { ' ' });
					msgName = cmds[1];
					msgType = MessageType.Response;
				}
				else if (var.StartsWith("ERROR"))
				{
					String[] cmds = var.Split(new char[] { ' ' });
					msgName = cmds[1];
					msgType = MessageType.Error;
				}
				else if (var.Contains("="))
				{
					// Splits at the first '='; encoded values carry '=' only as %D3.
					int pos = var.IndexOf('=');
					String key = var.Substring(0, pos);
					String value = var.Substring(pos + 1);

					// A repeated key throws ArgumentException from Add.
					parameters.Add(key, value);
				}
			}

			Translate(parameters);

			return new Message(msgName, msgType, parameters);
        }

		public byte [] GetBytesFromMessage(Message msg)
        {
            StringBuilder sb = new StringBuilder();

			sb.Append(messageHeader);
			sb.Append(";");

			// Upper-casing the enum name gives the same words the parser matches, for example
			// Response becomes "RESPONSE".
			sb.Append(msg.Type.ToString().ToUpperInvariant());
			sb.Append(" ");
			sb.Append(msg.Name);
			sb.Append(";");

			// Rewrites msg.MessageContents in place, so after this call the message holds the
			// encoded keys and values.
			TranslateBack(msg.MessageContents);
			foreach (String key in msg.MessageContents.Keys)
			{
				sb.AppendFormat("{0}={1};", key, msg.MessageContents[key]);
			}

			// Turns the final ';' into the newline, for example "SafeQClient 1.0;RESPONSE
			// Ok;Id=5%25\n" plus NUL; with no contents the ';' after the name is replaced.
			sb[sb.Length - 1] = '\n';
			sb.Append('\0');

            return this.Encoding.GetBytes(sb.ToString());
        }

		#region Implementation

		private void Translate(Dictionary<string, string> parameters)
		{
			Dictionary<string, string> translatedParameters = new Dictionary<string, string>();

			foreach (String key in parameters.Keys)
			{
				// The other codes are turned back before '%25', so "%25B3" decodes to "%B3", as
				// it was before encoding.
				String nkey = key;
				String nvalue = parameters[key];

				foreach (String attr in replacements.Keys)
				{
					nkey = nkey.Replace(attr, replacements[attr]);
					nvalue = nvalue.Replace(attr, replacements[attr]);
				}
				nkey = nkey.Replace("%25", "%");
				nvalue = nvalue.Replace("%25", "%");

				// Two distinct encoded keys that decode to the same text make Add throw.
				translatedParameters.Add(nkey, nvalue);
			}

			parameters.Clear();
			foreach (String key in translatedParameters.Keys)
			{
				parameters.Add(key, translatedParameters[key]);
			}
		}

		private void TranslateBack(Dictionary<string, string> parameters)
		{
			Dictionary<string, string> translatedParameters = new Dictionary<string, string>();

			foreach (String key in parameters.Keys)
			{
				// '%' is escaped first, so the codes added next are not escaped again.
				String nkey = key.Replace("%", "%25");
				String nvalue = parameters[key].Replace("%", "%25");

				foreach (String repl in replacements.Keys)
				{
					nkey = nkey.Replace(replacements[repl], repl);
					nvalue = nvalue.Replace(replacements[repl], repl);
				}

				translatedParameters.Add(nkey, nvalue);
			}

			parameters.Clear();
			foreach (String key in translatedParameters.Keys)
			{
				parameters.Add(key, translatedParameters[key]);
			}
		}

		#endregion
	}


}
