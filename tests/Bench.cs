/*
 * Builds a throwaway workspace for workflow tests. The constructor makes a fresh folder under the
 * temp path, named by a new GUID, and writes the device, feature and settings files into it.
 * Dispose deletes that folder and everything in it. Tests read results back through DeviceValue
 * and DataLogFiles.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MultiOneWorkflowCore.Tests
{
    /// <summary>
    /// A temporary folder with the files a workflow runs on: the device file of the simulated bus,
    /// the feature file and the workflow settings.
    /// </summary>
    public sealed class Bench : IDisposable
    {
        public const string DEVICE_NAME = "LED driver 40W 0.3-1.0A";

        public const string DALI_SETTINGS = "DaliVerify = true\nDaliIdentifyAlways = true\nDaliMultiDevice = false\nDaliCommissionAll = false\n" +
                                            "CheckDeviceModel = true\nDaliFactoryNew = true\nDaliCheckDevicePresent = false\n";

        public Bench()
        {
            Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            DeviceFile = Write("devices.txt", Device("0011223344556677"));
            // The feature file sets AOC.OutputCurrent to 350, unlike the 700 in the device record,
            // and adds CLO.Enabled, a listed feature the record gives no value.
            FeatureFile = Write("features.txt", $"DeviceName = {DEVICE_NAME}\nAOC.OutputCurrent [mA] = 350\nCLO.Enabled = true\n");
            SettingsFile = Write("workflow.txt", DALI_SETTINGS);
        }

        public string Folder { get; }

        public string DeviceFile { get; }

        public string FeatureFile { get; }

        public string SettingsFile { get; }

        /// <summary>
        /// Each read creates the datalog subfolder if needed, so the returned path exists.
        /// </summary>
        public string DataLogFolder => Directory.CreateDirectory(Path.Combine(Folder, "datalog")).FullName;

        public static string Device(string uniqueId, string name = DEVICE_NAME)
        {
            return $"[Device]\nName = {name}\nTwelveNc = 123456789012\nDeviceVersion = 1.2\nHardwareVersion = 2\nFirmwareRevision = 3.4\n" +
                   $"UniqueId = {uniqueId}\nFeatures = AOC, CLO\nAOC.OutputCurrent [mA] = 700\n";
        }

        public string Write(string name, string content)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        public string DeviceValue(string key)
        {
            // Prefix match on the first line starting with key; gives the trimmed text between the
            // first '=' and any second one, e.g. "UniqueId" gives 0011223344556677; null when
            // nothing matches.
            return File.ReadAllLines(DeviceFile).Where(l => l.StartsWith(key)).Select(l => l.Split('=')[1].Trim()).FirstOrDefault();
        }

        /// <summary>
        /// The records of each data logging file, by file name.
        /// </summary>
        public XElement[][] DataLogFiles(string folder = null)
        {
            // Sorting by path fixes the outer order; each inner array holds that file root's
            // Datalogging children.
            return Directory.GetFiles(folder ?? DataLogFolder).OrderBy(f => f).Select(f => XDocument.Load(f).Root.Elements("Datalogging").ToArray()).ToArray();
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
