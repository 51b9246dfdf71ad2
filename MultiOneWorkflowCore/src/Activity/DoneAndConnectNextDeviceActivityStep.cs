namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Steps of the DoneAndConnectNextDeviceActivity.
    /// </summary>
    public enum DoneAndConnectNextDeviceActivityStep
    {
        /// <summary>
        /// Step: Done, connect next device.
        /// </summary>
        DoneAndConnectNextDevice
    }
}
