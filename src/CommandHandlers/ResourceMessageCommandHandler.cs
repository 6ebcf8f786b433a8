/*
 * ResourceMessageCommand shows a Windows Forms message box whose caption and text are loaded from
 * string resources by numeric id, with buttons and icon given as raw enum values, and it maps the
 * pressed button to a CommandResult. ResourceMessageCommandHandler parses "captionText" and "text"
 * as unsigned ids and passes them to a ShowResourceMessage command. It supplies OK buttons and an
 * Error icon when "buttons" or "icon" are absent, and it returns an empty result map. Validate
 * requires only the two id keys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Win32Resources;
using SafeQUIClient.Commands;
namespace CommandHandlers
{
    public class ResourceMessageCommand : ICommand
    {
        private string dialogCaption = null;
        private string dialogMessage = null;
        // Default button types - just OK button
        private System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK;
        /// <summary>
        /// Unlike buttons, icon has no initializer, so it stays at MessageBoxIcon.None until
        /// SetIcon is called.
        /// </summary>
        private System.Windows.Forms.MessageBoxIcon icon;
        private System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.None;
        /// <summary>
        /// Keeps its default CommandResult value until Execute runs.
        /// </summary>
        private CommandResult result;

        /// <summary>
        /// Replaces the caption with the string that Resources.GetString returns for the id, using
        /// a new Resources instance on each call.
        /// </summary>
        public void SetCaption(uint caption)
        {
            Resources res = new Resources();
            dialogCaption = res.GetString(caption);
        }

        public String DialogCaption
        {
            get { return this.dialogCaption; }
            set { this.dialogCaption = value; }
        }

        public void SetText(uint text)
        {
            Resources res = new Resources();
            dialogMessage = res.GetString(text);
        }

        /// <summary>
        /// The number is cast straight to MessageBoxButtons with no range check here, so 0 means
        /// OK; MessageBox.Show rejects values outside the enum.
        /// </summary>
        public void SetButtons(uint buttons)
        {
            this.buttons = (System.Windows.Forms.MessageBoxButtons)buttons;
        }

        public void SetIcon(uint icon)
        {
            this.icon = (System.Windows.Forms.MessageBoxIcon)icon;
        }

        public String DialogMessage
        {
            get { return dialogMessage; }
            set { dialogMessage = value; }
        }

        #region ICommand Members

        public CommandResult Result
        {
            get { return result; }
        }

        public void Execute()
        {
            this.dialogResult = System.Windows.Forms.MessageBox.Show(this.DialogMessage,
                this.DialogCaption, this.buttons, this.icon);
            // OK and Retry both count as success and Yes keeps its own result, while any other
            // button, including No, Abort and Ignore, becomes Cancel.
            switch (dialogResult)
            {
                case System.Windows.Forms.DialogResult.OK:
                case System.Windows.Forms.DialogResult.Retry:
                    result = CommandResult.OK;
                    break;
                case System.Windows.Forms.DialogResult.Yes:
                    result = CommandResult.Yes;
                    break;
                default:
                    result = CommandResult.Cancel;
                    break;
            }
        }

        public bool CanUndo
        {
            get {
                return false;
            }
        }

        public void Undo()       
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class ResourceMessageCommandHandler : SafeQCommandHandler
    {
        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            ShowResourceMessage command = new ShowResourceMessage();
            // Both ids go through uint.Parse, so a negative or non-numeric value throws even
            // though Validate passed.
            command.SetCaption(uint.Parse(parameters["captionText"]));
            command.SetText(uint.Parse(parameters["text"]));
            // When "buttons" is absent, the OK-only default is set explicitly.
            if (parameters.ContainsKey("buttons"))
                command.SetButtons(uint.Parse(parameters["buttons"]));
            else
                command.SetButtons((uint)System.Windows.Forms.MessageBoxButtons.OK);
            // Without an "icon" key, the message defaults to the Error icon rather than to no
            // icon.
            if (parameters.ContainsKey("icon"))
                command.SetIcon(uint.Parse(parameters["icon"]));
            else
                command.SetIcon((uint)System.Windows.Forms.MessageBoxIcon.Error);
            return command;
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            if (!parameters.ContainsKey("text"))
                return false;

            if (!parameters.ContainsKey("captionText"))
                return false;

            return true;
        }

        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            var result = new Dictionary<string, string>();
            return result;
        }
    }
}
