using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// The data dealt with when finishing the batch.
    /// </summary>
    public interface IFinishBatchActivityContent : IActivityContent
    {
        /// <summary>
        /// Only the current step is exposed, because finishing the batch needs no other data.
        /// </summary>
        void SetCurrentStep(string step);
    }
}
