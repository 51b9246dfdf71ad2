/*
 * Base executor for workflow stages; its SetExecutionDoneReason override leaves ExecutionDone
 * untouched, and subclasses assign their own reason.
 */
using ActivitiesExecutor;

namespace MultiOneWorkflowCore
{
    public class WorkflowExecutor : Executor
    {
        public WorkflowExecutor(StateMachine stateMachine)
            : base(stateMachine)
        {
        }
        

        protected override void SetExecutionDoneReason()
        {
        }
    }
}
