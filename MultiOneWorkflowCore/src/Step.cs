namespace MultiOneWorkflowCore
{
    /// <summary>
    /// All different workflow steps.
    /// </summary>
    public enum Step
    {
        /// <summary>
        /// No step.
        /// </summary>
        Unknown,

        /// <summary>
        /// Stop the workflow.
        /// </summary>
        Stop,

        /// <summary>
        /// Initial step: prepare the system.
        /// </summary>
        PrepareSystem,
        /// <summary>
        /// Step: System Error.
        /// </summary>
        SystemError,

        /// <summary>
        /// Step: Error occurred when reading workflow configuration file.
        /// </summary>
        ConfigFileError,

        /// <summary>
        /// Step: Set protocol settings.
        /// </summary>
        ProtocolSettings,

        /// <summary>
        /// Step: Enter the batch size on which the number of devices the workflow will write.
        /// </summary>
        EnterBatchSize,

        /// <summary>
        /// Step: Select feature file.
        /// </summary>
        SelectFile,

        /// <summary>
        /// Step: Read the data in the file and keep it in memory.
        /// </summary>
        ReadFileContents,

        /// <summary>
        /// Step: Select feature file for the single shot function block.
        /// </summary>
        SingleShotSelectFile,

        /// <summary>
        /// Step: Error reading the feature data from the file.
        /// </summary>
        FileError,

        /// <summary>
        /// Step: Load protocol project for outgoing inspection.
        /// </summary>
        LoadProjectFile,

        /// <summary>
        /// Step: Error reading the feature data from the protocol
        /// </summary>
        ProjectFileError,

        /// <summary>
        /// Step: Validate project
        /// </summary>
        ValidateProjectFile,

        /// <summary>
        /// Step: Error validate project file
        /// </summary>
        ProjectFileValidationError,

        /// <summary>
        /// Step: Wait for a connected device to be present.
        /// </summary>
        WaitForConnectedDevice,

        /// <summary>
        /// Step: Wait for a device to be present.
        /// </summary>
        WaitForDevicePresent,

        /// <summary>
        /// Step: Check if a device is present.
        /// </summary>
        CheckIfDevicePresent,

        /// <summary>
        /// Step: All devices leave the network.
        /// </summary>
        DeviceNotPresent,

        /// <summary>
        /// Step: Initialize the communication
        /// </summary>
        InitializingCommunication,

        /// <summary>
        /// Step: Identify the device.
        /// </summary>
        IdentifyDevice,

        /// <summary>
        /// Step: All devices leave the network.
        /// </summary>
        IdentificationErrorNoDevices,

        /// <summary>
        /// Step: Multiple devices available in the network.
        /// </summary>
        IdentificationErrorMultipleDevices,

        /// <summary>
        /// Step: Device that is in the network is unsupported.
        /// </summary>
        IdentificationErrorUnsupportedDevice,

        /// <summary>
        /// Step: A collision on a short address is detected.
        /// </summary>
        IdentificationCollisionOnShortAddress,

        /// <summary>
        /// Step: Resetting the short addresses.
        /// </summary>
        IdentificationResettingAddresses,

        /// <summary>
        /// Step: Reading device properties.
        /// </summary>
        IdentificationDone,

        /// <summary>
        /// The workflow does not identify the device because the workflow is configured to support specific devices only.
        /// </summary>
        IdentificationSupportedDevicesOnly,

        /// <summary>
        /// Step: Converting the feature data to DALI-MR.
        /// </summary>
        ConvertingFeatureData,

        /// <summary>
        /// Step: Error converting feature data to DALI-MR.
        /// </summary>
        ConvertFeatureDataError,

        /// <summary>
        /// Step: Check if feature read data in corresponds with the features on the device.
        /// </summary>
        CheckIfFeaturesMatchFile,

        /// <summary>
        /// Step: Feature read data in is not available on the device, manual selection is not possible, Go Back to Wait for Device present.
        /// </summary>
        FeatureMismatchError,

        /// <summary>
        /// The Device-infos on the device do not match the Device-infos in the featureconfiguration file
        /// </summary>
        DeviceInfoMismatchError,

        /// <summary>
        /// Step: Set the access level of a Device prior to writing.
        /// </summary>
        SettingAccessLevel,

        /// <summary>
        /// Step: Set de access level of a Device after writing.
        /// </summary>
        ResettingAccessLevel,

        /// <summary>
        /// Step: Handle the OWP features on the device.
        /// </summary>
        HandleOwp,

        /// <summary>
        /// Step: The device is configured with one password but the file contains a different password.
        /// </summary>
        OwpPasswordError,

        /// <summary>
        /// Step: Combined feature combination is not correct. Combined feature need to contain combine features.
        /// </summary>
        CombinedFeatureError,

        /// <summary>
        /// Step: Starting Traceability session
        /// </summary>
        StartingTraceabilitySession,

        /// <summary>
        /// Step: Unable to start a traceability session
        /// </summary>
        TraceabilitySessionFailed,

        /// <summary>
        /// Step: Set variable to true or false depending on whether an feature needs to be written
        /// </summary>
        SetFeatureWriteFlags,

        /// <summary>
        /// Step: Setting feature write flags aborted, no connection with MultiOne + recovery failed
        /// </summary>
        SetFeatureWriteFlagsErrorRecoveringError,

        /// <summary>
        /// Step: Reading the MultiOne dirty bits failed, dirty bits have invalid value
        /// </summary>
        SetFeatureWriteFlagsMultiOneDirtyBitsInvalid,

        /// <summary>
        /// Step: Setting feature write flags aborted, lost connection with MultiOne but reconnect successfull
        /// </summary>
        SetFeatureWriteFlagsConnectionError,

        /// <summary>
        /// Step: Setting feature write flags aborted, could not communicate with MultiOne because of unknown problems 
        /// </summary>
        SetFeatureWriteFlagsCommunicationError,

        /// <summary>
        /// Step: Write the feature data to the device.
        /// </summary>
        WriteFeatureData,

        /// <summary>
        /// Step: Fail to write the feature data to the device.
        /// </summary>
        WriteError,

        /// <summary>
        /// Step: Read feature data does not match feature data on the device. (Verify)
        /// </summary>
        FeatureDataDoesNotMatchTheDevice,

        /// <summary>
        /// Step: Done, connect next device.
        /// </summary>
        DoneAndConnectNextDevice,

        /// <summary>
        /// Step: Done, wait for device to leave network to start next identification process.
        /// </summary>
        DoneAndWaitForDeviceLeave,

        /// <summary>
        /// Step: Run schedule.
        /// </summary>
        RunSchedule,

        /// <summary>
        /// Step: Error while executing the schedule.
        /// </summary>
        ErrorWhileExecutingSchedule,

        /// <summary>
        /// Step: Reset the short address to 255.
        /// </summary>
        ResetShortAddress,

        /// <summary>
        /// Step without a description. Its position is in the middle of the list, so it takes an
        /// implicit numeric value. Reordering or inserting members in this enum shifts every later
        /// value. That changes anything that stores or compares steps by number.
        /// </summary>
        DaliFactoryNew,

        /// <summary>
        /// Step: Finish the DALI communication.
        /// </summary>
        FinalizingCommunication,

        /// <summary>
        /// Step: Error while finalizing the DALI communication.
        /// </summary>
        FinalizingCommunicationError,

        /// <summary>
        /// Step: Data has to be logged to a data logging file.
        /// </summary>
        DataLogging,

        /// <summary>
        /// Step: Error during data logging.
        /// </summary>
        DataLoggingError,

        /// <summary>
        /// Step: Add the new values to the specific label data.
        /// </summary>
        AddSpecificLabelData,

        /// <summary>
        /// Step: End of the batch in ?Offline mode? Wait till MultiOne is connected.
        /// </summary>
        FinishBatch,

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
        ExportLabelDataError,

        /// <summary>
        /// Step: Read feature data from the device without verifying 
        /// </summary>
        ReadFeatureData,

        /// <summary>
        /// Step: fail to read feature data from device
        /// </summary>
        ReadError,

        /// <summary>
        /// Step: serialize json for City Touch application
        /// </summary>
        CityTouchClientSerializeViewModelData,

        /// <summary>
        /// Step: Error during serialization
        /// </summary>
        CityTouchClientSerializationError,

        /// <summary>
        /// Step: Exporting Ecofactorylink output data failed.
        /// </summary>
        EcoFactorylinkExportingDataFailed,

        /// <summary>
        /// Step: Generating ecofactorylink output data
        /// </summary>
        EcoFactorylinkStartGeneratingExportData,

        /// <summary>
        /// Step: Failed to pass on data to the database for ecofactorylink workflow.
        /// </summary>
        DatabaseError,

        /// <summary>
        /// Step: Get the properties from the device (After Verify had completed).
        /// </summary>
        GetDeviceProperties,

        /// <summary>
        /// Step: Check if the unique id from the print logic is disabled.
        /// </summary>
        UniqueIdCheck,

        /// <summary>
        /// Step: Failure unique id from device and printer is different.
        /// </summary>
        UniqueIdCheckFailure,

        /// <summary>
        /// Step: Checks the policy rules.
        /// </summary>
        PolicyError,

        /// <summary>
        /// Step: Generate the label.
        /// </summary>
        GenerateLabelImage,

        /// <summary>
        /// Step: Configuration error, labeling model configuration file.
        /// </summary>
        LabelCreationError,

        /// <summary>
        /// Step: Validate the printer
        /// </summary>
        ValidateDirectPrinter,

        /// <summary>
        /// Step: Printer error.
        /// </summary>
        PrinterError,

        /// <summary>
        /// Step: Printing the label.
        /// </summary>
        Printing,

        /// <summary>
        /// Step: Data to generate labels is not available, view printing log for more details.
        /// </summary>
        PrintingError,

        /// <summary>
        /// Step: Checks if the devices connected to the batch are all the same (unique ID only)
        /// </summary>
        CheckIfDevicesAreTheSame,

        /// <summary>
        /// Step: Multiple devices are connected to the batch, not supported
        /// </summary>
        DevicesNotMatchingError,

        /// <summary>
        /// Step: Read the feature data from the device and verify it with the file.
        /// </summary>
        VerifyFeatureData,

        /// <summary>
        /// Step: Fail to verify the feature data to the device.
        /// </summary>
        VerifyError,

        /// <summary>
        /// Step: Log properties of the device
        /// </summary>
        LogDeviceProperties,

        /// <summary>
        /// Step: Load schedule file
        /// </summary>
        LoadScheduleFile,
        /// <summary>
        /// Step: Error while loading schedule fil
        /// </summary>
        ScheduleFileError,

        /// <summary>
        /// Step: Error while loading single shot file
        /// </summary>
        SingleShotFileError,

        /// <summary>
        /// Step: Check values
        /// </summary>
        CheckValues,

        /// <summary>
        /// Step: A loop has been detected in the schedule file
        /// </summary>
        InifiniteLoopSchedule,

        /// <summary>
        /// Step: A loop has been detected in the single shot file
        /// </summary>
        InifiniteLoopSingleShot,

        /// <summary>
        /// Step: The MultiOne Printer tool is not installed.
        /// </summary>
        PrinterModuleError

    }
}
