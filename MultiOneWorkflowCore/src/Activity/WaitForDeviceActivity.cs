/*
 * Sets up the device wait of WaitForDeviceActivityBase to wait for a present device under the
 * WaitForDevicePresent step; the waiting itself is done by the base class.
 */
using MultiOneWorkflowCore.Activity.Abstract;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Waits until a device is present, or the operator cancels.
    /// </summary>
    public class WaitForDeviceActivity : WaitForDeviceActivityBase
    {
        public WaitForDeviceActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.WaitForDeviceActivityReadableName; }
        }

        protected override Step WaitStep => Step.WaitForDevicePresent;

        protected override bool WaitForPresent => true;
    }
}
