/*
 * Drives the command-line workflow from start to finish against a Bench fixture, whose files
 * supply the feature data, the connected devices, the settings and the data-log folder. Each test
 * builds a storage through Storage, changes a few options, runs one executor through Run, and then
 * inspects the device file, the exported files and the parsed data-log records. The storage
 * carries the inputs and also holds what the run leaves behind (exit code, current step,
 * messages), so the assertions read it after Run returns. The Failures table feeds the error
 * cases, which are checked through the steps raised on the storage's change event.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Activities;
using CommLayerInterface;
using MultiOneWorkflowCore.Factories;
using Xunit;

namespace MultiOneWorkflowCore.Tests
{
    public class CliWorkflowTests
    {
        /// <summary>
        /// Points each path option of a new CLI storage at the bench files and turns data logging
        /// on. A test then sets only the option it checks, or replaces one of these paths.
        /// </summary>
        private static WorkflowStorage Storage(Bench bench, CommType protocol)
        {
            WorkflowStorage storage = new CliStorageFactory().GetWorkflowStorage();
            storage.CommunicationType = protocol;
            storage.FileLocation = bench.FeatureFile;
            storage.SelectedPort = bench.DeviceFile;
            storage.WorkflowConfigurationFileLocation = bench.SettingsFile;
            storage.DataLoggingEnabled = true;
            storage.DataLoggingFileLocation = bench.DataLogFolder;
            return storage;
        }

        private static void Run(WorkflowStorage storage)
        {
            // No operator answers prompts in this mode. The tests read results right after this
            // call, so they rely on Run returning only after the workflow has ended.
            new CliExecutorFactory().GetExecutor(storage).Run();
        }

        [Fact]
        public void DaliWritesVerifiesAndExportsOneDevice()
        {
            using (var bench = new Bench())
            {
                WorkflowStorage storage = Storage(bench, CommType.Dali);
                // Turning on label data and setting the view-model path makes the run export both
                // files. The assertions below then read them.
                storage.LabelDataEnabled = true;
                storage.LabelDataLocation = Path.Combine(bench.Folder, "label.xml");
                storage.CityTouchClientSerializedViewmodelsLocation = Path.Combine(bench.Folder, "viewmodels.json");

                Run(storage);

                Assert.Equal(ExitCode.Success, storage.LastExitCode);
                // These values are read back from the device file after the run, so they show that
                // the write and verify steps reached the device.
                Assert.Equal("350", bench.DeviceValue("AOC.OutputCurrent"));
                Assert.Equal("true", bench.DeviceValue("CLO.Enabled"));
                Assert.Equal("true", bench.DeviceValue("FactoryNew"));
                Assert.Equal("255", bench.DeviceValue("ShortAddress"));
                // The label XML holds one element per configured device, numbered from Device1,
                // with each feature nested by group and then by name.
                Assert.Equal("350", XDocument.Load(storage.LabelDataLocation).Root.Element("Device1").Element("AOC").Element("OutputCurrent").Value);
                Assert.Contains("\"Name\":\"OutputCurrent\",\"Value\":\"350\",\"Unit\":\"mA\"", File.ReadAllText(storage.CityTouchClientSerializedViewmodelsLocation));
                // DataLogFiles gives one array of records per log file. Single().Single()
                // therefore demands exactly one file holding exactly one record.
                XElement record = bench.DataLogFiles().Single().Single();
                Assert.Equal("Successful", record.Descendants("ConfigurationResult").Single().Value);
                Assert.Equal("350", record.Descendants("OutputCurrent").Single().Value);
                Assert.Equal("True", record.Descendants("Verify").Single().Value);
                // The logged version starts with the same name that WorkflowUtility.GetVersion
                // returns in LibraryTests.
                Assert.StartsWith("Zentevik MultiOne Workflow ", record.Descendants("WorkflowVersion").Single().Value);
            }
        }

        [Fact]
        public void DaliScheduleAppliesItsValuesInOrder()
        {
            using (var bench = new Bench())
            {
                WorkflowStorage storage = Storage(bench, CommType.Dali);
                // The schedule is applied from top to bottom, so 500 is later replaced by 450. A
                // final value of 450 proves the order, not only that each line ran.
                storage.SchedulerFileLocation = bench.Write("schedule.txt", "AOC.OutputCurrent [mA] = 500\nCLO.Enabled = true\nAOC.OutputCurrent [mA] = 450\n");

                Run(storage);

                Assert.Equal(ExitCode.Success, storage.LastExitCode);
                Assert.Equal("450", bench.DeviceValue("AOC.OutputCurrent"));
                Assert.Equal("true", bench.DeviceValue("CLO.Enabled"));
            }
        }

        [Fact]
        public void NfcExportsEcoFactoryLinkCsv()
        {
            using (var bench = new Bench())
            {
                // The folder is created before the run because the CSV is written into it, under a
                // file name built from the device's unique ID.
                string exportFolder = Directory.CreateDirectory(Path.Combine(bench.Folder, "efl")).FullName;
                WorkflowStorage storage = Storage(bench, CommType.NFC);
                // NFC settings need only CheckDeviceModel as a mandatory key, as ParserTests
                // shows. The output-location key turns the CSV export on.
                storage.WorkflowConfigurationFileLocation = bench.Write("nfc.txt", $"CheckDeviceModel = true\nEcoFactoryLinkOutputLocation = {exportFolder}\n");
                // CLO.Level is given with a comma as decimal mark. The CSV keeps such a value in
                // quotes so that it stays a single column.
                storage.FileLocation = bench.Write("features.txt", $"DeviceName = {Bench.DEVICE_NAME}\nAOC.OutputCurrent [mA] = 350\nCLO.Level [%] = 12,5\n");

                Run(storage);

                Assert.Equal(ExitCode.Success, storage.LastExitCode);
                Assert.Equal("350", bench.DeviceValue("AOC.OutputCurrent"));
                string[] csv = File.ReadAllLines(Path.Combine(exportFolder, "0011223344556677.csv"));
                // The header lists the file values first, then the values read from the device,
                // and ends with a trailing comma. The data row checked is the third line; the
                // second is not asserted.
                Assert.Equal("Result,File AOC.OutputCurrent,File CLO.Level,AOC OutputCurrent,CLO Level,", csv[0]);
                Assert.Equal("Successful,350,\"12,5\",350,\"12,5\",", csv[2]);
                Assert.Equal("NFC", bench.DataLogFiles().Single().Single().Descendants("Protocol").Single().Value);
            }
        }

        [Fact]
        public void IdentifyOnlyLeavesTheDeviceUnchanged()
        {
            using (var bench = new Bench())
            {
                // The device file is captured before the run so the test can prove that
                // identifying alone writes nothing.
                string before = File.ReadAllText(bench.DeviceFile);
                WorkflowStorage storage = Storage(bench, CommType.Dali);
                storage.IdentifyOnly = true;

                Run(storage);

                Assert.Equal(ExitCode.Success, storage.LastExitCode);
                Assert.Equal(before, File.ReadAllText(bench.DeviceFile));
                // ReadDevice is filled even though nothing is written, so the name here comes from
                // reading the device.
                Assert.Equal(Bench.DEVICE_NAME, storage.ReadDevice.Name);
            }
        }

        /// <summary>
        /// Two runs on one bench. PerDay, PerWeek and PerMonth both land in the same period, so the
        /// test expects one file with two records. PerBatch and PerDevice are expected to open a
        /// new file on each run.
        /// </summary>
        [Theory]
        [InlineData(DataLoggingFileGenerationFrequency.PerDay, new[] { 2 })]
        [InlineData(DataLoggingFileGenerationFrequency.PerWeek, new[] { 2 })]
        [InlineData(DataLoggingFileGenerationFrequency.PerMonth, new[] { 2 })]
        [InlineData(DataLoggingFileGenerationFrequency.PerBatch, new[] { 1, 1 })]
        [InlineData(DataLoggingFileGenerationFrequency.PerDevice, new[] { 1, 1 })]
        public void DataLoggingStartsANewFilePerPeriod(DataLoggingFileGenerationFrequency frequency, int[] recordsPerFile)
        {
            using (var bench = new Bench())
            {
                for (int run = 0; run < 2; run++)
                {
                    // Each run gets a new storage but shares the bench folders, so the second run
                    // finds the first run's log file.
                    WorkflowStorage storage = Storage(bench, CommType.Dali);
                    storage.DataLoggingFileGenerationFrequency = frequency;
                    Run(storage);
                }

                Assert.Equal(recordsPerFile, bench.DataLogFiles().Select(records => records.Length).ToArray());
            }
        }

        /// <summary>
        /// Each row gives the content of the device file, the content of the settings file and the
        /// error step expected. The rows cover: an empty bus; two devices; a device reporting a
        /// different name; a device without the CLO feature; a boolean that cannot be parsed;
        /// NFC-only settings that lack the DALI keys; and multi-device mode switched on, which the
        /// CLI rejects.
        /// </summary>
        public static TheoryData<string, string, Step> Failures => new TheoryData<string, string, Step>
        {
            { "# empty bus\n", Bench.DALI_SETTINGS, Step.IdentificationErrorNoDevices },
            { Bench.Device("1") + Bench.Device("2"), Bench.DALI_SETTINGS, Step.IdentificationErrorMultipleDevices },
            { Bench.Device("1", "LED driver 75W"), Bench.DALI_SETTINGS, Step.DeviceInfoMismatchError },
            { Bench.Device("1").Replace("AOC, CLO", "AOC"), Bench.DALI_SETTINGS, Step.ConvertFeatureDataError },
            { Bench.Device("1"), Bench.DALI_SETTINGS.Replace("DaliVerify = true", "DaliVerify = maybe"), Step.ConfigFileError },
            { Bench.Device("1"), "CheckDeviceModel = true\n", Step.ConfigFileError },
            { Bench.Device("1"), Bench.DALI_SETTINGS.Replace("DaliMultiDevice = false", "DaliMultiDevice = true"), Step.ConfigFileError }
        };

        [Theory]
        [MemberData(nameof(Failures))]
        public void FailuresBeforeTheDeviceIsTouchedStopWithoutLogging(string devices, string settings, Step errorStep)
        {
            using (var bench = new Bench())
            {
                // These writes replace the bench's device and settings files; the device-file
                // check below compares against the devices string.
                bench.Write("devices.txt", devices);
                bench.Write("workflow.txt", settings);
                WorkflowStorage storage = Storage(bench, CommType.Dali);
                var steps = new List<Step>();
                // Records CurrentStep on every change event, so the list holds repeats and the
                // steps that came before the error.
                storage.StorageChangedEvent += (sender, e) => steps.Add(storage.CurrentStep);

                Run(storage);

                Assert.Equal(ExitCode.FAIL, storage.LastExitCode);
                // Steps before the error are skipped and repeats removed. For example, [Identify,
                // ErrorNoDevices, ErrorNoDevices, Stop] becomes [ErrorNoDevices, Stop]. If the
                // error step never occurs, IndexOf gives -1, Skip keeps the whole list, and the
                // assertion fails.
                Assert.Equal(new[] { errorStep, Step.Stop }, steps.Skip(steps.IndexOf(errorStep)).Distinct().ToArray());
                Assert.NotEmpty(storage.GuiMessage);
                // An unchanged device file and an empty log folder show that the run stopped
                // before it touched the device or logged anything.
                Assert.Equal(devices, File.ReadAllText(bench.DeviceFile));
                Assert.Empty(bench.DataLogFiles());
            }
        }
    }
}
