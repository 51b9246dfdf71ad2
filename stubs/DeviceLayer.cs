// Stand-in for the MultiOne device layer (DeviceLayerInterface, DevLayer, DevLayer.Activity,
// NetworkLayout): the device model and the content interfaces of the device-layer activities.
using Activities;

namespace DeviceLayerInterface
{
    public interface IDevice
    {
    }

    public interface IDeviceLayer
    {
    }
}

namespace NetworkLayout
{
    public interface INodeInfo
    {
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

    public interface IInitializeFinalizeCommunicationActivityContent : IActivityContent
    {
    }

    public interface IIdentifyDeviceActivityContent : IActivityContent
    {
    }

    public interface IAccessLevelActivityContent : IActivityContent
    {
    }

    public interface IResetShortAddressActivityContent : IActivityContent
    {
    }

    public interface ICheckIfDevicePresentActivityContent : IActivityContent
    {
    }

    public interface IIdenticalDeviceComparisonActivityContent : IActivityContent
    {
    }

    public interface ILogDevicePropertiesActivityContent : IActivityContent
    {
    }
}
