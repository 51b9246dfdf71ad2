namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the GenerateAndExportLabelDataActivity.
    /// </summary>
    public enum GenerateAndExportLabelDataStep
    {
        /// <summary>
        /// Step: Generate the label data xml file to be used by the print program.
        /// </summary>
        GenerateAndExportLabelData,

        /// <summary>
        /// Step: No data to export to the label xml file was available.
        /// </summary>
        GenerateLabelDataError,

        /// <summary>
        /// Step: Something went wrong when exporting data to the XML file
        /// </summary>
        ExportLabelDataError
    }
}
