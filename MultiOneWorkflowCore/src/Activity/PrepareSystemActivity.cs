/*
 * Prepares a run in three stages, and any failing stage ends it. First, when a workflow file is
 * used, it is loaded and validated. Next, when printing is enabled, the printer tool must exist.
 * Last, unless the protocol is None, the communication manager on the content is replaced by a
 * newly opened one. Every failure goes through Fail, which logs the message, stores the step name
 * and message for the GUI, and fails the activity. Only a run that passes all stages gets the
 * Success exit code.
 */
using System;
using System.IO;
using Activities;
using CommLayer;
using CommLayerInterface;
using Languages.Resources;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Reads and validates the workflow settings file, checks the printer tool when printing is
    /// enabled, and opens the communication for the selected protocol.
    /// </summary>
    public class PrepareSystemActivity : Activities.Activity
    {
        readonly IPrepareSystemActivityContent _activityContent;

        public PrepareSystemActivity(IPrepareSystemActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.PrepareSystemActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(PrepareSystemActivityStep.PrepareSystem.ToString());
            // When LoadWorkflowConfiguration returns false it has already failed the activity, so
            // only a return is left to do here.
            if (_activityContent.UseWorkflowConfigFile && !LoadWorkflowConfiguration())
            {
                return;
            }

            if (_activityContent.LabelPrintingEnablePrinter && !LabelPrinters.ValidateMultiOnePrinterExecutableExistence())
            {
                Fail(PrepareSystemActivityStep.PrinterModuleError, MultiOneWorkflowCore.Strings.PrepareSystemActivity_PrinterToolNotFound);
                return;
            }

            _activityContent.SetCurrentStep(PrepareSystemActivityStep.ProtocolSettings.ToString());
            if (_activityContent.CommunicationType != CommType.None)
            {
                // The previous manager, if any, is closed first. The new one is stored only after
                // Open succeeds, so a failed open leaves the old, closed manager on the content.
                // Only an IOException becomes the system error; other exceptions from creating or
                // opening the manager leave this method.
                try
                {
                    _activityContent.CommunicationManager?.Close();
                    var communicationManager = new CommunicationManager(_activityContent.CommunicationType, _activityContent.SelectedInterface, _activityContent.SelectedPort);
                    communicationManager.Open();
                    _activityContent.CommunicationManager = communicationManager;
                }
                catch (IOException)
                {
                    Fail(PrepareSystemActivityStep.SystemError, ComponentStrings.DeviceLayer_Activity_InitializeCommunicationActivity_Failure);
                    return;
                }
            }

            _activityContent.LastExitCode = ExitCode.Success;
            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// Parses the workflow settings file for the selected protocol into the workflow
        /// configuration and validates it; false, with the error shown, when that fails.
        /// </summary>
        private bool LoadWorkflowConfiguration()
        {
            var parser = new WorkflowFileParser();
            // Parser and argument errors become a config file error carrying the exception's own
            // message; any other exception propagates out of the activity.
            try
            {
                parser.ParseWorkflowFile(_activityContent.WorkflowConfigurationFileLocation, _activityContent.CommunicationType);
            }
            catch (Exception exception) when (exception is WorkflowFileParserException || exception is ArgumentException)
            {
                Fail(PrepareSystemActivityStep.ConfigFileError, exception.Message);
                return false;
            }

            // A file that parses but lacks mandatory fields fails with a message naming the file
            // location.
            if (!parser.AllMandatoryFieldsProvided)
            {
                Fail(PrepareSystemActivityStep.ConfigFileError, string.Format(MultiOneWorkflowCore.Strings.PrepareSystemActivity_WorkflowFileIncomplete, _activityContent.WorkflowConfigurationFileLocation));
                return false;
            }

            // An existing configuration object is updated in place rather than replaced.
            // IgnoreWarnings is not taken from the parser here, and IsValid and ErrorMessage are
            // left to the validator below.
            WorkflowConfiguration configuration = _activityContent.WorkflowConfiguration ?? new WorkflowConfiguration();
            configuration.WriteAndVerify = parser.WriteAndVerify;
            configuration.IdentifyAlways = parser.IdentifyAlways;
            configuration.MultipleDeviceConfiguring = parser.MultipleDeviceConfiguring;
            configuration.CommissionAll = parser.CommissionAll;
            configuration.CheckDeviceModel = parser.CheckDeviceModel;
            configuration.DaliFactoryNew = parser.DaliFactoryNew;
            configuration.EcoFactoryLinkEnabled = parser.EcoFactoryLinkEnabled;
            configuration.EcoFactoryLinkOutputLocation = parser.EcoFactoryLinkOutputLocation;
            configuration.CheckDevicePresent = parser.CheckDevicePresent;
            _activityContent.WorkflowConfiguration = configuration;

            // The validator for the protocol records its verdict in IsValid and ErrorMessage; the
            // DALI and NFC validators set both, while the null one leaves them as they were. The
            // configuration is already stored on the content, so it stays there even when invalid.
            WorkflowFileValidatorStrategy.GetWorkflowFileValidator(_activityContent.CommunicationType).ValidateWorkflowFileForProtocol(configuration);
            if (!configuration.IsValid)
            {
                Fail(PrepareSystemActivityStep.ConfigFileError, configuration.ErrorMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Logs the message, stores the step name and message as a pair for the GUI, then fails the
        /// activity; every caller returns right after it.
        /// </summary>
        private void Fail(PrepareSystemActivityStep step, string message)
        {
            InvokeLoggableEvent(message);
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(step.ToString(), message);
            InvokeFailure();
        }
    }
}
