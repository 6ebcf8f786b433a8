/*
 * Shows a PriceEstimationDialog for one job, with its price values, color setting, color and mono
 * page counts and a window title. It then reports which way the user chose to print, or Cancel.
 */
using System;
using SafeQUIClient.Dialogs;
using System.Windows.Forms;

namespace SafeQUIClient.Commands
{
    public class PriceEstimationCommand : ICommand
    {
        private CommandResult result;
        private PriceEstimationDialog receiver = null;
        private string jobName;
        private string priceValues;
        private int color;
        private int colorPages;
        private int monoPages;
        private string windowTitle;

        /// <summary>
        /// The values are only stored here; the dialog is built from them each time Execute runs.
        /// </summary>
        public PriceEstimationCommand(string jobName, string priceValues, 
            int color, int colorPages, int monoPages, string windowTitle)
        {
            this.jobName = jobName;
            this.priceValues = priceValues;
            this.color = color;
            this.colorPages = colorPages;
            this.monoPages = monoPages;
            this.windowTitle = windowTitle;
        }

        public bool CanUndo
        {
            get { return false; }
        }

        public void Execute()
        {
            receiver = new PriceEstimationDialog(
                this.jobName, this.priceValues, this.color, this.colorPages, this.monoPages, this.windowTitle);

            DialogResult dialogResult = receiver.ShowDialog();
            // The dialog's result code carries the choice: OK becomes BW, Retry becomes Color, and
            // any other result, such as Cancel or Abort, becomes Cancel.
            if (dialogResult == DialogResult.OK)   
            {
                result = CommandResult.BW;
            }
            else if (dialogResult == DialogResult.Retry)   
            {
                result = CommandResult.Color;
            }
            else
            {
                this.result = CommandResult.Cancel;
            }
            // The dialog is disposed only after its result has been read, and a new one is made on
            // the next Execute.
            receiver.Dispose();

        }

        public CommandResult Result
        {
            get { return result; }
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }
    }
}
