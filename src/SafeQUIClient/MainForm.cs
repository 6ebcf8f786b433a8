using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using CommandHandlers;
using SafeQUIClient.Commands;
using SafeQUIClient.NamedPipes.Server;
using SafeQUIClient.Parsers;
using Message = SafeQUIClient.Parsers.Message;

namespace SafeQUIClient
{
    /// <summary>
    /// The hidden main window: it owns the tray icon and serves the print service's pipe. Each
    /// message names a command; its handler creates the command, the command runs its dialog, and
    /// the reply carries the handler's result parameters. The window itself only shows briefly as
    /// the owner of a message box.
    /// </summary>
    public class MainForm : Form
    {
        private const string PipeName = @"\\.\pipe\SafeQClientUI";

        /// <summary>
        /// One handler for each job, the fullest of those that do it.
        /// </summary>
        private static readonly Dictionary<string, ICommandHandler> handlers = new Dictionary<string, ICommandHandler>
        {
            { "AuthenticateCard", new CommandHandlers.AuthenticateCard() },
            { "AuthenticateUsername", new CommandHandlers.AuthenticateUsername() },
            { "AuthenticateUsernamePassword", new CommandHandlers.AuthenticateUsernamePassword() },
            { "GetProperty", new CommandHandlers.GetProperty() },
            { "OpenWeb", new CommandHandlers.OpenWeb() },
            { "SaveProperty", new CommandHandlers.SaveProperty() },
            { "SelectProject", new CommandHandlers.SelectProject() },
            { "ShowGenericDialog", new CommandHandlers.ShowGenericDialog() },
            { "ShowMessage", new CommandHandlers.ShowMessage() },
            { "ShowPriceEstimation", new CommandHandlers.ShowPriceEstimation() },
            { "ShowResourceMessage", new ResourceMessageCommandHandler() },
            { "SSLAuthenticationFax", new SSLAuthenticationFaxCommandHandler() },
            { "AuthCard", new AuthCardCommandHandler() },
        };

        /// <summary>
        /// Made by the first MainForm, so the short-lived ones that own message boxes add none.
        /// </summary>
        private static NotifyIcon systrayIcon;

        public MainForm()
        {
            InitializeComponent();

            if (systrayIcon == null)
            {
                systrayIcon = new NotifyIcon();
                systrayIcon.Icon = Properties.Resources.TorleTec;
                systrayIcon.Text = Resources.Resource.TorleTecSafeQ;
                systrayIcon.Visible = true;
            }
        }

        public void DisableSystrayIcon()
        {
            systrayIcon.Visible = false;
        }

        /// <summary>
        /// Serves one conversation after another: a request message in, the reply out. A failed
        /// conversation is logged and the next one is served.
        /// </summary>
        public void ServerThread()
        {
            // The server ends with the program.
            Thread.CurrentThread.IsBackground = true;
            SafeQUnicodeParser parser = new SafeQUnicodeParser();

            while (true)
            {
                try
                {
                    using (NamedPipeServerStream pipe = new NamedPipeServerStream(PipeName, PipeDirection.Duplex, PipeMode.MessageType | PipeMode.MessageRead, 1, null))
                    {
                        pipe.EndWaitForConnection(pipe.BeginWaitForConnection());

                        Message request = parser.GetMessageFromBytes(pipe.ReadMessage());
                        byte[] reply = parser.GetBytesFromMessage(HandleRequest(request));
                        pipe.Write(reply, 0, reply.Length);
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine("Conversation failed: " + exc.ToString());
                }
            }
        }

        /// <summary>
        /// Runs the request's command and returns the reply: RESPONSE with the result parameters
        /// and "result", or ERROR with "result" and "message" when anything fails.
        /// </summary>
        public Message HandleRequest(Message request)
        {
            Console.WriteLine("Request: " + request.Name);
            ICommand command = null;
            try
            {
                ICommandHandler handler;
                if (!handlers.TryGetValue(request.Name, out handler))
                    throw new ApplicationException("Unknown command: " + request.Name);

                command = handler.Create(request.MessageContents);
                command.Execute();

                Dictionary<string, string> parameters = handler.GetResultParameters(command);
                parameters["result"] = ((int)command.Result).ToString();
                return new Message(request.Name, MessageType.Response, parameters);
            }
            catch (Exception exc)
            {
                Console.WriteLine("Request " + request.Name + " failed: " + exc.ToString());

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters["result"] = ((int)(command == null ? CommandResult.None : command.Result)).ToString();
                parameters["message"] = exc.Message;
                return new Message(request.Name, MessageType.Error, parameters);
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.SuspendLayout();
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1, 1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TorleTec SafeQ Client";
            this.ResumeLayout(false);
        }
    }
}
