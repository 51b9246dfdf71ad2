using DeviceLayerInterface;
using System;
using Activities;
using System.Collections.Generic;
using CommLayer;
using NetworkLayout;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using DevLayer.Activity;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// The data dealt with when executing the Export Label Data step.
    /// </summary>
    public interface IGenerateAndExportLabelDataActivityContent : IActivityContent
    {
        /// <summary>
        /// When true, SpecificLabelDataValue1 and SpecificLabelDataValue2 are included in the label
        /// data.
        /// </summary>
        bool LabelPrintingSpecificData { get; set; }

        /// <summary>
        /// When true, the device's unique ID is written into the exported label data.
        /// </summary>
        bool LabelPrintingIncludeUniqueIdOfDevice { get; set; }

        /// <summary>
        /// Indicates whether if the tab label is enabled, this tab shows the label information.
        /// </summary>
        bool LabelDataEnabled { get; set; }

        /// <summary>
        /// The path where the label data file is written.
        /// </summary>
        string LabelDataLocation { get; set; }

        string FileLocation { get; set; }

        IDevice WriteDevice { get; set; }

        string SpecificLabelDataValue1 { get; set; }

        string SpecificLabelDataValue2 { get; set; }

        /// <summary>
        /// Together with BatchProgress, this determines which devices the exported label data
        /// covers.
        /// </summary>
        DeviceConfigurationMode ConfigurationMode { get; set; }

        uint BatchProgress { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        /// <summary>
        /// Only the features actually written to the device are available for the label.
        /// </summary>
        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        INodeInfo NodeInfo { get; set; }

        ICommunicationManager CommunicationManager { get; set; }

        DevLayer.Activity.ConfigurationResult ConfigurationResult { get; set; }

        void SetCurrentStep(string step);

        /// <summary>
        /// Write-only. The activity reports its step and GUI message but cannot read them back.
        /// </summary>
        Tuple<string, string> StepAndGuiMessage { set; }
    }
}
