// Stand-in for the MultiOne feature handlers (FeaturesHandler, FeatureGenerics): feature items, the
// feature file and the file and feature activities, which read and write the simulated bus.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Activities;
using CommLayer;
using DeviceLayerInterface;
using FeaturesHandler.FileHandler;
using FeaturesHandler.MasterFeatureHandler;
using Languages.Resources;

namespace FeaturesHandler
{
    public interface IFeatureInfo
    {
        string Feature { get; }

        string Item { get; }

        string Unit { get; }

        string Value { get; }
    }

    public interface IFeatureSettings
    {
        string Feature { get; }

        string Item { get; }

        string Value { get; }
    }

    public interface IFeaturesHandlerInitializers
    {
    }

    /// <summary>
    /// One item of a feature, written "Feature.Item [unit] = value" in device, feature and schedule
    /// files.
    /// </summary>
    public class FeatureItem : IFeatureInfo, IFeatureSettings
    {
        private static readonly Regex KeyPattern = new Regex(@"^(\w+)\.(\w+)\s*(?:\[(.*)\])?$");

        public string Feature { get; set; }

        public string Item { get; set; }

        public string Unit { get; set; }

        public string Value { get; set; }

        public string Key => $"{Feature}.{Item}";

        /// <summary>
        /// The item of a "Feature.Item [unit]" key; null for any other key.
        /// </summary>
        public static FeatureItem Parse(string key, string value)
        {
            Match match = KeyPattern.Match(key.Trim());
            if (!match.Success)
            {
                return null;
            }

            return new FeatureItem { Feature = match.Groups[1].Value, Item = match.Groups[2].Value, Unit = match.Groups[3].Value, Value = value };
        }

        /// <summary>
        /// Reads "key = value" lines; '#' starts a comment. A line without '=' throws.
        /// </summary>
        public static List<KeyValuePair<string, string>> ReadLines(string path)
        {
            var lines = new List<KeyValuePair<string, string>>();
            foreach (string line in File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                int divider = line.IndexOf('=');
                if (divider <= 0)
                {
                    throw new FormatException(line);
                }

                lines.Add(new KeyValuePair<string, string>(line.Substring(0, divider).Trim(), line.Substring(divider + 1).Trim()));
            }

            return lines;
        }
    }
}

namespace FeaturesHandler.MasterFeatureHandler
{
    public interface IMasterFeatureHandler
    {
        string Name { get; }

        List<IFeatureInfo> FeatureInfos { get; }
    }

    /// <summary>
    /// The handler of one feature of a device, holding the feature's items as last read.
    /// </summary>
    public class FeatureHandler : IMasterFeatureHandler
    {
        public FeatureHandler(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public List<IFeatureInfo> FeatureInfos { get; } = new List<IFeatureInfo>();

        /// <summary>
        /// One handler per feature the device supports, with the items it holds.
        /// </summary>
        public static LinkedList<IMasterFeatureHandler> ForDevice(IDevice device)
        {
            var handlers = new LinkedList<IMasterFeatureHandler>();
            foreach (string feature in device.Features)
            {
                var handler = new FeatureHandler(feature);
                handler.FeatureInfos.AddRange(device.FeatureItems.Where(i => i.Feature == feature));
                handlers.AddLast(handler);
            }

            return handlers;
        }
    }
}

namespace FeaturesHandler.FileHandler
{
    public class DeviceInfo
    {
        public string DeviceName { get; set; }
    }

    /// <summary>
    /// The data of a feature file: the device it is meant for and the item values to write.
    /// </summary>
    public class SaveData
    {
        public DeviceInfo DeviceInfo { get; set; } = new DeviceInfo();

        public List<FeatureItem> FeatureSettings { get; set; } = new List<FeatureItem>();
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

    public interface IOpenFileActivityContent : IStepActivityContent
    {
        string FileLocation { get; set; }

        SaveData FeatureConfigFileData { get; set; }
    }

    public interface IConvertFeatureDataActivityContent : IStepActivityContent
    {
        SaveData FeatureConfigFileData { get; set; }

        IDevice ReadDevice { get; set; }

        List<IFeatureSettings> UnknownFeatures { get; set; }
    }

    public interface ICheckIfDeviceMatchesFileActivityContent : IStepActivityContent
    {
        SaveData FeatureConfigFileData { get; set; }

        IDevice ReadDevice { get; set; }

        bool CheckDeviceModel { get; }

        bool DeviceInfoInFile { get; set; }
    }

    public interface ISetFeatureWriteFlagsActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }
    }

    public interface IWriteFeatureDataActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        DevLayer.Activity.ConfigurationResult ConfigurationResult { get; set; }
    }

    public interface IVerifyFeatureDataActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }

        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        bool WriteAndVerify { get; }
    }

    public interface IReadFeatureDataActivityContent : IStepActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice ReadDevice { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }
    }

    public interface ILoadProjectFileActivityContent : IActivityContent
    {
    }

    /// <summary>
    /// Reads the feature file into the feature configuration data.
    /// </summary>
    public class OpenFileActivity : StandInActivity<IOpenFileActivityContent>
    {
        private const string DEVICE_NAME = "DeviceName";

        public OpenFileActivity(IOpenFileActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Open file")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("ReadFileContents");
            string file = Content.FileLocation;
            if (string.IsNullOrEmpty(file))
            {
                Fail("FileError", ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureFileIsNullOrEmpty);
                return;
            }

            if (!File.Exists(file))
            {
                Fail("FileError", string.Format(ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_FeatureFileDoesNotExist, file));
                return;
            }

            var data = new SaveData();
            try
            {
                foreach (KeyValuePair<string, string> line in FeatureItem.ReadLines(file))
                {
                    FeatureItem item = FeatureItem.Parse(line.Key, line.Value);
                    if (line.Key == DEVICE_NAME)
                    {
                        data.DeviceInfo.DeviceName = line.Value;
                    }
                    else if (item == null)
                    {
                        throw new FormatException(line.Key);
                    }
                    else if (data.FeatureSettings.Any(s => s.Key == item.Key))
                    {
                        Fail("FileError", ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_DuplicateFeatures);
                        return;
                    }
                    else
                    {
                        data.FeatureSettings.Add(item);
                    }
                }
            }
            catch (FormatException)
            {
                Fail("FileError", ComponentStrings.FeaturesHandler_Activity_SelectFeatureFileActivity_WrongFileOrCorrupt);
                return;
            }

            Content.FeatureConfigFileData = data;
            Succeed();
        }
    }

    /// <summary>
    /// Checks that the file's features are features of the device.
    /// </summary>
    public class ConvertFeatureDataActivity : StandInActivity<IConvertFeatureDataActivityContent>
    {
        public ConvertFeatureDataActivity(IConvertFeatureDataActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Convert feature data")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("ConvertingFeatureData");
            List<FeatureItem> settings = Content.FeatureConfigFileData?.FeatureSettings ?? new List<FeatureItem>();
            if (settings.Count == 0)
            {
                Fail("ConvertFeatureDataError", ComponentStrings.FeaturesHandler_Activity_ConvertFeatureDataActivity_NoFeatures);
                return;
            }

            Content.UnknownFeatures = settings.Where(s => !Content.ReadDevice.Features.Contains(s.Feature)).Cast<IFeatureSettings>().ToList();
            if (Content.UnknownFeatures.Count > 0)
            {
                Fail("ConvertFeatureDataError", ComponentStrings.FeaturesHandler_Activity_ConvertFeatureDataActivity_UnknownFeaturesInFile);
                return;
            }

            Succeed();
        }
    }

    /// <summary>
    /// With the device model check on, the file's device name must be the device's.
    /// </summary>
    public class CheckIfDeviceMatchesFileActivity : StandInActivity<ICheckIfDeviceMatchesFileActivityContent>
    {
        public CheckIfDeviceMatchesFileActivity(ICheckIfDeviceMatchesFileActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Check if device matches file")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("CheckIfFeaturesMatchFile");
            if (Content.CheckDeviceModel && Content.DeviceInfoInFile && Content.FeatureConfigFileData.DeviceInfo.DeviceName != Content.ReadDevice.Name)
            {
                Fail("DeviceInfoMismatchError", ComponentStrings.FeaturesHandler_Activity_WriteFeatureDataActivity_LoadedFeatureDataDoesNotMatchTheDevice);
                return;
            }

            Succeed();
        }
    }

    public class SetFeatureWriteFlagsActivity : StandInActivity<ISetFeatureWriteFlagsActivityContent>
    {
        public SetFeatureWriteFlagsActivity(ISetFeatureWriteFlagsActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Set feature write flags")
        {
        }

        protected override void RunActivity()
        {
            RunDeviceStep("SetFeatureWriteFlags", Content.CommunicationManager, Content.WriteDevice);
        }
    }

    /// <summary>
    /// Writes the file's item values to the device.
    /// </summary>
    public class WriteFeatureDataActivity : StandInActivity<IWriteFeatureDataActivityContent>
    {
        public WriteFeatureDataActivity(IWriteFeatureDataActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Write feature data")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("WriteFeatureData");
            List<FeatureItem> settings = Content.FeatureConfigFileData?.FeatureSettings ?? new List<FeatureItem>();
            if (settings.Count == 0)
            {
                Fail("WriteError", ComponentStrings.FeaturesHandler_Activity_WriteFeatureDataActivity_NoFeaturesToWrite);
                return;
            }

            var written = new List<IFeatureInfo>();
            try
            {
                foreach (FeatureItem item in settings)
                {
                    Content.CommunicationManager.WriteFeatureItem(Content.WriteDevice, item);
                    written.Add(item);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidOperationException)
            {
                Content.ConfigurationResult = DevLayer.Activity.ConfigurationResult.Failed;
                Fail("WriteError", ComponentStrings.FeaturesHandler_Activity_ReadWriteFeatureDataActivity_WriteFailure);
                return;
            }
            finally
            {
                Content.FeaturesWrittenToDevice = written;
            }

            Content.ConfigurationResult = DevLayer.Activity.ConfigurationResult.Successful;
            Succeed();
        }
    }

    /// <summary>
    /// With verify on, reads the written items back and compares them.
    /// </summary>
    public class VerifyFeatureDataActivity : StandInActivity<IVerifyFeatureDataActivityContent>
    {
        public VerifyFeatureDataActivity(IVerifyFeatureDataActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Verify feature data")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("VerifyFeatureData");
            if (!Content.WriteAndVerify)
            {
                Succeed();
                return;
            }

            IDevice device = CurrentDevice(Content.CommunicationManager, Content.WriteDevice);
            if (device == null)
            {
                Fail("VerifyError", ComponentStrings.FeaturesHandler_Activity_ReadFeatureDataActivity_ReadFailure);
                return;
            }

            bool matches = Content.FeaturesWrittenToDevice.All(w => device.FeatureItems.Any(i => i.Key == $"{w.Feature}.{w.Item}" && i.Value == w.Value));
            if (!matches)
            {
                Fail("FeatureDataDoesNotMatchTheDevice", ComponentStrings.FeaturesHandler_Activity_WriteFeatureDataActivity_LoadedFeatureDataDoesNotMatchTheDevice);
                return;
            }

            Succeed();
        }
    }

    /// <summary>
    /// Reads the device's feature values into its feature handlers.
    /// </summary>
    public class ReadFeatureDataActivity : StandInActivity<IReadFeatureDataActivityContent>
    {
        public ReadFeatureDataActivity(IReadFeatureDataActivityContent content, bool waitForUserInput) : base(content, waitForUserInput, "Read feature data")
        {
        }

        protected override void RunActivity()
        {
            Content.SetCurrentStep("ReadFeatureData");
            IDevice device = CurrentDevice(Content.CommunicationManager, Content.ReadDevice);
            if (device == null)
            {
                Fail("ReadError", ComponentStrings.FeaturesHandler_Activity_ReadFeatureDataActivity_ReadFailure);
                return;
            }

            if (device.Features.Count == 0)
            {
                Fail("ReadError", ComponentStrings.FeaturesHandler_Activity_ReadFeatureDataActivity_NoFeaturesToRead);
                return;
            }

            Content.ReadDevice = device;
            Content.DeviceFeatures = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> { { device, FeatureHandler.ForDevice(device) } };
            Succeed();
        }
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
