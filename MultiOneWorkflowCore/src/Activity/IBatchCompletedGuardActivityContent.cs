using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// The data dealt with when checking whether the batch is completed.
    /// </summary>
    public interface IBatchCompletedGuardActivityContent : IActivityContent
    {
        /// <summary>
        /// The batch is complete when BatchProgress reaches BatchSize.
        /// </summary>
        uint BatchProgress { get; set; }

        uint BatchSize { get; set; }
    }
}
