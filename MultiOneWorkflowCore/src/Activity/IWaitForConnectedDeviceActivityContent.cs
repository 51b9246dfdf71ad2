/*
 * Exposes only a device-connected flag and a step setter with one step, WaitForConnectedDevice.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    public interface IWaitForConnectedDeviceActivityContent : IActivityContent
    {
        bool DeviceConnected { get; set; }

        void SetCurrentStep(string step);
    }

    public enum WaitForConnectedDeviceActivityStep
    {
        WaitForConnectedDevice
    }
}
