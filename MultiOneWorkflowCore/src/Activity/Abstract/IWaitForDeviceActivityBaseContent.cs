using Activities;
using CommLayer;

namespace MultiOneWorkflowCore.Activity.Abstract
{
    /// <summary>
    /// The data dealt with when waiting for a device to be present or to leave.
    /// </summary>
    public interface IWaitForDeviceActivityBaseContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        void SetCurrentStep(string step);
    }
}
