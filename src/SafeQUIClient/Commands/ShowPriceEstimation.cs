/*
 * Shows the price-estimation dialog for a job with its price text, color value and page counts,
 * and turns the way it closed into a print choice. All inputs are fixed at construction and passed
 * to the dialog unchanged.
 */
using System.Windows.Forms;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class ShowPriceEstimation : Command
    {
        private CommandResult result;
        private readonly string jobName;
        private readonly string priceValues;
        private readonly int color;
        private readonly int colorPages;
        private readonly int monoPages;
        private readonly string windowTitle;

        public override CommandResult Result
        {
            get { return result; }
        }

        public ShowPriceEstimation(string jobName, string priceValues, int color, int colorPages, int monoPages, string windowTitle)
        {
            this.jobName = jobName;
            this.priceValues = priceValues;
            this.color = color;
            this.colorPages = colorPages;
            this.monoPages = monoPages;
            this.windowTitle = windowTitle;
        }

        public override void Execute()
        {
            using (PriceEstimationDialog form = new PriceEstimationDialog(jobName, priceValues, color, colorPages, monoPages, windowTitle))
            {
                DialogResult dialogResult = form.ShowDialog();

                // The dialog's OK means black-and-white and Retry means color; Cancel, a closed
                // window or any other result becomes Cancel. For example, a dialog closed with
                // Retry leaves Result as Color.
                switch (dialogResult)
                {
                    case DialogResult.OK:
                        result = CommandResult.BW;
                        break;
                    case DialogResult.Retry:
                        result = CommandResult.Color;
                        break;
                    default:
                        result = CommandResult.Cancel;
                        break;
                }
            }
        }
    }
}
