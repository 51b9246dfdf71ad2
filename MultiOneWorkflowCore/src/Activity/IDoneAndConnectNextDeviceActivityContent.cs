/*
 * Adds only a current-step setter, taking a string, to IActivityContent.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    public interface IDoneAndConnectNextDeviceActivityContent : IActivityContent
    {
        void SetCurrentStep(string step);
    }
}
