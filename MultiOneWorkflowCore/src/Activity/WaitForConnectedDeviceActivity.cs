/*
 * Holds the workflow at this step through the engine's wait for the operator, passing the
 * content's DeviceConnected flag as the condition that ends the wait as Continue. Only a Cancel
 * answer ends the step as cancelled. Every other answer, including Retry or Skip, ends it as
 * success.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Waits until the GUI reports a connected device, or the operator cancels.
    /// </summary>
    public class WaitForConnectedDeviceActivity : Activities.Activity
    {
        readonly IWaitForConnectedDeviceActivityContent _activityContent;

        public WaitForConnectedDeviceActivity(IWaitForConnectedDeviceActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.WaitForConnectedDeviceActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(WaitForConnectedDeviceActivityStep.WaitForConnectedDevice.ToString());
            if (WaitForUserAction(() => _activityContent.DeviceConnected) == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
