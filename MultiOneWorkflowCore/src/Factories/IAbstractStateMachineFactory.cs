/*
 * Creates a StateMachine from WorkflowStorage and user-input and warning options. It can also
 * modify an existing machine, which then takes no ignoreWarnings argument.
 */
using ActivitiesExecutor;

namespace MultiOneWorkflowCore.Factories
{
    public interface IAbstractStateMachineFactory
    {
        StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings);
        void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput);
    }
}
