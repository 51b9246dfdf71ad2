/*
 * Executor for the stage before a single-shot run; it reports completion by setting ExecutionDone
 * to WorkflowPreSingleShot.
 */
using ActivitiesExecutor;

namespace MultiOneWorkflowCore
{
    public class WorkflowPreSingleShotExecutor : WorkflowExecutor
    {
        public WorkflowPreSingleShotExecutor(StateMachine stateMachine)
            : base(stateMachine)
        {
        }

        protected override void SetExecutionDoneReason()
        {
            ExecutionDone = ExecutionDone.WorkflowPreSingleShot;
        }
    }
}
