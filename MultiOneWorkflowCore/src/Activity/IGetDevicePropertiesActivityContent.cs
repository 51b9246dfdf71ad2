/*
 * Declares what a device-property reading activity needs: the communication manager, node
 * information and read device, a read-only output location, and switches for unique id checking,
 * data logging and label printing, plus setting the current step.
 */
using Activities;
using CommLayer;
using DeviceLayerInterface;
using NetworkLayout;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// The data dealt with when executiong the GetDeviceProperties.
    /// </summary>
    public interface IGetDevicePropertiesActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }


        INodeInfo NodeInfo { get; set; }

        IDevice ReadDevice { get; set; }

        /// <summary>
        /// The only member here without a setter.
        /// </summary>
        string EcoFactoryLinkOutputLocation { get; }

        bool CheckUniqueId { get; set; }

        bool DataLoggingReadDevicePropertiesEnabled { get; set; }

        bool LabelPrintingIncludeUniqueIdOfDevice { get; set; }

        bool LabelPrintingPrintDeviceUniqueId { get; set; }

        bool LabelPrintingPrintQrCode { get; set; }

        void SetCurrentStep(string step);
    }
}
