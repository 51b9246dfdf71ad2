/*
 * Declares the state a data logging activity works with through its content object: whether
 * logging is on, where files go and how often a new one starts, the write and read devices, batch
 * progress and size, the two specific label values, the communication manager, and the
 * configuration result with the features written. All members except FeatureInfos have setters, so
 * an activity can replace shared workflow state and not only read it.
 */
using System;
using System.Collections.Generic;
using Activities;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using DevLayer.Activity;
using FeaturesHandler;
using FeaturesHandler.Activity;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// The data dealt with when executing the DataLoggingActivity.
    /// </summary>
    public interface IDataLoggingActivityContent : IActivityContent
    {
        Tuple<string, string> StepAndGuiMessage { get; set; }

        /// <summary>
        /// Get-only, so the implementer owns the list instance; callers may change its contents but
        /// cannot swap it.
        /// </summary>
        List<IFeatureInfo> FeatureInfos { get; }

        string FileLocation { get; set; }

        string SingleShotSchedulerFileLocation { get; set; }

        WorkflowConfiguration WorkflowConfiguration { get; set; }

        string SchedulerFileLocation { get; set; }

        string SpecificLabelDataValue1 { get; set; }

        string SpecificLabelDataValue2 { get; set; }

        string WorkflowConfigurationFileLocation { get; set; }

        CommType CommunicationType { get; set; }

        IDevice WriteDevice { get; set; }

        IDevice ReadDevice { get; set; }

        uint BatchProgress { get; set; }

        uint BatchSize { get; set; }

        bool DataLoggingEnabled { get; set; }

        string DataLoggingFileLocation { get; set; }

        DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency { get; set; }

        ICommunicationManager CommunicationManager { get; set; }

        string DataLoggingBatchFileName { get; set; }

        bool DataLoggingReadDevicePropertiesEnabled { get; set; }

        bool DataLoggingSpecificData { get; set; }

        DevLayer.Activity.ConfigurationResult ConfigurationResult { get; set; }

        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        DeviceConfigurationType ConfigurationType { get; set; }

        void SetCurrentStep(string step);
    }
}
