/*
 * Chooses, once in the constructor, which concrete state machine factory to use, and forwards both
 * build and modify calls to it unchanged. The choice depends on protocol, configuration mode and
 * completion behaviour.
 */
using System;
using ActivitiesExecutor;
using CommLayerInterface;

namespace MultiOneWorkflowCore.Factories
{
    public class WorkflowStateMachineFactory
    {
        private readonly IAbstractStateMachineFactory _currentStateMachineFactory;

        public WorkflowStateMachineFactory(CommType commType, ExecutionDone executionDone, DeviceConfigurationMode deviceConfigurationMode)
        {
            // A single-shot run with Cancel or Wait and any protocol other than None takes the
            // generic single-shot factory before the protocol is examined. For example, NFC,
            // SingleShot and Wait gives SingleShotWorkflowStateMachineFactory, while NFC and
            // SingleShot with any other completion value gives the NFC single-shot factory.
            if (executionDone == ExecutionDone.Cancel || executionDone == ExecutionDone.Wait)
            {
                if (deviceConfigurationMode == DeviceConfigurationMode.SingleShot && commType != CommType.None)
                {
                    _currentStateMachineFactory = new SingleShotWorkflowStateMachineFactory();
                    return;
                }
            }

            switch (commType)
            {
                case CommType.Dali:
                    if (deviceConfigurationMode == DeviceConfigurationMode.SingleShot)
                    {
                        _currentStateMachineFactory = new DaliWorkflowSingleShotStateMachineFactory();
                    }
                    else
                    {
                        _currentStateMachineFactory = new DaliWorkflowStateMachineFactory();
                    }
                    break;
                case CommType.NFC:
                    if (deviceConfigurationMode == DeviceConfigurationMode.SingleShot)
                    {
                        _currentStateMachineFactory = new NfcWorkflowSingleShotStateMachineFactory();
                    }
                    else
                    {
                        _currentStateMachineFactory = new NfcWorkflowStateMachineFactory();
                    }
                    break;
                // Without a protocol, the default factory is used for every mode.
                case CommType.None:
                    _currentStateMachineFactory = new DefaultWorkflowStateMachineFactory();
                    break;
                // Any other protocol value throws, so no instance exists with an unset factory.
                default:
                    throw new ArgumentOutOfRangeException("commType", FactoriesStrings.ProtocolNotSupported);
            }
        }

        /// <summary>
        /// Call this before ModifyStateMachine, which works on the machine it returns.
        /// </summary>
        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            return _currentStateMachineFactory.GetStateMachine(workflowStorage, waitForUserInput, ignoreWarnings);
        }

        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            _currentStateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
        }
    }
}
