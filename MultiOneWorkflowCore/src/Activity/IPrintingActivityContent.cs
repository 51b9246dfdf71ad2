/*
 * Carries what a printing activity needs: whether printing is enabled, the printer name, the label
 * bitmap, and a readable step and message pair. Its enum has one normal step and one error step.
 */
using System;
using System.Drawing;
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    public interface IPrintingActivityContent : IActivityContent
    {
        bool LabelPrintingEnablePrinter { get; set; }
        string LabelPrintingSelectedPrinter { get; set; }
        Bitmap LabelImage { get;  set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }

    public enum PrintingActivityStep
    {
        Printing,
        PrintingError
    }
}
