/*
 * Builds the starting WorkflowStorage for command-line runs, with no communication type or file
 * location chosen yet and a workflow configuration that starts valid with every option switched
 * off.
 */
using CommLayerInterface;
using FeaturesHandler.Activity;

namespace MultiOneWorkflowCore.Factories
{
	public class CliStorageFactory : IAbstractStorageFactory
	{
        public WorkflowStorage GetWorkflowStorage()
        {
            // A new storage object is built on each call. LastExitCode begins as FAIL and
            // UseWorkflowConfigFile as true, with local preferences off.
            var workflowStorage = new WorkflowStorage()
            {
                CommunicationType = CommType.None,
                FileLocation = null,
                WorkflowConfiguration = new WorkflowConfiguration()
                {
                    MultipleDeviceConfiguring = false,
                    IdentifyAlways = false,
                    WriteAndVerify = false,
                    IsValid = true,
                    ErrorMessage = string.Empty,
                    CommissionAll = false
                },
                LastExitCode = Activities.ExitCode.FAIL,
                UseWorkflowConfigFile = true,
                UseLocalPreferences = false
            };

            return workflowStorage;
        }
    }
}
