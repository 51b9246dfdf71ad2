// Stand-in for the MultiOne device layer (DeviceLayerInterface, DevLayer, DevLayer.Activity,
// NetworkLayout): the device model of the simulated bus, the node information read from a device
// and the device-layer activities.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Activities;
using CommLayer;
using DeviceLayerInterface;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using Languages.Resources;
using NetworkLayout;

namespace DeviceLayerInterface
{
    public interface IDevice
    {
        string Name { get; }

        string TwelveNc { get; }

        string DeviceVersion { get; }

        string HardwareVersion { get; }

        string FirmwareRevision { get; }

        string UniqueId { get; }

        /// <summary>
        /// The names of the features the device supports.
        /// </summary>
        List<string> Features { get; }

        /// <summary>
        /// The feature items the device holds, with their values.
        /// </summary>
        List<FeatureItem> FeatureItems { get; }
    }

    public interface IDeviceLayer
    {
    }

    /// <summary>
    /// One device of the simulated bus: the "Key = value" lines of its block in the device file.
    /// </summary>
    public class Device : IDevice
    {
        public List<KeyValuePair<string, string>> Lines { get; } = new List<KeyValuePair<string, string>>();

        public string Name => Get("Name");

        public string TwelveNc => Get("TwelveNc");

        public string DeviceVersion => Get("DeviceVersion");

        public string HardwareVersion => Get("HardwareVersion");

        public string FirmwareRevision => Get("FirmwareRevision");

        public string UniqueId => Get("UniqueId");

        public List<string> Features => (Get("Features") ?? string.Empty).Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).ToList();

        public List<FeatureItem> FeatureItems => Lines.Select(l => FeatureItem.Parse(l.Key, l.Value)).Where(i => i != null).ToList();

        /// <summary>
        /// Sets the value of a key; a feature item is found by feature and item whatever its unit.
        /// </summary>
        public void Set(string key, string value, string unit)
        {
            string line = string.IsNullOrEmpty(unit) ? key : $"{key} [{unit}]";
            int index = Lines.FindIndex(l => l.Key == key || FeatureItem.Parse(l.Key, l.Value)?.Key == key);
            if (index < 0)
            {
                Lines.Add(new KeyValuePair<string, string>(line, value));
            }
            else
            {
                Lines[index] = new KeyValuePair<string, string>(line, value);
            }
        }

        private string Get(string key)
        {
            return Lines.Where(l => l.Key == key).Select(l => l.Value).FirstOrDefault();
        }
    }
}

namespace NetworkLayout
{
    /// <summary>
    /// The properties read from the device at its place in the network.
    /// </summary>
    public interface INodeInfo
    {
        string DeviceName { get; set; }

        string UniqueId { get; set; }

        string TwelveNc { get; set; }

        string DeviceVersion { get; set; }

        string HardwareVersion { get; set; }

        string FirmwareRevision { get; set; }
    }

    public class NodeInfo : INodeInfo
    {
        public string DeviceName { get; set; }

        public string UniqueId { get; set; }

        public string TwelveNc { get; set; }

        public string DeviceVersion { get; set; }

        public string HardwareVersion { get; set; }

        public string FirmwareRevision { get; set; }
    }
}

namespace DevLayer
{
    public class SupportedDevicesCollection
    {
    }
}

namespace DevLayer.Activity
{
    public enum ConfigurationResult
    {
        Unknown,
        Successful,
        Failed
    }

    public enum ApplicationProfile
    {
        Dali,
        WorkflowCli,
        WorkflowGui
    }

    public interface IInitializeFinalizeCommunicationActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        ConfigurationResult ConfigurationResult { get; set; }

        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }
    }

    public interface IIdentifyDeviceActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice ReadDevice { get; set; }

        IDevice WriteDevice { get; set; }

        INodeInfo NodeInfo { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }
    }

    public interface IAccessLevelActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }
    }

    public interface IResetShortAddressActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }
    }

    public interface ICheckIfDevicePresentActivityContent : IInitializeFinalizeCommunicationActivityContent
    {
        IDevice WriteDevice { get; set; }
    }

    public interface IIdenticalDeviceComparisonActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice ReadDevice { get; set; }
    }

    public interface ILogDevicePropertiesActivityContent : IStepActivityContent
    {
        IDevice ReadDevice { get; set; }
    }

    /// <summary>
    /// Starts a device: its result starts as failed with nothing written, and the port is opened.
    /// </summary>
    public class InitializeCommunicationActivity : StandInActivity<IInitializeFinalizeCommunicationActivityContent>
    {
        public InitializeCommunicationActivity(IInitializeFinalizeCommunicationActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Initialize communication")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("InitializingCommunication");
            Content.ConfigurationResult = ConfigurationResult.Failed;
            Content.FeaturesWrittenToDevice = new List<IFeatureInfo>();
            try
            {
                if (!Content.CommunicationManager.IsOpen)
                {
                    Content.CommunicationManager.Open();
                }
            }
            catch (IOException)
            {
                Fail("SystemError", ComponentStrings.DeviceLayer_Activity_InitializeCommunicationActivity_Failure);
                return;
            }

            Succeed();
        }
    }

    public class InitializeNfcCommunicationActivity : InitializeCommunicationActivity
    {
        public InitializeNfcCommunicationActivity(IInitializeFinalizeCommunicationActivityContent content, bool waitForUserInput) : base(content, waitForUserInput)
        {
        }
    }

    public class FinalizeCommunicationActivity : StandInActivity<IInitializeFinalizeCommunicationActivityContent>
    {
        public FinalizeCommunicationActivity(IInitializeFinalizeCommunicationActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Finalize communication")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("FinalizingCommunication");
            if (!Content.CommunicationManager.IsOpen)
            {
                Fail("FinalizingCommunicationError", ComponentStrings.DeviceLayer_Activity_FinalizeCommunicationActivity_Failed);
                return;
            }

            Succeed();
        }
    }

    public class FinalizeNfcCommunicationActivity : FinalizeCommunicationActivity
    {
        public FinalizeNfcCommunicationActivity(IInitializeFinalizeCommunicationActivityContent content, bool waitForUserInput) : base(content, waitForUserInput)
        {
        }
    }

    /// <summary>
    /// Finds the one device on the bus and takes it as the device to read and write.
    /// </summary>
    public class IdentifyDeviceActivity : StandInActivity<IIdentifyDeviceActivityContent>
    {
        public IdentifyDeviceActivity(IIdentifyDeviceActivityContent content, bool waitForUserInput, bool ignoreWarnings, ApplicationProfile applicationProfile) : base(content, waitForUserInput, "Identify device")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("IdentifyDevice");
            List<IDevice> devices = Content.CommunicationManager.FindDevices();
            if (devices.Count == 0)
            {
                Fail("IdentificationErrorNoDevices", ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_NoDeviceFound);
                return;
            }

            if (devices.Count > 1)
            {
                Fail("IdentificationErrorMultipleDevices", ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_MultipleDevicesFound);
                return;
            }

            IDevice device = devices[0];
            Content.ReadDevice = device;
            Content.WriteDevice = device;
            Content.NodeInfo = new NodeInfo { DeviceName = device.Name };
            Content.DeviceFeatures = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> { { device, FeatureHandler.ForDevice(device) } };
            InvokeLoggableEvent($"Identified {device.Name}");
            Content.SetCurrentStep("IdentificationDone");
            Succeed();
        }
    }

    public class IdenticalDeviceComparisonActivity : StandInActivity<IIdenticalDeviceComparisonActivityContent>
    {
        public IdenticalDeviceComparisonActivity(IIdenticalDeviceComparisonActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Identical device comparison")
        {
        }

        protected override void RunActivity()
        {
            RunDeviceStep("CheckIfDevicesAreTheSame", Content.CommunicationManager, Content.ReadDevice);
        }
    }

    public class SetAccessLevelActivity : StandInActivity<IAccessLevelActivityContent>
    {
        public SetAccessLevelActivity(IAccessLevelActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Set access level")
        {
        }

        protected override void RunActivity()
        {
            RunDeviceStep("SettingAccessLevel", Content.CommunicationManager, Content.WriteDevice);
        }
    }

    public class ResetAccessLevelActivity : StandInActivity<IAccessLevelActivityContent>
    {
        public ResetAccessLevelActivity(IAccessLevelActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Reset access level")
        {
        }

        protected override void RunActivity()
        {
            RunDeviceStep("ResettingAccessLevel", Content.CommunicationManager, Content.WriteDevice);
        }
    }

    /// <summary>
    /// Sets the device's short address back to 255.
    /// </summary>
    public class ResetShortAddressActivity : StandInActivity<IResetShortAddressActivityContent>
    {
        public ResetShortAddressActivity(IResetShortAddressActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Reset short address")
        {
        }

        protected override void RunActivity()
        {
            RunDeviceStep("ResetShortAddress", "SystemError", ComponentStrings.DeviceLayer_Activity_ResetShortAddressActivity_ResetFailure,
                Content.CommunicationManager, Content.WriteDevice, device => Content.CommunicationManager.ResetShortAddress(device));
        }
    }
}
