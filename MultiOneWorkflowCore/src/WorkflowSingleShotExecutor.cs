/*
 * Executor for the single-shot workflow stage; it reports completion by setting ExecutionDone to
 * WorkflowSingleShot.
 */
using ActivitiesExecutor;

namespace MultiOneWorkflowCore
{
    public class WorkflowSingleShotExecutor : WorkflowExecutor
    {
        public WorkflowSingleShotExecutor(StateMachine stateMachine)
            : base(stateMachine)
        {
        }

        protected override void SetExecutionDoneReason()
        {
            ExecutionDone = ExecutionDone.WorkflowSingleShot;
        }
    }
}
