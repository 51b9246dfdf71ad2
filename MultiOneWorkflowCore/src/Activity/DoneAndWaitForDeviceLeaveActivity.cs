using MultiOneWorkflowCore.Activity.Abstract;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Tells the operator the device is done and waits until it has left, or the operator cancels.
    /// </summary>
    public class DoneAndWaitForDeviceLeaveActivity : WaitForDeviceActivityBase
    {
        public DoneAndWaitForDeviceLeaveActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.DoneAndWaitForDeviceLeaveActivityReadableName; }
        }

        protected override Step WaitStep => Step.DoneAndWaitForDeviceLeave;

        protected override bool WaitForPresent => false;
    }
}
