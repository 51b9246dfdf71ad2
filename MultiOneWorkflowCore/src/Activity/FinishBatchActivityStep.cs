namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the Device's FinishBatchActivity.
    /// </summary>
    public enum FinishBatchActivityStep
    {
        /// <summary>
        /// Step: End of the batch in ?Offline mode?. Wait till MultiOne is connected.
        /// </summary>
        FinishBatch
    }
}
