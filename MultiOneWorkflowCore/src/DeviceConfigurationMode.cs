namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Defines how many devices the workflow configures.
    /// </summary>
    public enum DeviceConfigurationMode
    {
        /// <summary>
        /// No limit on the number of devices.
        /// </summary>
        Unlimited,

        /// <summary>
        /// The number of devices is limited by the batch size.
        /// </summary>
        BatchSize,

        /// <summary>
        /// A single device is configured.
        /// </summary>
        SingleShot
    }
}
