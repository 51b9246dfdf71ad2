/*
 * Counts a device toward the batch and, with data logging on, appends an XML record of it to a log
 * file chosen by the file generation frequency. RunActivity first raises BatchProgress for a
 * successful configuration, then names the file with GetFileName, builds the record with
 * CreateRecord and writes it with AddRecord. Whether the device is the batch's first is judged
 * before the count goes up, and that is what starts a new per-batch file. IO, access, XML and
 * argument errors while building or saving the record are logged and fail the activity, with the
 * file path in the message.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Activities;
using CommLayerInterface;
using DeviceLayerInterface;
using MultiOneWorkflowCore.Datalogging;
using MultiOneWorkflowCore.Factories;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Counts a configured device in the batch and, with data logging enabled, adds one record of
    /// the device to the data logging file of the current period.
    /// </summary>
    public class DataLoggingActivity : Activities.Activity
    {
        private const string FILE_PREFIX = "DataLogging_";
        /// <summary>
        /// Root element of a newly started log file; each record is appended as one of its
        /// children.
        /// </summary>
        private const string ROOT = "DataloggingRecords";

        readonly IDataLoggingActivityContent _activityContent;

        public DataLoggingActivity(IDataLoggingActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.DataLoggingActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(DataLoggingActivityStep.DataLogging.ToString());
            // Read before the increment below. A value of 0 here means no device of this batch has
            // been counted yet: progress 0 gives true, then becomes 1 if this device succeeded.
            bool firstOfBatch = _activityContent.BatchProgress == 0;
            // Only a successful configuration counts toward the batch. A failed device is still
            // logged below but leaves the progress unchanged.
            if (_activityContent.ConfigurationResult == DevLayer.Activity.ConfigurationResult.Successful)
            {
                _activityContent.BatchProgress++;
            }

            if (!_activityContent.DataLoggingEnabled)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            DateTime now = DateTime.Now;
            // A null location becomes empty, because Path.Combine throws on null; the result is
            // then just the file name.
            string file = Path.Combine(_activityContent.DataLoggingFileLocation ?? string.Empty, GetFileName(now, firstOfBatch));
            try
            {
                AddRecord(file, CreateRecord(now));
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is XmlException || exception is ArgumentException)
            {
                string message = string.Format(MultiOneWorkflowCore.Strings.DataLoggingActivity_WriteError, file);
                InvokeLoggableEvent(message);
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(DataLoggingActivityStep.DataLoggingError.ToString(), message);
                InvokeFailure();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// The file of the period the record belongs to: a new one per device, per batch (named at
        /// the batch's first device), per day, per week or per month.
        /// </summary>
        private string GetFileName(DateTime now, bool firstOfBatch)
        {
            switch (_activityContent.DataLoggingFileGenerationFrequency)
            {
                case DataLoggingFileGenerationFrequency.PerDevice:
                    // The timestamp to the millisecond plus a dash-free GUID gives two devices
                    // logged in the same millisecond different files.
                    return $"{FILE_PREFIX}{now:yyyyMMdd_HHmmss_fff}_{Guid.NewGuid():N}.xml";
                case DataLoggingFileGenerationFrequency.PerBatch:
                    // The batch name is kept in the content, so later devices of the batch reuse
                    // it. It is renewed at the batch's first device or whenever no name is stored
                    // yet.
                    if (firstOfBatch || string.IsNullOrEmpty(_activityContent.DataLoggingBatchFileName))
                    {
                        _activityContent.DataLoggingBatchFileName = $"{FILE_PREFIX}Batch_{now:yyyyMMdd_HHmmss_fff}.xml";
                    }

                    return _activityContent.DataLoggingBatchFileName;
                case DataLoggingFileGenerationFrequency.PerWeek:
                    // ISO 8601: the year and week of the week's Thursday, so a week never spans two files.
                    DateTime thursday = now.Date.AddDays(3 - ((int)now.DayOfWeek + 6) % 7);
                    // (DayOfWeek + 6) % 7 counts the days since Monday. A Monday gives +3 days,
                    // and a Sunday (0) gives 3 - 6 = -3, the Thursday before. The week number
                    // counts that Thursday's day of year in sevens: days 1 to 7 give W01 and day 8
                    // gives W02, padded to two digits.
                    return $"{FILE_PREFIX}{thursday:yyyy}_W{(thursday.DayOfYear - 1) / 7 + 1:00}.xml";
                case DataLoggingFileGenerationFrequency.PerMonth:
                    return $"{FILE_PREFIX}{now:yyyy-MM}.xml";
                default:
                    return $"{FILE_PREFIX}{now:yyyy-MM-dd}.xml";
            }
        }

        private Datalogging.Datalogging CreateRecord(DateTime now)
        {
            var record = new Datalogging.Datalogging { Version = 1 };
            // The written device is preferred; the read device is used only when no written device
            // is set.
            IDevice device = _activityContent.WriteDevice ?? _activityContent.ReadDevice;
            if (device != null)
            {
                record.Device.DeviceInfo.DeviceName = device.Name;
                if (_activityContent.DataLoggingReadDevicePropertiesEnabled)
                {
                    // With a communication manager, the properties are read fresh from the device.
                    // A null manager or a null result keeps the device already held.
                    device = _activityContent.CommunicationManager?.ReadDevice(device) ?? device;
                    record.Device.DeviceInfo.DeviceVersion = device.DeviceVersion;
                    record.Device.DeviceInfo.HardwareVersion = device.HardwareVersion;
                    record.Device.DeviceInfo.FirmwareRevision = device.FirmwareRevision;
                    record.Device.DeviceInfo.DeviceIdentifier = device.UniqueId;
                    record.Device.DeviceInfo.TwelveNc = device.TwelveNc;
                }
            }

            var features = SerializedFeatureItemDataBuilder.Features(_activityContent.FeaturesWrittenToDevice);
            // The written features are exported as XML nodes and stored as an XmlNode array inside
            // the record.
            record.Device.Features = SerializedFeatureItemDataExporterFactory.CreateExpoter(FileFormat.Xml).Export(features).Cast<XmlNode>().ToArray();

            DataloggingConfigurationData data = record.Device.ConfigurationData;
            // The sortable "s" format with the invariant culture gives a culture-independent
            // timestamp of the form yyyy-MM-ddTHH:mm:ss.
            data.DateTime = now.ToString("s", CultureInfo.InvariantCulture);
            // The regular scheduler file wins over the single-shot one; with neither set, the
            // field is empty rather than null.
            data.SchedulerFile = _activityContent.SchedulerFileLocation ?? _activityContent.SingleShotSchedulerFileLocation ?? string.Empty;
            data.FeatureFileLocation = _activityContent.FileLocation ?? string.Empty;
            data.ConfigurationResult = _activityContent.ConfigurationResult;
            data.Protocol = _activityContent.CommunicationType;
            data.BatchInfo.BatchSize = _activityContent.BatchSize;
            data.BatchInfo.BatchProgress = _activityContent.BatchProgress;
            if (_activityContent.DataLoggingSpecificData)
            {
                data.CustomFields.CustomField1 = _activityContent.SpecificLabelDataValue1 ?? string.Empty;
                data.CustomFields.CustomField2 = _activityContent.SpecificLabelDataValue2 ?? string.Empty;
            }

            DataloggingWorkflowConfiguration workflow = data.WorkflowConfiguration;
            workflow.WorkflowVersion = WorkflowUtility.GetVersion();
            workflow.WorkflowType = _activityContent.ConfigurationType.ToString();
            workflow.FileLocation = _activityContent.WorkflowConfigurationFileLocation ?? string.Empty;
            WorkflowConfiguration configuration = _activityContent.WorkflowConfiguration;
            // No workflow options are logged without a configuration or when the communication
            // type is None.
            if (configuration != null && _activityContent.CommunicationType != CommType.None)
            {
                // Only the device model check applies to NFC; the other options are DALI options.
                workflow.CheckDevicemodel = configuration.CheckDeviceModel.ToString();
                if (_activityContent.CommunicationType != CommType.NFC)
                {
                    workflow.Verify = configuration.WriteAndVerify.ToString();
                    workflow.IdentifyAlways = configuration.IdentifyAlways.ToString();
                    workflow.MultiDevice = configuration.MultipleDeviceConfiguring.ToString();
                    workflow.CommissionAll = configuration.CommissionAll.ToString();
                    workflow.DaliFactoryNew = configuration.DaliFactoryNew.ToString();
                    workflow.CheckDevicePresent = configuration.CheckDevicePresent.ToString();
                }
            }

            return record;
        }

        /// <summary>
        /// Adds the record to the file's records, starting the file when it does not exist yet.
        /// </summary>
        private static void AddRecord(string file, Datalogging.Datalogging record)
        {
            // The whole file is loaded, extended and saved again for each record.
            var document = new XmlDocument();
            if (File.Exists(file))
            {
                document.Load(file);
            }
            else
            {
                document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
                document.AppendChild(document.CreateElement(ROOT));
            }

            var recordDocument = new XmlDocument();
            // The record is serialized into its own document first, because a node from another
            // document has to be imported before it can be appended.
            using (XmlWriter writer = recordDocument.CreateNavigator().AppendChild())
            {
                // An empty namespace map stops XmlSerializer from adding the xsi and xsd
                // declarations to each record.
                new XmlSerializer(typeof(Datalogging.Datalogging)).Serialize(writer, record, new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));
            }

            document.DocumentElement.AppendChild(document.ImportNode(recordDocument.DocumentElement, true));
            document.Save(file);
        }
    }
}
