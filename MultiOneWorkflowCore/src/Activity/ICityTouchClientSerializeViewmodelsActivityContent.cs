using System;
using System.Collections.Generic;
using Activities;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// The data dealt with when serializing the view models for the City Touch application.
    /// </summary>
    public interface ICityTouchClientSerializeViewmodelsActivityContent : IActivityContent
    {
        /// <summary>
        /// Maps each device to the feature handlers whose view models are serialized. Each device's
        /// list is ordered.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        /// <summary>
        /// The target path of the serialized output. The setter is write-only so that the activity
        /// can report progress.
        /// </summary>
        string CityTouchClientSerializedViewmodelsLocation { get; set; }

        Tuple<string, string> StepAndGuiMessage { set; }

        void SetCurrentStep(string step);
    }
}
