namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Defines how often a new data logging file is generated.
    /// </summary>
    public enum DataLoggingFileGenerationFrequency
    {
        /// <summary>
        /// A new file for every device.
        /// </summary>
        PerDevice,

        /// <summary>
        /// A new file for every batch.
        /// </summary>
        PerBatch,

        /// <summary>
        /// A new file every day.
        /// </summary>
        PerDay,

        /// <summary>
        /// A new file every week.
        /// </summary>
        PerWeek,

        /// <summary>
        /// A new file every month.
        /// </summary>
        PerMonth
    }
}
