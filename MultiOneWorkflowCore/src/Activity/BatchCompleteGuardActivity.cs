/*
 * Decides whether a batch is finished. It logs the current progress against the batch size, then
 * reports success when the two are equal and failure otherwise, so the owning state machine can
 * branch between finishing the batch and handling the next device.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    public class BatchCompleteGuardActivity : Activities.Activity
    {
        readonly IBatchCompletedGuardActivityContent _activityContent;

        public BatchCompleteGuardActivity(IBatchCompletedGuardActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.BatchCompletedGuardActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            InvokeLoggableEvent($"{MultiOneWorkflowCore.Strings.LabelBatchNumber} {_activityContent.BatchProgress} / {_activityContent.BatchSize}");
            // Only exact equality counts as complete. Any other pair, for example progress 2 of
            // size 5, reports failure.
            if (_activityContent.BatchProgress == _activityContent.BatchSize)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            InvokeDone(new FailurePurpose());
        }
    }
}
