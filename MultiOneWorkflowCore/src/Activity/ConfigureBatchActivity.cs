/*
 * Sets up a batch. It waits for the operator to enter the batch size unless the size came from the
 * project file, asks again through a retry when the size is 0, and otherwise resets the progress
 * counter and succeeds.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Lets the operator enter the batch size, unless the project file gave it, and starts the
    /// batch. A batch size of 0 asks again.
    /// </summary>
    public class ConfigureBatchActivity : Activities.Activity
    {
        readonly IConfigureBatchActvityContent _activityContent;

        public ConfigureBatchActivity(IConfigureBatchActvityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.ConfigureBatchActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(ConfigureBatchActivityStep.EnterBatchSize.ToString());
            // With the size loaded from the project file the wait is skipped entirely, so there is
            // no chance to cancel at this point.
            if (!_activityContent.BatchSizeLoadedFromProjectFile && WaitForUserAction() == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            if (_activityContent.BatchSize == 0)
            {
                InvokeDone(new RetryPurpose());
                return;
            }

            // Progress restarts at 0 for each new batch. DataLoggingActivity and
            // GenerateAndExportLabelDataActivity read a progress of 0 as the batch's first device.
            _activityContent.BatchProgress = 0;
            InvokeDone(new SuccessPurpose());
        }
    }
}
