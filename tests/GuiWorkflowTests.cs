/*
 * Exercises the interactive workflow by pairing each executor with an Operator. The Operator
 * answers prompts as they appear and records every step entered. Storage prepares a GUI storage
 * tied to the bench files with a chosen protocol and configuration mode. The scripted answers then
 * connect devices, pick continue or cancel, and swap the bench device file between devices. StopOn
 * ends the open-ended modes once the workflow returns to reading the feature file. Printing is
 * counted through lpstat job numbers before and after a run, and the single-shot test chains three
 * executors over one storage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Activities;
using ActivitiesExecutor;
using CommLayerInterface;
using FeaturesHandler.Activity;
using MultiOneWorkflowCore.Factories;
using Xunit;

namespace MultiOneWorkflowCore.Tests
{
    public class GuiWorkflowTests
    {
        /// <summary>
        /// LabelTests asserts that the printer tool lists this queue; lpstat is queried for the
        /// same name.
        /// </summary>
        private const string TEST_PRINTER = "LabelPrinter";

        /// <summary>
        /// IdentifyAlways is set on WorkflowConfiguration directly because these storages get no
        /// settings file to read it from.
        /// </summary>
        private static WorkflowStorage Storage(Bench bench, CommType protocol, DeviceConfigurationMode mode, bool identifyAlways = true)
        {
            WorkflowStorage storage = new WorkflowStorageFactory().GetWorkflowStorage();
            storage.CommunicationType = protocol;
            storage.ConfigurationMode = mode;
            storage.WorkflowConfiguration.IdentifyAlways = identifyAlways;
            storage.FileLocation = bench.FeatureFile;
            storage.SelectedPort = bench.DeviceFile;
            storage.DataLoggingEnabled = true;
            storage.DataLoggingFileLocation = bench.DataLogFolder;
            return storage;
        }

        /// <summary>
        /// The number of the last job the test queue took.
        /// </summary>
        private static int PrintedJobs()
        {
            // lpstat -W all -o lists both the finished and the pending jobs of the queue. Each
            // line begins with the queue name, a dash and the job number.
            var lpstat = Process.Start(new ProcessStartInfo("lpstat", $"-W all -o {TEST_PRINTER}") { RedirectStandardOutput = true, UseShellExecute = false });
            string output = lpstat.StandardOutput.ReadToEnd();
            lpstat.WaitForExit();
            // Strips the queue name and dash from the first word and takes the highest number. For
            // example, "LabelPrinter-17 user 1024" gives 17, and an empty list gives 0. A
            // before-and-after difference counts new jobs as long as job numbers rise.
            return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(job => int.Parse(job.Split(' ')[0].Substring(TEST_PRINTER.Length + 1))).DefaultIfEmpty(0).Max();
        }

        [Fact]
        public void DaliBatchConfiguresPrintsAndLogsTheBatchThenReturnsToFileSelection()
        {
            using (var bench = new Bench())
            {
                WorkflowStorage storage = Storage(bench, CommType.Dali, DeviceConfigurationMode.BatchSize);
                storage.DataLoggingFileGenerationFrequency = DataLoggingFileGenerationFrequency.PerBatch;
                storage.LabelDataEnabled = true;
                storage.LabelDataLocation = Path.Combine(bench.Folder, "label.xml");
                storage.LabelPrintingEnablePrinter = true;
                storage.LabelPrintingSelectedPrinter = TEST_PRINTER;
                storage.LabelPrintingPrintAocCurrent = true;
                storage.LabelPrintingPrintDeviceUniqueId = true;
                storage.LabelPrintingPrintQrCode = true;
                int printedBefore = PrintedJobs();
                string firstDevice = null;
                // The first answer of 0 must be refused and asked again, because the second answer
                // is scripted for the same step. Operator.Run fails if any scripted answer is left
                // unused.
                var gui = new Operator(storage)
                    .On(Step.EnterBatchSize, s => { s.BatchSize = 0; s.UserAction = UserAction.Continue; })
                    .On(Step.EnterBatchSize, s => { s.BatchSize = 2; s.UserAction = UserAction.Continue; })
                    .On(Step.WaitForConnectedDevice, s => s.DeviceConnected = true)
                    .On(Step.DoneAndConnectNextDevice, s =>
                    {
                        // Captures the first device's file before replacing it with device 2.
                        // After the swap, the bench file only shows the second device.
                        firstDevice = File.ReadAllText(bench.DeviceFile);
                        bench.Write("devices.txt", Bench.Device("2"));
                        s.UserAction = UserAction.Continue;
                    })
                    .On(Step.FinishBatch, UserAction.Continue)
                    .StopOn(Step.ReadFileContents);

                // Blocks until the workflow reaches ReadFileContents and StopOn stops it, or until
                // the Operator's timeout.
                gui.Run(new WorkflowExecutorFactory().GetExecutor(storage));

                Assert.Contains("AOC.OutputCurrent [mA] = 350", firstDevice);
                Assert.Equal("350", bench.DeviceValue("AOC.OutputCurrent"));
                // Progress equals the batch size of 2 after both devices, which lets FinishBatch
                // occur.
                Assert.Equal(2u, storage.BatchProgress);
                Assert.Equal(Step.Stop, gui.Steps.Last());
                // With PerBatch, both devices' records go into a single file.
                Assert.Equal(new[] { 2 }, bench.DataLogFiles().Select(records => records.Length).ToArray());
                Assert.Equal(new[] { "Device1", "Device2" }, XDocument.Load(storage.LabelDataLocation).Root.Elements().Select(e => e.Name.LocalName).ToArray());
                Assert.NotNull(storage.LabelImage);
                // Two new jobs: one label printed per device.
                Assert.Equal(printedBefore + 2, PrintedJobs());
            }
        }

        [Fact]
        public void DaliUnlimitedWithoutIdentifyAlwaysConfiguresEachConnectedDevice()
        {
            using (var bench = new Bench())
            {
                WorkflowStorage storage = Storage(bench, CommType.Dali, DeviceConfigurationMode.Unlimited, false);
                string firstDevice = null;
                // The first completion swaps in device 2 and continues. The second cancels, after
                // which StopOn must still be reached for the script to empty.
                var gui = new Operator(storage)
                    .On(Step.WaitForConnectedDevice, s => s.DeviceConnected = true)
                    .On(Step.DoneAndConnectNextDevice, s =>
                    {
                        firstDevice = File.ReadAllText(bench.DeviceFile);
                        bench.Write("devices.txt", Bench.Device("2"));
                        s.UserAction = UserAction.Continue;
                    })
                    .On(Step.DoneAndConnectNextDevice, UserAction.Cancel)
                    .StopOn(Step.ReadFileContents);

                gui.Run(new WorkflowExecutorFactory().GetExecutor(storage));

                Assert.Contains("AOC.OutputCurrent [mA] = 350", firstDevice);
                Assert.Equal("350", bench.DeviceValue("AOC.OutputCurrent"));
                // One write per connected device, even though IdentifyAlways is off.
                Assert.Equal(2, gui.Steps.Count(step => step == Step.WriteFeatureData));
                // The test expects one log file per device with this storage's default file
                // frequency.
                Assert.Equal(new[] { 1, 1 }, bench.DataLogFiles().Select(records => records.Length).ToArray());
            }
        }

        [Fact]
        public void DaliSingleShotConfiguresOneDeviceThenRunsTheScheduleOnTheNext()
        {
            using (var bench = new Bench())
            {
                WorkflowStorage storage = Storage(bench, CommType.Dali, DeviceConfigurationMode.SingleShot);
                // This first executor only prepares the single-shot run. It is expected to parse
                // the two feature settings into storage and end with WorkflowPreSingleShot.
                WorkflowExecutor preSingleShot = new WorkflowExecutorFactory().GetExecutor(storage, false, ExecutionDone.Wait);
                new Operator(storage).Run(preSingleShot);

                Assert.Equal(ExecutionDone.WorkflowPreSingleShot, preSingleShot.ExecutionDone);
                Assert.Equal(2, storage.FeatureConfigFileData.FeatureSettings.Count);

                // With the feature file path cleared, the configuration must come from the
                // FeatureConfigFileData that the first run left in storage.
                storage.ConfigurationType = DeviceConfigurationType.Data;
                storage.FileLocation = string.Empty;
                WorkflowExecutor singleShot = new WorkflowExecutorFactory().GetExecutor(storage, false, ExecutionDone.Nothing);
                new Operator(storage)
                    .On(Step.WaitForConnectedDevice, s => s.DeviceConnected = true)
                    .On(Step.DoneAndConnectNextDevice, UserAction.Continue)
                    .Run(singleShot);

                Assert.Equal(ExecutionDone.WorkflowSingleShot, singleShot.ExecutionDone);
                Assert.Equal("350", bench.DeviceValue("AOC.OutputCurrent"));

                // Swaps in a device with a different name and switches to Identify with a
                // schedule. The next run should apply 500 to whatever device it finds.
                bench.Write("devices.txt", Bench.Device("2", "Other driver"));
                storage.ConfigurationType = DeviceConfigurationType.Identify;
                storage.SingleShotSchedulerFileLocation = bench.Write("schedule.txt", "AOC.OutputCurrent [mA] = 500\n");
                var identify = new Operator(storage)
                    .On(Step.WaitForConnectedDevice, s => s.DeviceConnected = true)
                    .On(Step.DoneAndConnectNextDevice, UserAction.Continue);
                identify.Run(new WorkflowExecutorFactory().GetExecutor(storage, false, ExecutionDone.Nothing));

                // The schedule reached the device with no WriteFeatureData step, so Identify
                // applies only the schedule.
                Assert.Equal("500", bench.DeviceValue("AOC.OutputCurrent"));
                Assert.DoesNotContain(Step.WriteFeatureData, identify.Steps);
                // Picks the Identify record from all log files, since the earlier runs logged
                // records of their own.
                XElement record = bench.DataLogFiles().SelectMany(records => records).Single(r => r.Descendants("WorkflowType").Single().Value == "Identify");
                Assert.Equal("Other driver", record.Descendants("DeviceName").Single().Value);
                Assert.Equal("Successful", record.Descendants("ConfigurationResult").Single().Value);
            }
        }

        [Fact]
        public void NfcRefusesTheSameUniqueIdAgainAfterTheDeviceLeft()
        {
            using (var bench = new Bench())
            {
                string device = null;
                string[] knownIds = null;
                WorkflowStorage storage = Storage(bench, CommType.NFC, DeviceConfigurationMode.Unlimited);
                storage.CheckUniqueId = true;
                // Emptying the device file on completion makes the device leave. Writing it back
                // at WaitForDevicePresent brings the same device, and the same unique ID, back.
                var gui = new Operator(storage)
                    .On(Step.DoneAndWaitForDeviceLeave, s =>
                    {
                        device = File.ReadAllText(bench.DeviceFile);
                        bench.Write("devices.txt", string.Empty);
                    })
                    .On(Step.WaitForDevicePresent, s => bench.Write("devices.txt", device))
                    .On(Step.UniqueIdCheckFailure, s =>
                    {
                        // Captures the known IDs before cancelling, to show that only the first
                        // device's ID was stored.
                        knownIds = s.UniqueDeviceIds.ToArray();
                        s.UserAction = UserAction.Cancel;
                    })
                    .StopOn(Step.ReadFileContents);

                gui.Run(new WorkflowExecutorFactory().GetExecutor(storage));

                Assert.Equal(new[] { "0011223344556677" }, knownIds);
                // A single write proves the returning device was refused before it was configured
                // again.
                Assert.Equal(1, gui.Steps.Count(step => step == Step.WriteFeatureData));
                Assert.Equal("350", bench.DeviceValue("AOC.OutputCurrent"));
                Assert.Equal(ExitCode.FAIL, storage.LastExitCode);
            }
        }

        [Fact]
        public void NoProtocolPreparesAndStops()
        {
            using (var bench = new Bench())
            {
                // The storage has no protocol set, so only the startup steps can run.
                WorkflowStorage storage = new WorkflowStorageFactory().GetWorkflowStorage();
                var gui = new Operator(storage);
                // startup: true makes the factory return the initialize executor, as the IsType
                // check below confirms.
                WorkflowExecutor initialize = new WorkflowExecutorFactory().GetExecutor(storage, startup: true);

                gui.Run(initialize);

                Assert.IsType<WorkflowInitializeExecutor>(initialize);
                Assert.Equal(ExecutionDone.WorkflowInitialization, initialize.ExecutionDone);
                // Distinct removes the repeated change events of each step, leaving the sequence
                // of distinct steps.
                Assert.Equal(new[] { Step.PrepareSystem, Step.ProtocolSettings, Step.Stop }, gui.Steps.Distinct().ToArray());
                Assert.Equal(ExitCode.Success, storage.LastExitCode);
            }
        }

        [Fact]
        public void OperatorErrorsEndAsChosen()
        {
            using (var bench = new Bench())
            {
                // Three independent cases share one bench. The first expects an unknown printer to
                // lead to PrinterError, and continuing from there ends in Stop with a failed exit
                // code.
                WorkflowStorage unknownPrinter = Storage(bench, CommType.Dali, DeviceConfigurationMode.Unlimited);
                unknownPrinter.LabelPrintingEnablePrinter = true;
                unknownPrinter.LabelPrintingSelectedPrinter = "NoSuchPrinter";
                var printerGui = new Operator(unknownPrinter).On(Step.PrinterError, UserAction.Continue);
                printerGui.Run(new WorkflowExecutorFactory().GetExecutor(unknownPrinter));
                Assert.Equal(Step.Stop, printerGui.Steps.Last());
                Assert.Equal(ExitCode.FAIL, unknownPrinter.LastExitCode);

                WorkflowStorage noValue = Storage(bench, CommType.Dali, DeviceConfigurationMode.Unlimited);
                noValue.LabelPrintingEnablePrinter = true;
                noValue.LabelPrintingSelectedPrinter = TEST_PRINTER;
                noValue.LabelPrintingPrintCustomField1 = true;
                // Custom field 1 is enabled but never filled. The test continues past
                // AddSpecificLabelData without a value and expects a label error that names the
                // field, with no Printing step.
                var labelGui = new Operator(noValue)
                    .On(Step.AddSpecificLabelData, UserAction.Continue)
                    .On(Step.WaitForConnectedDevice, s => s.DeviceConnected = true)
                    .On(Step.LabelCreationError, UserAction.Continue);
                labelGui.Run(new WorkflowExecutorFactory().GetExecutor(noValue));
                Assert.Contains("Custom field 1", noValue.GuiMessage);
                Assert.DoesNotContain(Step.Printing, labelGui.Steps);

                // Resets the device file for the third case, with its own log folder so that
                // Single() sees only this case's record.
                bench.Write("devices.txt", Bench.Device("3"));
                WorkflowStorage cancelled = Storage(bench, CommType.Dali, DeviceConfigurationMode.Unlimited);
                cancelled.DataLoggingFileLocation = Directory.CreateDirectory(Path.Combine(bench.Folder, "cancelled")).FullName;
                var cancelGui = new Operator(cancelled)
                    .On(Step.WaitForConnectedDevice, s => s.DeviceConnected = true)
                    .On(Step.StartingTraceabilitySession, s => bench.Write("devices.txt", string.Empty))
                    .On(Step.TraceabilitySessionFailed, UserAction.Cancel)
                    .StopOn(Step.ReadFileContents);
                cancelGui.Run(new WorkflowExecutorFactory().GetExecutor(cancelled));
                Assert.Equal("Failed", bench.DataLogFiles(cancelled.DataLoggingFileLocation).Single().Single().Descendants("ConfigurationResult").Single().Value);
                Assert.DoesNotContain(Step.WriteFeatureData, cancelGui.Steps);
            }
        }
    }
}
