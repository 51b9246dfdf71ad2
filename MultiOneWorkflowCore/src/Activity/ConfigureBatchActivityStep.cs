namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// This enum has a single step, because entering the batch size has no error step of its own.
    /// </summary>
    public enum ConfigureBatchActivityStep
    {
        /// <summary>
        /// Step: Enter the batch size on which the number of devices the workflow will write.
        /// </summary>
        EnterBatchSize
    }
}
