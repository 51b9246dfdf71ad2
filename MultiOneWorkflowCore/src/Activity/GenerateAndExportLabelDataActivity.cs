/*
 * Builds the label data for the current device and, when label data is enabled, exports it as XML
 * to the label data location. The device's written features form the base, with optional Device
 * and SpecificLabelData groups added. The result is wrapped as a numbered Device group in
 * _devices, a list that lives as long as the activity instance. Outside batch mode, or at batch
 * progress 0, the list is cleared first so the file holds one device; in batch mode the list grows
 * and all of it is exported each run. Failures go through Fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Activities;
using FeatureGenerics.ViewModel;
using Languages.Resources;
using MultiOneWorkflowCore.Factories;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Writes the label data XML for the print program: the features written to the device, with
    /// the unique ID and the specific values where their flags say so. In batch mode the file
    /// covers the batch's devices so far.
    /// </summary>
    public class GenerateAndExportLabelDataActivity : Activities.Activity
    {
        readonly IGenerateAndExportLabelDataActivityContent _activityContent;

        /// <summary>
        /// The label data of the devices exported so far into the current file.
        /// </summary>
        readonly List<SerializedFeatureItemData> _devices = new List<SerializedFeatureItemData>();

        public GenerateAndExportLabelDataActivity(IGenerateAndExportLabelDataActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.GenerateAndExportLabelDataActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(GenerateAndExportLabelDataStep.GenerateAndExportLabelData.ToString());
            if (!_activityContent.LabelDataEnabled)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            List<SerializedFeatureItemData> device = SerializedFeatureItemDataBuilder.Features(_activityContent.FeaturesWrittenToDevice);
            // A device with no written features has nothing to label, so the activity fails with
            // the generate error instead of exporting an empty group.
            if (device.Count == 0)
            {
                Fail(GenerateAndExportLabelDataStep.GenerateLabelDataError, ComponentStrings.WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToGenerateLabelData);
                return;
            }

            if (_activityContent.LabelPrintingIncludeUniqueIdOfDevice)
            {
                // NodeInfo may be null; the UniqueId item then gets a null value instead of
                // throwing.
                device.Add(SerializedFeatureItemDataBuilder.Group("Device", new[] { SerializedFeatureItemDataBuilder.Item("UniqueId", _activityContent.NodeInfo?.UniqueId) }));
            }

            if (_activityContent.LabelPrintingSpecificData)
            {
                device.Add(SerializedFeatureItemDataBuilder.Group("SpecificLabelData", new[]
                {
                    SerializedFeatureItemDataBuilder.Item("Value1", _activityContent.SpecificLabelDataValue1),
                    SerializedFeatureItemDataBuilder.Item("Value2", _activityContent.SpecificLabelDataValue2)
                }));
            }

            // For example, in batch mode at progress 0 the list is emptied and this device becomes
            // Device 1. At progress 1 the next device is added as Device 2, and the file is
            // rewritten with both.
            if (_activityContent.ConfigurationMode != DeviceConfigurationMode.BatchSize || _activityContent.BatchProgress == 0)
            {
                _devices.Clear();
            }

            _devices.Add(SerializedFeatureItemDataBuilder.Group($"Device {_devices.Count + 1}", device));
            try
            {
                // The whole list is exported on each run, so the file matches the list's contents
                // after every successful export.
                SerializedFeatureItemDataExporterFactory.CreateExpoter(FileFormat.Xml).Export(_devices, _activityContent.LabelDataLocation);
            }
            catch (Exception exception) when (exception is ArgumentException || exception is IOException || exception is XmlException || exception is UnauthorizedAccessException)
            {
                Fail(GenerateAndExportLabelDataStep.ExportLabelDataError, ComponentStrings.WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToExportLabelData);
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// Logs the message, stores the step and message pair, then reports failure. The callers
        /// return right after calling this.
        /// </summary>
        private void Fail(GenerateAndExportLabelDataStep step, string message)
        {
            InvokeLoggableEvent(message);
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(step.ToString(), message);
            InvokeFailure();
        }
    }
}
