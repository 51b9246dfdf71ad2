/*
 * Shows the finish-batch step and waits for the operator. Cancel ends the activity with a cancel
 * purpose; any other action ends it with success.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Tells the operator the batch is finished and waits to continue, or to cancel.
    /// </summary>
    public class FinishBatchActivity : Activities.Activity
    {
        readonly IFinishBatchActivityContent _activityContent;

        public FinishBatchActivity(IFinishBatchActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.FinishBatchActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            // The step is set before the wait, so it stays the current step until the operator
            // acts.
            _activityContent.SetCurrentStep(FinishBatchActivityStep.FinishBatch.ToString());
            if (WaitForUserAction() == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            // The batch counters are left untouched here; ConfigureBatchActivity is where progress
            // is set back to 0.
            InvokeDone(new SuccessPurpose());
        }
    }
}
