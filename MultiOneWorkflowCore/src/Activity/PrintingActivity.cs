/*
 * Prints the label image from the activity content on the printer named in the settings when
 * direct printing is enabled; otherwise the step ends as skipped. A missing image, a printer name
 * the system does not accept, or a print error all lead to the same failure. That failure's
 * message names the selected printer, and it is both logged and stored with the error step for the
 * GUI.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// With direct printing enabled, prints the label image on the selected printer. Disabled, the
    /// step is skipped.
    /// </summary>
    public class PrintingActivity : Activities.Activity
    {
        readonly IPrintingActivityContent _activityContent;

        public PrintingActivity(IPrintingActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.PrintingActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(PrintingActivityStep.Printing.ToString());
            if (!_activityContent.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SkipPurpose());
                return;
            }

            // The null check comes first, so Print, whose page handler draws LabelImage, never
            // runs without an image.
            if (_activityContent.LabelImage == null || !Print())
            {
                string message = string.Format(MultiOneWorkflowCore.Strings.PrintingActivity_PrintingFailed, _activityContent.LabelPrintingSelectedPrinter);
                InvokeLoggableEvent(message);
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(PrintingActivityStep.PrintingError.ToString(), message);
                InvokeFailure();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        private bool Print()
        {
            using (var document = new PrintDocument())
            {
                document.PrinterSettings.PrinterName = _activityContent.LabelPrintingSelectedPrinter;
                // IsValid is false when the name does not match an installed printer, so an
                // unknown name becomes a false result before printing starts.
                if (!document.PrinterSettings.IsValid)
                {
                    return false;
                }

                // The handler draws the whole image at the page's top-left corner and leaves
                // HasMorePages false, so exactly one page is printed.
                document.PrintPage += (sender, e) => e.Graphics.DrawImage(_activityContent.LabelImage, 0, 0);
                try
                {
                    // Invalid-printer, Win32 and invalid-operation exceptions become a false
                    // result; any other exception propagates out of the activity.
                    document.Print();
                }
                catch (Exception exception) when (exception is InvalidPrinterException || exception is Win32Exception || exception is InvalidOperationException)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
