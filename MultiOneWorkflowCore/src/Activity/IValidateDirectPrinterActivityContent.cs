/*
 * Gives a printer validation activity the enable flag, the selected printer name and a readable
 * step and message pair. It has one normal step and one error step.
 */
using System;
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    public interface IValidateDirectPrinterActivityContent : IActivityContent
    {
        bool LabelPrintingEnablePrinter { get; set; }
        string LabelPrintingSelectedPrinter { get; set; }
        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }

    public enum ValidateDirectPrinterActivityStep
    {
        ValidateDirectPrinter,
        PrinterError
    }
}
