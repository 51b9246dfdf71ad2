/*
 * Declares an export activity's content: per-device lists of feature handlers, saved feature
 * configuration data, node information and the configuration result to read, an output location it
 * can only read, and a step and GUI message pair it can only set.
 */
using Activities;
using DeviceLayerInterface;
using FeaturesHandler.FileHandler;
using FeaturesHandler.MasterFeatureHandler;
using NetworkLayout;
using DevLayer.Activity;
using System;
using System.Collections.Generic;

namespace MultiOneWorkflowCore.Activity
{
    public interface IEcoFactorylinkInputExporterActivityContent : IActivityContent
    {
        Tuple<string, string> StepAndGuiMessage { set; }
        string EcoFactoryLinkOutputLocation { get; }
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }
        SaveData FeatureConfigFileData { get; set; }
        INodeInfo NodeInfo { get; set; }
        DevLayer.Activity.ConfigurationResult ConfigurationResult { get; set; }
        void SetCurrentStep(string step);
    }
}
