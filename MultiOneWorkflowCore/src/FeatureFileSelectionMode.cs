namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Defines how the user can select a file.
    /// </summary>
    public enum FeatureFileSelectionMode
    {
        /// <summary>
        /// No direct corelation between file and device
        /// </summary>
        Manual,

        /// <summary>
        /// 1 to 1 barcode
        /// </summary>
        Barcode
    }
}
