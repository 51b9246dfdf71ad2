/*
 * Creates the initial WorkflowStorage: batch size 1, no protocol and no file, and a workflow
 * configuration marked valid with an empty error and all four options off. For such storage,
 * CommType.None makes WorkflowStateMachineFactory pick its default factory.
 */
using Activities;

using CommLayerInterface;

namespace MultiOneWorkflowCore.Factories
{
    public class WorkflowStorageFactory : IAbstractStorageFactory
    {
        public WorkflowStorage GetWorkflowStorage()
        {
            return new WorkflowStorage
            {
                BatchSize = 1,
                CommunicationType = CommType.None,
                FileLocation = null,
                WorkflowConfiguration = new WorkflowConfiguration
                {
                    MultipleDeviceConfiguring = false,
                    IdentifyAlways = false,
                    WriteAndVerify = false,
                    IsValid = true,
                    ErrorMessage = string.Empty,
                    CommissionAll = false
                },
                LastExitCode = ExitCode.None,
                DeviceConnected = false
            };
        }
    }
}
