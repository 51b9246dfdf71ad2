/*
 * Shows the done step for the finished device and waits for the operator before the workflow moves
 * on. Cancel ends the activity with a cancel purpose; any other action ends it with success.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Tells the operator the device is done and waits to continue with the next one, or to cancel.
    /// </summary>
    public class DoneAndConnectNextDeviceActivity : Activities.Activity
    {
        readonly IDoneAndConnectNextDeviceActivityContent _activityContent;

        public DoneAndConnectNextDeviceActivity(IDoneAndConnectNextDeviceActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.DoneAndConnectNextDeviceActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            // The step is set first, so it stays the current step for the whole wait.
            _activityContent.SetCurrentStep(DoneAndConnectNextDeviceActivityStep.DoneAndConnectNextDevice.ToString());
            if (WaitForUserAction() == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
