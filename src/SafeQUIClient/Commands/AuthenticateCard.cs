/*
 * Shows the card dialog modally for the configured timeout and keeps the outcome. The card code is
 * copied from the dialog only when it closed with OK, so after a cancel CardCode keeps its earlier
 * value, which is null for a fresh instance.
 */
using System;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class AuthenticateCard : Command
    {
        private CommandResult result;
        private string cardCode;
        private TimeSpan timeout;
        public override CommandResult Result
        {
            get { return this.result; }
        }
        
        /// <summary>
        /// This property is write-only. If it is never set, the zero default of TimeSpan is passed
        /// to the dialog.
        /// </summary>
        public TimeSpan Timeout 
        { 
            set {this.timeout = value;}
        }        

        public string CardCode
        {
            get { return this.cardCode; }
        }

        public override void Execute()
        {
            using (CardDialog form = new CardDialog(this.timeout))
            {
                DialogResult dialogResult = form.ShowDialog();

                this.result = ConvertFromDialogToCommandResult(dialogResult);
                if (this.result == CommandResult.OK)
                {
                    this.cardCode = form.CardCode;
                }
            }
        }
    }
}
