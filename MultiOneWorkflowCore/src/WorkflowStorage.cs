/*
 * Acts as the single shared state object for a workflow run: one WorkflowStorage implements the
 * content interface of each activity, so all activities read and write the same properties. Many
 * setters raise change events for listeners, some only when the value differs, others on every
 * assignment. Several options, among them commission-all, model check, write-and-verify,
 * factory-new and EcoFactoryLink, are read straight from WorkflowConfiguration, so that object
 * must be assigned before those getters are used. FirstTimeOrBatchCanceled is reset whenever the
 * communication type or configuration mode is assigned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Activities;

using CommLayer;
using CommLayerInterface;

using DevLayer;
using DevLayer.Activity;

using DeviceLayerInterface;

using FeatureGenerics.DataHandler;

using FeaturesHandler;
using FeaturesHandler.Activity;
using FeaturesHandler.FileHandler;
using FeaturesHandler.MasterFeatureHandler;

using MultiOneWorkflowCore.Activity;
using MultiOneWorkflowCore.Activity.Abstract;

using NetworkLayout;

using Scheduler;
using Scheduler.Activity;

using Security.Activity;

using Traceability;
using Traceability.Activity;

using Utility;

using ConfigurationResult = DevLayer.Activity.ConfigurationResult;

namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Implementing every activity content interface on one class lets a single instance be handed
    /// to each activity, so results one activity stores, such as devices, features and batch
    /// progress, are visible to the next.
    /// </summary>
    public class WorkflowStorage : ICheckIfDeviceMatchesFileActivityContent,
        IConvertFeatureDataActivityContent,
        IConfigureBatchActvityContent,
        IGenerateAndExportLabelDataActivityContent,
        IDoneAndConnectNextDeviceActivityContent,
        IIdentifyDeviceActivityContent,
        IInitializeFinalizeCommunicationActivityContent,
        IPrepareSystemActivityContent,
        IOpenFileActivityContent,
        IStopActivityContent,
        IWaitForConnectedDeviceActivityContent,
        IWaitForDeviceActivityBaseContent,
        IAccessLevelActivityContent,
        ITraceabilityActivityContent,
        IWriteFeatureDataActivityContent,
        IExecuteScheduleActivityContent,
        IResetShortAddressActivityContent,
        IDaliFactoryNewActivityContent,
        IBatchCompletedGuardActivityContent,
        IFinishBatchActivityContent,
        IAddSpecificLabelDataActivityContent,
        ICityTouchClientSerializeViewmodelsActivityContent,
        IHandleOwpActivityContent,
        IReadFeatureDataActivityContent,
        IEcoFactorylinkInputExporterActivityContent,
        IGetDevicePropertiesActivityContent,
        IUniqueIdCheckActivityContent,
        ICheckIfDevicePresentActivityContent,
        ISetFeatureWriteFlagsActivityContent,
        IDataLoggingActivityContent,
        IPrintingActivityContent,
        ILoadProjectFileActivityContent,
        IIdenticalDeviceComparisonActivityContent,
        IVerifyFeatureDataActivityContent,
        IProjectFileValidationActivityContent,
        ILogDevicePropertiesActivityContent,
        ILoadScheduleFileActivityContent,
        ICheckScheduleFileActivityContent,
        IGenerateLabelImageActivityContent,
        IValidateDirectPrinterActivityContent
    {
        #region Member declarations

        private string _fileLocation;
        private string _workflowConfigurationFileLocation;
        private bool _labelDataEnabled;
        private string _labelDataLocation;
        private string _barcodeReadingFeaturesFilesLocation;

        private string _guiMessage;
        private Step _currentStep;
        private bool _deviceConnected;

        private FeatureFileSelectionMode _featureFileSelectionMode;
        private UserAction _userAction;
        private ICommunicationManager _communicationManager;

        private bool _dataLoggingEnabled;
        private string _dataLoggingFileLocation;
        private DataLoggingFileGenerationFrequency _dataLoggingFileGenerationFrequency;
        private bool _dataLoggingReadDevicePropertiesEnabled;

        // Kept apart from the public property because its getter consults this flag only in
        // SingleShot mode.
        private bool _firstTimeOrBatchCanceled;
        private DeviceConfigurationMode _configurationMode;

        private CommType _communicationType;
        private SaveData _featureConfigFileData;


        #endregion
        #region Events
        public event EventHandler StorageChangedEvent;
        public event EventHandler CommunicationManagerChangedEvent;
        public event EventHandler WorkflowConfigurationChanged;
        public event EventHandler LabelDataLocationChanged;
        public event EventHandler LabelPrintingChanged;
        public event EventHandler BarcodeReadingChanged;
        public event EventHandler BarcodeReadingFeaturesFilesLocationChanged;
        public event EventHandler DataLoggingChanged;
        public event EventHandler DataLoggingFileLocationChanged;
        public event EventHandler DataLoggingFileGenerationFrequencyChanged;
        #endregion

        #region Constructor
        // Starts with empty collections, ConfigurationResult set to Failed until an activity sets
        // it, and the first-time flag raised; DeviceFeatures, FeaturesWrittenToDevice and
        // Schedules stay null until assigned.
        public WorkflowStorage()
        {
            UnsupportedDevices = new Dictionary<string, string>();
            UnsupportedFeatures = new List<string>();
            UnmappedFeatures = new List<IFeatureInfo>();
            UnknownFeatures = new List<IFeatureSettings>();
            UniqueDeviceIds = new List<string>();
            ConfigurationResult = ConfigurationResult.Failed;
            InvalidDirtyBitsMemoryBanks = new List<ushort>();

            _firstTimeOrBatchCanceled = true;
            ConfigurationType = DeviceConfigurationType.Normal;
        }
        #endregion
        public Dictionary<string, string> UnsupportedDevices { get; set; }
        public SupportedDevicesCollection SupportedDevicesCollection { get; set; }
        public List<string> UnsupportedFeatures { get; set; }
        public List<IFeatureInfo> UnmappedFeatures { get; set; }
        public List<IFeatureSettings> UnknownFeatures { get; set; }
        public List<string> UniqueDeviceIds { get; set; }
        public string SpecificLabelDataValue1 { get; set; } = string.Empty;
        public string SpecificLabelDataValue2 { get; set; } = string.Empty;
        public string DataLoggingBatchFileName { get; set; } = string.Empty;

        // Raises StorageChangedEvent on every assignment, even when the step is unchanged, unlike
        // DeviceConnected and UserAction.
        public Step CurrentStep
        {
            get => _currentStep;
            set
            {
                _currentStep = value;
                InvokeStorageChanged();
            }
        }

        // Read-only here; the message can only be changed through StepAndGuiMessage.
        public string GuiMessage => _guiMessage;

        // Exchanges the step as its enum name paired with the GUI message. The setter parses the
        // name with Enum.Parse, which throws for a name that is not a Step member, then updates
        // both fields before raising one StorageChangedEvent, so listeners never see a new step
        // with the old message.
        public Tuple<string, string> StepAndGuiMessage
        {
            get => new Tuple<string, string>(Enum.GetName(typeof(Step), _currentStep), _guiMessage);
            set
            {
                _currentStep = (Step)Enum.Parse(typeof(Step), value.Item1);
                _guiMessage = value.Item2;
                InvokeStorageChanged();
            }
        }

        public string EncryptedProjectFile { get; set; }

        public bool BatchSizeLoadedFromProjectFile { get; set; }

        // Builds a fresh list on each read from the master feature handlers of only the first
        // entry DeviceFeatures enumerates; other devices are ignored. An empty dictionary gives an
        // empty list, but DeviceFeatures must be assigned first, since Any throws on null.
        public List<IFeatureInfo> FeatureInfos
        {
            get
            {
                List<IFeatureInfo> list = new List<IFeatureInfo>();

                if (DeviceFeatures.Any())
                {
                    foreach (IMasterFeatureHandler masterFeatureHandler in DeviceFeatures.First().Value)
                    {
                        list.AddRange(masterFeatureHandler.FeatureInfos);
                    }
                }
                return list;
            }
        }

        public ExitCode LastExitCode { get; set; }

        public WorkflowProfile ApplicationProfile { get; set; }

        // A null assignment is ignored and raises no event; an empty string is stored, and
        // FileIsSelected then reports false.
        public string FileLocation
        {
            get => _fileLocation;
            set
            {
                if (value != null)
                {
                    _fileLocation = value;
                    InvokeStorageChanged();
                }
            }
        }

        // Returns true in any mode other than SingleShot; only in SingleShot does the stored flag
        // decide, so setting it false in another mode still reads back true.
        public bool FirstTimeOrBatchCanceled
        {
            get
            {
                return ConfigurationMode != DeviceConfigurationMode.SingleShot || _firstTimeOrBatchCanceled;
            }
            set => _firstTimeOrBatchCanceled = value;
        }

        // The assigned value and its DeviceInfo must be non-null, as both are dereferenced.
        // DeviceInfoInFile becomes true only when the file names a device, and UniqueDeviceIds is
        // replaced by an empty list, dropping ids gathered for earlier file data.
        public SaveData FeatureConfigFileData
        {
            get => _featureConfigFileData;
            set
            {
                _featureConfigFileData = value;

                DeviceInfoInFile = !string.IsNullOrEmpty(_featureConfigFileData.DeviceInfo.DeviceName);

                UniqueDeviceIds = new List<string>();
            }
        }

        public OemWriteProtection OemWriteProtection { get; set; }

        public WorkflowConfiguration WorkflowConfiguration { get; set; }

        public string SchedulerFileLocation { get; set; }

        public bool IdentifyOnly { get; set; }

        public string SingleShotSchedulerFileLocation { get; set; }

        public bool ScheduleOutputEnabled { get; set; }

        public bool UserPreferencesLoadFailure { get; set; }

        public bool UseLocalPreferences { get; set; }

        public bool UseWorkflowConfigFile { get; set; }

        // Forwarded from WorkflowConfiguration, like the option getters further down, so they
        // reflect whichever configuration is currently assigned and throw NullReferenceException
        // while it is null.
        public string EcoFactoryLinkOutputLocation => WorkflowConfiguration.EcoFactoryLinkOutputLocation;

        public bool EcoFactoryLinkEnabled => WorkflowConfiguration.EcoFactoryLinkEnabled;

        public string SupportedDevicesFileLocation { get; set; }

        // Raises WorkflowConfigurationChanged on every assignment, the same event
        // CommunicationType raises.
        public string WorkflowConfigurationFileLocation
        {
            get => _workflowConfigurationFileLocation;
            set
            {
                _workflowConfigurationFileLocation = value;
                InvokeWorkflowConfigurationChanged();
            }
        }

        public string LabelDataLocation
        {
            get => _labelDataLocation;
            set
            {
                _labelDataLocation = value;
                InvokeLabelDataLocationChanged();
            }
        }

        // Raises LabelPrintingChanged, not LabelDataLocationChanged.
        public bool LabelDataEnabled
        {
            get => _labelDataEnabled;
            set
            {
                _labelDataEnabled = value;
                InvokeLabelPrintingChanged();
            }
        }

        public INodeInfo NodeInfo { get; set; }

        public bool SkipReloadingFile { get; set; }

        public string BarcodeReadingFeaturesFilesLocation
        {
            get => _barcodeReadingFeaturesFilesLocation;
            set
            {
                _barcodeReadingFeaturesFilesLocation = value;
                InvokeBarcodeReadingFeaturesFilesLocationChanged();
            }
        }

        // Assigning the selection mode raises BarcodeReadingChanged.
        public FeatureFileSelectionMode FeatureFileSelectionMode
        {
            get => _featureFileSelectionMode;
            set
            {
                _featureFileSelectionMode = value;
                InvokeBarcodeReadingChanged();
            }
        }

        public ProjectFile ProjectFile { get; set; }

        // Raises StorageChangedEvent only when the value flips, so assigning the current value
        // again stays silent.
        public bool DeviceConnected
        {
            get => _deviceConnected;
            set
            {
                if (_deviceConnected != value)
                {
                    _deviceConnected = value;
                    InvokeStorageChanged();
                }
            }
        }

        public IDeviceLayer DevLayer { get; set; }

        public Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; }

        public ITraceabilityController TraceabilityController { get; set; }

        // Compared by reference; only a different manager instance raises
        // CommunicationManagerChangedEvent.
        public ICommunicationManager CommunicationManager
        {
            get => _communicationManager;
            set
            {
                if (_communicationManager != value)
                {
                    _communicationManager = value;
                    InvokeCommunicationManagerChangedEvent();
                }
            }
        }

        public IDevice ReadDevice { get; set; }

        public IDevice WriteDevice { get; set; }

        // Maps each device to its chain of master feature handlers; FeatureInfos reads only the
        // first entry.
        public Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        public string CityTouchClientSerializedViewmodelsLocation { get; set; }

        public IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; }

        // Assigning a type, even the same one again, forces FirstTimeOrBatchCanceled back to true
        // and raises WorkflowConfigurationChanged.
        public CommType CommunicationType
        {
            get => _communicationType;
            set
            {
                _communicationType = value;
                FirstTimeOrBatchCanceled = true;
                InvokeWorkflowConfigurationChanged();
            }
        }

        public string SelectedInterface { get; set; }

        public string SelectedPort { get; set; }

        public string CommunicationInterface { get; set; }

        public byte? CommunicationAddress { get; set; }

        public List<ushort> InvalidDirtyBitsMemoryBanks { get; set; }

        public bool MultipleDeviceConfiguring => WorkflowConfiguration.MultipleDeviceConfiguring;

        public bool CommissionAll => WorkflowConfiguration.CommissionAll;

        public bool CheckDeviceModel => WorkflowConfiguration.CheckDeviceModel;

        public bool WriteAndVerify => WorkflowConfiguration.WriteAndVerify;

        public bool DaliFactoryNew => WorkflowConfiguration.DaliFactoryNew;

        // Raises StorageChangedEvent only on an actual change of action.
        public UserAction UserAction
        {
            get => _userAction;
            set
            {
                if (_userAction != value)
                {
                    _userAction = value;
                    InvokeStorageChanged();
                }
            }
        }

        // Any exit code other than Success counts as an error.
        public bool WorkflowHasError => LastExitCode != ExitCode.Success;

        public string PrintableLastExitCode => LastExitCode.ToString();

        public bool DeviceInfoInFile { get; set; }


        public bool LabelPrintingSpecificData { get; set; }
        public bool DataLoggingSpecificData { get; set; }

        public bool LabelPrintingIncludeUniqueIdOfDevice { get; set; }

        public bool LabelPrintingEnablePrinter { get; set; }

        public string LabelPrintingSelectedPrinter { get; set; }

        public bool LabelPrintingPrintAocCurrent { get; set; }

        public bool LabelPrintingPrintCustomField1 { get; set; }

        public bool LabelPrintingPrintCustomField2 { get; set; }

        public bool LabelPrintingPrintDate { get; set; }

        public bool LabelPrintingPrintDeviceUniqueId { get; set; }

        public bool LabelPrintingPrintVersion { get; set; }
        public bool LabelPrintingPrintQrCode { get; set; }

        public Bitmap LabelImage { get; set; }

        public bool CheckUniqueId { get; set; }


        public bool DisplayFeatures { get; set; }
        public ConfigurationResult ConfigurationResult { get; set; }


        public uint BatchSize { get; set; }

        public uint BatchProgress { get; set; }

        public List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        public string SelectedLanguage { get; set; }

        // This and DataLoggingReadDevicePropertiesEnabled both raise DataLoggingChanged with empty
        // arguments, so handlers cannot tell from the event which flag changed.
        public bool DataLoggingEnabled
        {
            get => _dataLoggingEnabled;
            set
            {
                _dataLoggingEnabled = value;
                InvokeDataLoggingChanged();
            }
        }

        public bool DataLoggingReadDevicePropertiesEnabled
        {
            get => _dataLoggingReadDevicePropertiesEnabled;
            set
            {
                _dataLoggingReadDevicePropertiesEnabled = value;
                InvokeDataLoggingChanged();
            }
        }

        public string DataLoggingFileLocation
        {
            get => _dataLoggingFileLocation;
            set
            {
                _dataLoggingFileLocation = value;
                InvokeDataLoggingFileLocationChanged();
            }
        }

        public DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency
        {
            get => _dataLoggingFileGenerationFrequency;
            set
            {
                _dataLoggingFileGenerationFrequency = value;
                InvokeDataLoggingFileGenerationFrequencyChanged();
            }
        }

        // Assigning any mode sets FirstTimeOrBatchCanceled to true, so in SingleShot mode its
        // getter returns true until the flag is cleared again.
        public DeviceConfigurationMode ConfigurationMode
        {
            get => _configurationMode;
            set
            {
                _configurationMode = value;
                FirstTimeOrBatchCanceled = true;
            }
        }

        public DeviceConfigurationType ConfigurationType { get; set; }

        // True for any non-empty FileLocation; whether the file exists is not checked.
        public bool FileIsSelected()
        {
            return !string.IsNullOrEmpty(FileLocation);
        }

        public bool? LunaTonePrerequisitesAreInstalled { get; set; }


        // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name; assigning
        // through CurrentStep makes StorageChangedEvent fire.
        public void SetCurrentStep(string step)
        {
            CurrentStep = (Step)Enum.Parse(typeof(Step), step);
        }


        // Like the helpers below, does nothing without subscribers and runs handlers synchronously
        // on the caller's thread, inside the property setter.
        private void InvokeStorageChanged()
        {
            StorageChangedEvent?.Invoke(this, new EventArgs());
        }

        private void InvokeCommunicationManagerChangedEvent()
        {
            CommunicationManagerChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void InvokeWorkflowConfigurationChanged()
        {
            WorkflowConfigurationChanged?.Invoke(this, new EventArgs());
        }

        private void InvokeLabelDataLocationChanged()
        {
            LabelDataLocationChanged?.Invoke(this, new EventArgs());
        }

        private void InvokeLabelPrintingChanged()
        {
            LabelPrintingChanged?.Invoke(this, new EventArgs());
        }

        private void InvokeBarcodeReadingChanged()
        {
            BarcodeReadingChanged?.Invoke(this, new EventArgs());
        }

        private void InvokeBarcodeReadingFeaturesFilesLocationChanged()
        {
            BarcodeReadingFeaturesFilesLocationChanged?.Invoke(this, new EventArgs());
        }

        private void InvokeDataLoggingChanged()
        {
            DataLoggingChanged?.Invoke(this, new EventArgs());
        }

        private void InvokeDataLoggingFileLocationChanged()
        {
            DataLoggingFileLocationChanged?.Invoke(this, new EventArgs());
        }

        private void InvokeDataLoggingFileGenerationFrequencyChanged()
        {
            DataLoggingFileGenerationFrequencyChanged?.Invoke(this, new EventArgs());
        }
    }
}
