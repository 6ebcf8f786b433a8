/*
 * Builds a price-estimation dialog command without validating anything. Absent text entries become
 * empty strings, and absent or non-numeric "Color", "ColorPages" and "MonoPages" become 0. Keys
 * are matched case-sensitively, so "jobname" would not fill JobName.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public class ShowPriceEstimation : CommandHandler
    {
        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            string jobName = GetStringValue(parameters, "JobName");
            string priceValues = GetStringValue(parameters, "PriceValues");
            string windowTitle = GetStringValue(parameters, "DialogTitle");
            Int32 colorValue = GetIntValue(parameters, "Color");
            Int32 colorPages = GetIntValue(parameters, "ColorPages");
            Int32 monoPages = GetIntValue(parameters, "MonoPages");

            return new SafeQUIClient.Commands.ShowPriceEstimation(jobName, priceValues, colorValue, colorPages, monoPages, windowTitle);
        }
    }
}
