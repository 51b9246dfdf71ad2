/*
 * Declares the data a project file validation activity shares. That data is the loaded project
 * file, its configuration type and mode, batch size, label data values and feature configuration
 * data. SkipReloadingFile lets a caller keep an already loaded file. The enum gives one validation
 * step and one error step.
 */
using System;
using Activities;
using CommLayerInterface;
using FeaturesHandler;
using FeaturesHandler.Activity;
using FeaturesHandler.FileHandler;

namespace MultiOneWorkflowCore.Activity
{
    public interface IProjectFileValidationActivityContent : IActivityContent
    {
        ProjectFile ProjectFile { get; set; }
        DeviceConfigurationType ConfigurationType { get; set; }
        bool LabelPrintingSpecificData { get; set; }
        /// <summary>
        /// Read alongside BatchSize, which it flags.
        /// </summary>
        bool BatchSizeLoadedFromProjectFile { get; set; }

        bool LabelPrintingEnablePrinter { get; set; }
        bool LabelDataEnabled { get; set; }
        
        //Used to skip reloading the project file in the project file validation activity.
        bool SkipReloadingFile { get; set; }
        CommType CommunicationType { get; set; }
        Tuple<string, string> StepAndGuiMessage { get; set; }
        /// <summary>
        /// Unsigned, so a batch size can never be negative.
        /// </summary>
        uint BatchSize { get; set; }
        DeviceConfigurationMode ConfigurationMode { get; set; }
        string SpecificLabelDataValue1 { get; set; }
        string SpecificLabelDataValue2 { get; set; }
        /// <summary>
        /// Holds feature configuration as SaveData, next to the ProjectFile itself.
        /// </summary>
        SaveData FeatureConfigFileData { get; set; }

        void SetCurrentStep(string step);
    }

    public enum ProjectFileValidationActivityStep
    {
        ValidateProjectFile,
        ProjectFileValidationError
    }
}
