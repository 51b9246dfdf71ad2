using Activities;

namespace MultiOneWorkflowCore.Activity.Abstract
{
    /// <summary>
    /// Waits until the communication manager reports a device present, or none present, or the
    /// operator cancels.
    /// </summary>
    public abstract class WaitForDeviceActivityBase : Activities.Activity
    {
        readonly IWaitForDeviceActivityBaseContent _activityContent;

        protected WaitForDeviceActivityBase(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        /// <summary>
        /// The step shown while waiting.
        /// </summary>
        protected abstract Step WaitStep { get; }

        /// <summary>
        /// True to wait for a device to be present, false to wait until none is.
        /// </summary>
        protected abstract bool WaitForPresent { get; }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(WaitStep.ToString());
            if (WaitForUserAction(() => _activityContent.CommunicationManager.FindDevices().Count > 0 == WaitForPresent) == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
