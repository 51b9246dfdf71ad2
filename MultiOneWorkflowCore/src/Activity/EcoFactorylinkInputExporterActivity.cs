/*
 * Exports one CSV per device into the EcoFactoryLink output folder when a folder is set, and
 * succeeds without writing when it is not. The data is the configuration result, then a File group
 * with the feature config file's settings, then the features of each handler of each device.
 * SerializedFeatureItemDataBuilder builds these items and the CSV exporter writes them. Write
 * errors are logged, shown with the export-failed step and fail the activity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Activities;
using FeatureGenerics.ViewModel;
using Languages.Resources;
using MultiOneWorkflowCore.Factories;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Writes the device's feature data (the file's data and the device's features) as CSV into the
    /// EcoFactoryLink folder, named by the device's unique ID, with the configuration result.
    /// </summary>
    public class EcoFactorylinkInputExporterActivity : Activities.Activity
    {
        readonly IEcoFactorylinkInputExporterActivityContent _activityContent;

        public EcoFactorylinkInputExporterActivity(IEcoFactorylinkInputExporterActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.EcoFactorylinkInputExporterActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(EcoFactorylinkDatabaseInputExporterActivityStep.EcoFactorylinkStartGeneratingExportData.ToString());
            string folder = _activityContent.EcoFactoryLinkOutputLocation;
            if (!string.IsNullOrEmpty(folder))
            {
                // Result comes first and the File group second, so both come before the device
                // features appended below.
                var data = new List<SerializedFeatureItemData>
                {
                    SerializedFeatureItemDataBuilder.Item("Result", _activityContent.ConfigurationResult.ToString()),
                    SerializedFeatureItemDataBuilder.Group("File", _activityContent.FeatureConfigFileData.FeatureSettings.Select(s => SerializedFeatureItemDataBuilder.Item(s.Key, s.Value, s.Unit)))
                };
                // Devices and their handlers are flattened into one sequence of feature infos, so
                // the features of several devices end up in the same list.
                data.AddRange(SerializedFeatureItemDataBuilder.Features(_activityContent.DeviceFeatures.SelectMany(device => device.Value).SelectMany(handler => handler.FeatureInfos)));
                try
                {
                    // The target path is the folder joined with the node's unique ID, so a
                    // repeated ID targets the same path.
                    SerializedFeatureItemDataExporterFactory.CreateExpoter(FileFormat.CommaSeparatedValue).Export(data, Path.Combine(folder, _activityContent.NodeInfo.UniqueId));
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException)
                {
                    string message = ComponentStrings.WorkflowCore_Activity_EcoFactorylinkInputExporterActivity_ErrorCreatingExportFile;
                    InvokeLoggableEvent(message);
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(EcoFactorylinkDatabaseInputExporterActivityStep.EcoFactorylinkExportingDataFailed.ToString(), message);
                    InvokeFailure();
                    return;
                }
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
