/*
 * Declares the data an activity that prepares the system reads and writes. It covers the device
 * and communication layers, the port and address settings, workflow configuration and file
 * locations, and the data logging and label printing options. SetCurrentStep takes the step as a
 * string. The enum at the end lists the step names that activity can be in.
 */
using System;
using Activities;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeaturesHandler;

namespace MultiOneWorkflowCore.Activity
{
    public interface IPrepareSystemActivityContent : IActivityContent
    {
        IDeviceLayer DevLayer { get; set; }
        ICommunicationManager CommunicationManager { get; set; }
        IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; }
        WorkflowProfile ApplicationProfile { get;	set; }
        CommType CommunicationType { get; set; }
        string SelectedInterface { get; set; }
        string SelectedPort { get; set; }
        /// <summary>
        /// Being nullable lets an unset address be told apart from address zero.
        /// </summary>
        byte? CommunicationAddress { get; set; }
        bool UserPreferencesLoadFailure { get; set; }
        string WorkflowConfigurationFileLocation { get; set; }
        WorkflowConfiguration WorkflowConfiguration { get; set; }
        string SchedulerFileLocation { get; set; }
        /// <summary>
        /// Write-only here: implementers receive the step and message pair, but this contract gives
        /// callers no way to read it back.
        /// </summary>
        Tuple<string, string> StepAndGuiMessage { set; }
        bool UseLocalPreferences { get; set; }
        bool UseWorkflowConfigFile { get; set; }
        bool DataLoggingEnabled { get; set; }
        string BarcodeReadingFeaturesFilesLocation { get; set; }
        bool CheckUniqueId { get; set; }

        bool LabelPrintingSpecificData { get; set; }

        bool LabelDataEnabled { get; set; }
        
        /// <summary>
        /// Together with FileLocation and FeatureFileSelectionMode, this decides how device
        /// configuration is sourced during preparation.
        /// </summary>
        DeviceConfigurationMode ConfigurationMode { get; set; }
        string FileLocation { get; set; }
        DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency { get; set; }
        bool DataLoggingSpecificData { get; set; }
        bool DataLoggingReadDevicePropertiesEnabled { get; set; }
        bool LabelPrintingIncludeUniqueIdOfDevice { get; set; }
        FeatureFileSelectionMode FeatureFileSelectionMode { get; set; }
        string DataLoggingFileLocation { get; set; }
        string LabelDataLocation { get; set; }
        string SupportedDevicesFileLocation { get; set; }

        //label printing variables
        bool LabelPrintingEnablePrinter { get; set; }
        string LabelPrintingSelectedPrinter { get; set; }
        bool LabelPrintingPrintAocCurrent { get; set; }
        bool LabelPrintingPrintCustomField1 { get; set; }
        bool LabelPrintingPrintCustomField2 { get; set; }
        bool LabelPrintingPrintDate { get; set; }
        bool LabelPrintingPrintDeviceUniqueId { get; set; }
        bool LabelPrintingPrintVersion { get; set; }
        bool LabelPrintingPrintQrCode { get; set; }

        /// <summary>
        /// Takes a plain string rather than PrepareSystemActivityStep, so nothing checks that the
        /// name matches an enum member.
        /// </summary>
        void SetCurrentStep(string step);
    }

    /// <summary>
    /// Only the first two members name working steps; the other five each name a kind of failure:
    /// system, config file, database, policy and printer module.
    /// </summary>
    public enum PrepareSystemActivityStep
    {
        PrepareSystem,
        ProtocolSettings,
        SystemError,
        ConfigFileError,
        DatabaseError,
        PolicyError,
        PrinterModuleError
    }
}
