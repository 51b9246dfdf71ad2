/*
 * Fills the shared node information with the device's identity, but only when an enabled option
 * will use it: the unique ID check, data logging of device properties, printing the unique ID or a
 * QR code on the label, or an eco factory link output location. The device is read through the
 * communication manager that PrepareSystemActivity stores on the content. A null device fails the
 * step. Otherwise the step succeeds, including when nothing had to be read.
 */
using Activities;
using DeviceLayerInterface;
using NetworkLayout;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Reads the device's properties into the node information when a later step needs them.
    /// </summary>
    public class GetDevicePropertiesActivity : Activities.Activity
    {
        readonly IGetDevicePropertiesActivityContent _activityContent;

        public GetDevicePropertiesActivity(IGetDevicePropertiesActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.GetDevicePropertiesActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(GetDevicePropertiesActivityStep.GetDeviceProperties.ToString());
            bool needed = _activityContent.CheckUniqueId ||
                          _activityContent.DataLoggingReadDevicePropertiesEnabled ||
                          _activityContent.LabelPrintingIncludeUniqueIdOfDevice ||
                          _activityContent.LabelPrintingPrintDeviceUniqueId ||
                          _activityContent.LabelPrintingPrintQrCode ||
                          !string.IsNullOrEmpty(_activityContent.EcoFactoryLinkOutputLocation);
            if (needed)
            {
                IDevice device = _activityContent.CommunicationManager.ReadDevice(_activityContent.ReadDevice);
                if (device == null)
                {
                    // The return keeps the InvokeDone below from reporting success after the
                    // failure.
                    InvokeFailure();
                    return;
                }

                // An existing node info is updated in place, so any of its fields not copied here
                // keep their values; a new one is made only when the content holds none.
                INodeInfo nodeInfo = _activityContent.NodeInfo ?? new NodeInfo();
                nodeInfo.DeviceName = device.Name;
                nodeInfo.UniqueId = device.UniqueId;
                nodeInfo.TwelveNc = device.TwelveNc;
                nodeInfo.DeviceVersion = device.DeviceVersion;
                nodeInfo.HardwareVersion = device.HardwareVersion;
                nodeInfo.FirmwareRevision = device.FirmwareRevision;
                _activityContent.NodeInfo = nodeInfo;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
