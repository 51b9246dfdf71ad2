/*
 * Builds a WorkflowExecutor from WorkflowStorage. The same file declares a FileFormat enum with
 * CSV and XML members.
 */
using ActivitiesExecutor;
using Scheduler;

namespace MultiOneWorkflowCore.Factories
{
    public enum FileFormat
    {
        CommaSeparatedValue,
        Xml,
    }

    public interface IAbstractExecutorFactory
    {
        /// <summary>
        /// Both optional parameters default to false and ExecutionDone.Nothing, so a caller may
        /// pass storage alone.
        /// </summary>
        WorkflowExecutor GetExecutor(WorkflowStorage workflowStorage, bool startup = false, ActivitiesExecutor.ExecutionDone executionDone = ExecutionDone.Nothing);
    }
}
