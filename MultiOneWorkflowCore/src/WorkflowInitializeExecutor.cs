/*
 * Executor for the workflow initialization stage; it reports completion by setting ExecutionDone
 * to WorkflowInitialization.
 */
using ActivitiesExecutor;

namespace MultiOneWorkflowCore
{
    public class WorkflowInitializeExecutor : WorkflowExecutor
    {
        public WorkflowInitializeExecutor(StateMachine stateMachine)
            : base(stateMachine)
        {
        }

        protected override void SetExecutionDoneReason()
        {
            ExecutionDone = ExecutionDone.WorkflowInitialization;
        }
    }
}
