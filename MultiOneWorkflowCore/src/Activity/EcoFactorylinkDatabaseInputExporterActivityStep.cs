namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the EcoFactorylinkDatabaseInputExporterActivity.
    /// </summary>
    public enum EcoFactorylinkDatabaseInputExporterActivityStep
    {
        /// <summary>
        /// Step: Exporting Ecofactorylink output data failed.
        /// </summary>
        EcoFactorylinkExportingDataFailed,

        /// <summary>
        /// Step: Generating ecofactorylink output data
        /// </summary>
        EcoFactorylinkStartGeneratingExportData,
    }
}
