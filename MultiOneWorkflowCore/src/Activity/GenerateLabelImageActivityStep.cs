namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the GenerateLabelImageActivity.
    /// </summary>
    public enum GenerateLabelImageActivityStep
    {
        /// <summary>
        /// Step: Generate the label image.
        /// </summary>
        GenerateLabelImage,

        /// <summary>
        /// Step: Configuration error, labeling model configuration file.
        /// </summary>
        LabelCreationError
    }
}
