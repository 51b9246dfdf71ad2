namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the AddSpecificLabelDataActivity.
    /// </summary>
    public enum AddSpecificLabelDataActivityStep
    {
        /// <summary>
        /// Step: Add the new values to the specific label data.
        /// </summary>
        AddSpecificLabelData
    }
}
