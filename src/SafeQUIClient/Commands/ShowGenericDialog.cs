/*
 * Shows a generic dialog with a title, body, button labels and a default button, and maps the
 * pressed button to a result. The field initializers are replaced by whatever the constructor
 * receives, including nulls.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class ShowGenericDialog : Command
    {
        private CommandResult result;
        readonly string title = "TorleTec SafeQ Client";
        readonly string body = "Generic dialog";
        readonly List<string> buttons = new List<string>();
        readonly int buttonDefault = 1;

        public override CommandResult Result
        {
            get { return this.result; }
        }

        public ShowGenericDialog(string title, string body, List<string> buttons, int buttonDefault)
        {
            this.title = title;
            this.body = body;
            // The list is stored by reference, so later changes by the caller reach the dialog.
            this.buttons = buttons;
            this.buttonDefault = buttonDefault;
        }

        public override void Execute()
        {
            using (GenericDialog form = new GenericDialog(title, body, buttons, buttonDefault))
            {
                form.ShowDialog();
                // Only button numbers 1 to 3 have their own results; any other number, such as 0
                // or 4, becomes Cancel. The return value of ShowDialog plays no part.
                switch (form.GetResultButton())
                {
                    case 1:
                        result = CommandResult.B1;
                        break;
                    case 2:
                        result = CommandResult.B2;
                        break;
                    case 3:
                        result = CommandResult.B3;
                        break;
                    default:
                        result = CommandResult.Cancel;
                        break;
                }            
            }
        }
    }
}
