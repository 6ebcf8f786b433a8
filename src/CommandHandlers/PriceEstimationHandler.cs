/*
 * Builds a PriceEstimationCommand from the optional keys JobName, PriceValues, Color, ColorPages,
 * MonoPages and DialogTitle, defaulting strings to empty and numbers to 0. Validate accepts every
 * map and GetResultParameters returns an empty one, so nothing comes back from the command through
 * this handler.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace CommandHandlers
{
    public class PriceEstimationHandler : SafeQCommandHandler
    {
        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            var result = new Dictionary<String, String>();
            return result;

        }

        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            string jobName = "";
            string priceValues = "";
            int color = 0;
            int colorPages = 0;
            int monoPages = 0;
            string dialogTitle = "";
            // Keys are matched case-sensitively with Equals, so "jobname" would be ignored. The
            // three numeric keys are parsed with Int32.Parse and throw FormatException on
            // non-numeric text.
            foreach (String key in parameters.Keys)
            {
                if (key.Equals("PriceValues"))
                    priceValues = parameters[key];
                if (key.Equals("JobName"))
                    jobName = parameters[key];
                if (key.Equals("Color"))
                    color = Int32.Parse(parameters[key]);
                if (key.Equals("ColorPages"))
                    colorPages = Int32.Parse(parameters[key]);
                if (key.Equals("MonoPages"))
                    monoPages = Int32.Parse(parameters[key]);
                if (key.Equals("DialogTitle"))
                    dialogTitle = parameters[key];
            }
            return new PriceEstimationCommand(jobName, priceValues, color, colorPages, monoPages, dialogTitle);
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            return true;
        }
    }

}
