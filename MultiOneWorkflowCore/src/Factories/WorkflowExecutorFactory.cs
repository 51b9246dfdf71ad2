/*
 * Builds the executor for a GUI workflow run. It picks a state machine factory for the stored
 * protocol, mode and completion behaviour, and builds and adapts the machine with user input
 * enabled and warnings not ignored. It then wraps the machine in an executor chosen by the startup
 * flag and the configuration mode.
 */
using System;
using ActivitiesExecutor;

namespace MultiOneWorkflowCore.Factories
{
    public class WorkflowExecutorFactory : IAbstractExecutorFactory
    {
        public WorkflowExecutor GetExecutor(WorkflowStorage workflowStorage, bool startup = false, ExecutionDone executionDone = ExecutionDone.Wait)
        {
            var factory = new WorkflowStateMachineFactory(workflowStorage.CommunicationType, executionDone, workflowStorage.ConfigurationMode);

            var stateMachine = factory.GetStateMachine(workflowStorage, true, false);
            factory.ModifyStateMachine(stateMachine, workflowStorage, true);
            workflowStorage.ApplicationProfile = WorkflowProfile.WorkflowGui;

            // A startup request gets the initializing executor whatever the mode.
            if (startup)
            {
                return new WorkflowInitializeExecutor(stateMachine);
            }

            switch (workflowStorage.ConfigurationMode)
            {
                case DeviceConfigurationMode.Unlimited:
                case DeviceConfigurationMode.BatchSize:
                    return new WorkflowExecutor(stateMachine);

                case DeviceConfigurationMode.SingleShot:
                    // Uses the same Cancel/Wait test that the state machine factory applies when
                    // it chooses its single-shot variant.
                    if (executionDone == ExecutionDone.Cancel || executionDone == ExecutionDone.Wait)
                        return new WorkflowPreSingleShotExecutor(stateMachine);

                    return new WorkflowSingleShotExecutor(stateMachine);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
