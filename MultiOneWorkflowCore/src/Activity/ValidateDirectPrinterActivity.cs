/*
 * Before labels are printed directly, confirms that the chosen printer is among the printers the
 * printer tool reports for its all-printers argument. With printing disabled, no lookup is made. A
 * name not in that list fails the step; the message names the printer and is logged and stored
 * with the PrinterError step for the GUI.
 */
using System;
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// With direct printing enabled, the selected printer must be one the printer tool lists.
    /// Disabled, the step is skipped.
    /// </summary>
    public class ValidateDirectPrinterActivity : Activities.Activity
    {
        readonly IValidateDirectPrinterActivityContent _activityContent;

        public ValidateDirectPrinterActivity(IValidateDirectPrinterActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.ValidateDirectPrinterActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(ValidateDirectPrinterActivityStep.ValidateDirectPrinter.ToString());
            if (!_activityContent.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SkipPurpose());
                return;
            }

            // The selected name must equal an entry of the returned list; no other matching is
            // done here.
            if (!LabelPrinters.GetPrinters(LabelPrinters.MULTIONE_PRINTER_ARGUMENT_ALL_PRINTERS).Contains(_activityContent.LabelPrintingSelectedPrinter))
            {
                string message = string.Format(MultiOneWorkflowCore.Strings.ValidateDirectPrinterActivity_PrinterNotFound, _activityContent.LabelPrintingSelectedPrinter);
                InvokeLoggableEvent(message);
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(ValidateDirectPrinterActivityStep.PrinterError.ToString(), message);
                InvokeFailure();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
