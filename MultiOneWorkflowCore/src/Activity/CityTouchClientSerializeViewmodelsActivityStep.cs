namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the CityTouchClientSerializeViewmodelsActivity.
    /// </summary>
    public enum CityTouchClientSerializeViewmodelsActivityStep
    {
        /// <summary>
        /// Step: serialize json for City Touch application
        /// </summary>
        CityTouchClientSerializeViewModelData,

        /// <summary>
        /// Step: Error during serialization
        /// </summary>
        CityTouchClientSerializationError
    }
}
