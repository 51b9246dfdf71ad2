/*
 * Declares the inputs and output slot for building a label image: separate switches for enabling
 * the printer and for printing each label field, the two specific label values, the write device,
 * the unique device ids and the features written to it, a LabelImage bitmap, and a step and GUI
 * message pair. Every property has both a getter and a setter, so any of them can be replaced
 * through the content object.
 */
using Activities;
using System.Collections.Generic;
using DeviceLayerInterface;
using FeaturesHandler;
using System;
using System.Drawing;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// The data dealt with when executiong the GenerateLabelImage step.
    /// </summary>
    public interface IGenerateLabelImageActivityContent : IActivityContent
    {
        bool LabelPrintingEnablePrinter { get; set; }

        bool LabelPrintingPrintAocCurrent { get; set; }

        bool LabelPrintingPrintCustomField1 { get; set; }

        bool LabelPrintingPrintCustomField2 { get; set; }

        bool LabelPrintingPrintDate { get; set; }

        bool LabelPrintingPrintDeviceUniqueId { get; set; }

        bool LabelPrintingPrintVersion { get; set; }

        bool LabelPrintingPrintQrCode { get; set; }

        string SpecificLabelDataValue1 { get; set; }

        string SpecificLabelDataValue2 { get; set; }

        IDevice WriteDevice { get; set; }
        
        List<string> UniqueDeviceIds { get; set; }

        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        Bitmap LabelImage { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
