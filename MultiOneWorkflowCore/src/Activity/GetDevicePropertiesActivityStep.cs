namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the GetDevicePropertiesActivity.
    /// </summary>
    public enum GetDevicePropertiesActivityStep
    {
        /// <summary>
        /// The only step of the GetDevicePropertiesActivity. The name matches
        /// Step.GetDeviceProperties.
        /// </summary>
        GetDeviceProperties
    }
}
