namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the Device's DataLoggingActivity.
    /// </summary>
    public enum DataLoggingActivityStep
    {
        /// <summary>
        /// Step: Data has to be logged to a data logging file.
        /// </summary>
        DataLogging,

        /// <summary>
        /// Step: Error during data logging.
        /// </summary>
        DataLoggingError
    }
}
