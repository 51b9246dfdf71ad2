// Stand-in for the MultiOne feature handlers (FeaturesHandler, FeatureGenerics): feature data, the
// feature file data and the content interfaces of the file and feature activities.
using System.Collections.Generic;
using Activities;

namespace FeaturesHandler
{
    public interface IFeatureInfo
    {
    }

    public interface IFeatureSettings
    {
    }

    public interface IFeaturesHandlerInitializers
    {
    }
}

namespace FeaturesHandler.MasterFeatureHandler
{
    public interface IMasterFeatureHandler
    {
        List<FeaturesHandler.IFeatureInfo> FeatureInfos { get; }
    }
}

namespace FeaturesHandler.FileHandler
{
    public class DeviceInfo
    {
        public string DeviceName { get; set; }
    }

    /// <summary>
    /// The data of a feature file.
    /// </summary>
    public class SaveData
    {
        public DeviceInfo DeviceInfo { get; set; } = new DeviceInfo();
    }

    public class ProjectFile
    {
    }
}

namespace FeaturesHandler.Activity
{
    public enum DeviceConfigurationType
    {
        Normal,
        Data,
        Identify
    }

    public interface IOpenFileActivityContent : IActivityContent
    {
    }

    public interface IConvertFeatureDataActivityContent : IActivityContent
    {
    }

    public interface ICheckIfDeviceMatchesFileActivityContent : IActivityContent
    {
    }

    public interface ISetFeatureWriteFlagsActivityContent : IActivityContent
    {
    }

    public interface IWriteFeatureDataActivityContent : IActivityContent
    {
    }

    public interface IVerifyFeatureDataActivityContent : IActivityContent
    {
    }

    public interface IReadFeatureDataActivityContent : IActivityContent
    {
    }

    public interface ILoadProjectFileActivityContent : IActivityContent
    {
    }
}

namespace FeatureGenerics.DataHandler
{
    public class OemWriteProtection
    {
    }
}

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// One item of a feature as its view model shows it: a value, or a group of items.
    /// </summary>
    public class SerializedFeatureItemData
    {
        public string ItemName { get; set; }

        public string ItemValue { get; set; }

        public string ItemUnit { get; set; }

        public List<SerializedFeatureItemData> ItemValues { get; set; } = new List<SerializedFeatureItemData>();
    }
}
