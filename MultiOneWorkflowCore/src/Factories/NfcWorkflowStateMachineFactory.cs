/*
 * Builds the state machine for configuring NFC devices. Each state id maps to an activity plus the
 * state ids to go to on success, failure, cancel, skip or retry, and all activities share one
 * WorkflowStorage through which they pass data. The main path runs from system preparation and
 * file opening, through device detection, identification, checks and access level, to writing,
 * verifying and reading features, then label export, printing and data logging. It then loops back
 * for the next device or, once a batch is complete, returns to opening a file. GetStateMachine
 * must run first; ModifyStateMachine then rewires or removes states by id to suit the label and
 * configuration settings.
 */
using System.Collections.Generic;
using Activities;
using ActivitiesExecutor;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using MultiOneWorkflowCore.Activity;
using Security.Activity;
using CommLayerInterface;
using Traceability.Activity;
using DatabaseHandler;

namespace MultiOneWorkflowCore.Factories
{
    internal class NfcWorkflowStateMachineFactory : IAbstractStateMachineFactory
    {
        /// <summary>
        /// Each value is the id of one state. Transitions name their targets by these strings, and
        /// ModifyStateMachine finds states by the same strings.
        /// </summary>
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string OPEN_FILE = "OpenFile";
        protected const string ENTER_BATCH_SIZE = "EnterBatchSize";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string WAIT_FOR_DEVICE_PRESENT = "WaitForDevicePresent";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        protected const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
        protected const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
        protected const string HANDLE_OWP = "HandleOemWriteProtection";
        protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
        protected const string TRACEABILITY = "Traceability";
        protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
        protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
        protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        protected const string ADD_SPECIFIC_LABEL_DATA = "AddSpecificLabelData";
        protected const string DONE_AND_WAIT_FOR_DEVICE_LEAVE = "DoneAndWaitForDeviceLeave";
        protected const string STOP = "Stop";
        protected const string BATCH_COMPLETED_GUARD = "BatchCompletedGuard";
        protected const string FINISH_BATCH = "FinishBatch";
        protected const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
        protected const string READ_FEATURE_DATA = "ReadFeatureData";
        protected const string ECOFACTORYLINK = "ECOFactorylink";
        protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
        protected const string UNIQUE_ID_CHECK = "UniqueIdCheck";
        protected const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
        protected const string DATA_LOGGING = "DataLogging";
        protected const string DATA_LOGGING_FAIL_ON_CANCEL = "DataLoggingFailOnCancel";
        protected const string DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE = "DataLoggingFailWaitForDeviceLeave";
        protected const string PRINTING = "Printing";
        protected const string GENERATE_LABEL_IMAGE = "GenerateLabelData";
        protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
        protected const string VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE = "ValidateDirectPrinterAfterOpenFile";

        /// <summary>
        /// Target of every cancel in the early states and the exit after cancel logging. It returns
        /// to file opening, and being virtual lets a derived factory redirect all of those cancels
        /// at once.
        /// </summary>
        protected virtual string CancelTransition
        {
            get { return OPEN_FILE; }
        }

        /// <summary>
        /// Builds the full batch-mode graph with one transition per state id. waitForUserInput goes
        /// to every activity except device properties, and ignoreWarnings goes only to
        /// identification. Outcomes that a transition does not list get no target here.
        /// </summary>
        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            StateMachine stateMachine = new StateMachine();



            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = OPEN_FILE,
                OnFailure = STOP
            });

            // Failure stops the workflow. Cancel here also uses CancelTransition, which by default
            // re-enters this same state.
            stateMachine.AddTransition(OPEN_FILE, new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
                OnFailure = STOP,
                OnCancel = CancelTransition
            });

            // Validation failures are retried in place, while a skip continues as if validation
            // had passed.
            stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ENTER_BATCH_SIZE,
                OnFailure = STOP,
                OnCancel = CancelTransition,
                OnSkip = ENTER_BATCH_SIZE,
                OnRetry = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE
            });

            // Batch size entry has no failure target, and a retry re-runs this state.
            stateMachine.AddTransition(ENTER_BATCH_SIZE, new Transition(new ConfigureBatchActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_DEVICE_PRESENT,
                OnCancel = CancelTransition,
                OnRetry = ENTER_BATCH_SIZE
            });

            // The loop entry for each device. Retries in later device steps come back here, so
            // detection and communication setup run again before the device is handled.
            stateMachine.AddTransition(WAIT_FOR_DEVICE_PRESENT, new Transition(new WaitForDeviceActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_COMMUNICATION,
                OnCancel = CancelTransition,
            });

            stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnCancel = CancelTransition,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_DEVICE_PRESENT
            });

            stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.WorkflowGui))
            {
                OnSuccess = GET_DEVICE_PROPERTIES,
                OnFailure = STOP,
                OnCancel = CancelTransition,
                OnRetry = WAIT_FOR_DEVICE_PRESENT
            });

            // Unlike the other activities, this one is constructed with false instead of the
            // caller's waitForUserInput.
            stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, false))
            {
                OnSuccess = UNIQUE_ID_CHECK,
                OnCancel = CancelTransition,
                OnFailure = STOP
            });

            stateMachine.AddTransition(UNIQUE_ID_CHECK, new Transition(new UniqueIdCheckActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CONVERT_FEATURE_DATA,
                OnCancel = CancelTransition,
                OnRetry = WAIT_FOR_DEVICE_PRESENT,
                OnFailure = STOP
            });

            stateMachine.AddTransition(CONVERT_FEATURE_DATA, new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
                OnCancel = CancelTransition,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_DEVICE_PRESENT
            });

            stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE, new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = HANDLE_OWP,
                OnCancel = CancelTransition,
                OnRetry = WAIT_FOR_DEVICE_PRESENT,
                OnFailure = STOP
            });

            stateMachine.AddTransition(HANDLE_OWP, new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = SET_ACCESS_LEVEL,
                OnCancel = CancelTransition,
                OnRetry = WAIT_FOR_DEVICE_PRESENT,
                OnFailure = STOP
            });

            stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = TRACEABILITY,
                OnCancel = CancelTransition
            });

            // From traceability onward, a cancel goes through DATA_LOGGING_FAIL_ON_CANCEL and a
            // skip through DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE, so the device's result is logged
            // before the workflow leaves the normal path. The earlier states cancel straight to
            // CancelTransition without logging.
            stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = SET_FEATURE_WRITE_FLAGS,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = TRACEABILITY,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE
            });

            stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS, new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WRITE_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = SET_FEATURE_WRITE_FLAGS,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE
            });

            // Write and verify retry from device detection rather than in place, so the device is
            // found and communication set up again before writing.
            stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VERIFY_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = WAIT_FOR_DEVICE_PRESENT,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE
            });

            stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = READ_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = WAIT_FOR_DEVICE_PRESENT,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            });

            stateMachine.AddTransition(READ_FEATURE_DATA, new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_ACCESS_LEVEL,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = READ_FEATURE_DATA,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE
            });

            stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION
            });

            // A retry re-initializes communication without waiting for the device again. A skip
            // jumps straight to normal data logging, bypassing the factory-link export, labels and
            // printing.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ECOFACTORYLINK,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = INITIALIZE_COMMUNICATION
            });

            stateMachine.AddTransition(ECOFACTORYLINK, new Transition(new EcoFactorylinkInputExporterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
                OnRetry = ECOFACTORYLINK,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            });

            // Skipping label export still goes on to generate the label image.
            stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA, new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_LABEL_IMAGE,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = GENERATE_AND_EXPORT_LABEL_DATA,
                OnSkip = GENERATE_LABEL_IMAGE
            });

            stateMachine.AddTransition(GENERATE_LABEL_IMAGE, new Transition(new GenerateLabelImageActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = GENERATE_LABEL_IMAGE
            });

            stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = PRINTING,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
                OnSkip = PRINTING
            });

            stateMachine.AddTransition(PRINTING, new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DATA_LOGGING,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = PRINTING,
                OnSkip = DATA_LOGGING
            });

            // Both success and skip lead to the batch guard, so the batch check runs even when
            // logging is skipped.
            stateMachine.AddTransition(DATA_LOGGING, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = BATCH_COMPLETED_GUARD,
                OnSkip = BATCH_COMPLETED_GUARD,
                OnRetry = DATA_LOGGING
            });

            // If the stored progress is 1 with a batch size of 3, the guard fails and the workflow
            // waits for the device to leave and then for the next device. At 3 of 3 it succeeds
            // and finishes the batch.
            stateMachine.AddTransition(BATCH_COMPLETED_GUARD, new Transition(new BatchCompleteGuardActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINISH_BATCH,
                OnFailure = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
            });

            stateMachine.AddTransition(DONE_AND_WAIT_FOR_DEVICE_LEAVE, new Transition(new DoneAndWaitForDeviceLeaveActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_DEVICE_PRESENT,
                OnCancel = CancelTransition
            });

            // Finishing a batch always leads back to OPEN_FILE, so the next batch starts again
            // from file opening.
            stateMachine.AddTransition(FINISH_BATCH, new Transition(new FinishBatchActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = OPEN_FILE
            });

            stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            // Extra states - Special case when user cancels the program
            stateMachine.AddTransition(DATA_LOGGING_FAIL_ON_CANCEL, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CancelTransition,
                OnSkip = CancelTransition,
                OnRetry = DATA_LOGGING_FAIL_ON_CANCEL
            });

            // A separate DataLoggingActivity instance over the same storage. The two extra logging
            // states differ from DATA_LOGGING only in where they go next: this one goes to waiting
            // for the device to leave, and the cancel one goes to CancelTransition.
            stateMachine.AddTransition(DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
                OnSkip = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
                OnRetry = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE
            });

            // Execution starts at system preparation. STOP, which maps no outcomes, is both the
            // only final state and the shutdown state.
            stateMachine.StartActivityId = PREPARE_SYSTEM;
            stateMachine.FinalActivitiesIds = new List<string> { STOP };
            stateMachine.ShutdownActivityId = STOP;

            return stateMachine;
        }

        /// <summary>
        /// Adapts the graph built by GetStateMachine to the stored settings, so it must run on a
        /// machine returned by that method. It only adds, rewires or removes states by id and sets
        /// the culture.
        /// </summary>
        public virtual void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            // When extra label or logging data is needed, ADD_SPECIFIC_LABEL_DATA is inserted
            // after printer validation. Its success goes to batch size entry in batch mode, and
            // straight to device waiting otherwise.
            if (ShowAddSpecificLabelDataActivity(workflowStorage))
            {
                stateMachine.AddTransition(ADD_SPECIFIC_LABEL_DATA, new Transition(new AddSpecificLabelDataActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = workflowStorage.ConfigurationMode == DeviceConfigurationMode.BatchSize ? ENTER_BATCH_SIZE : WAIT_FOR_DEVICE_PRESENT,
                    OnCancel = CancelTransition
                });

                stateMachine.ModifyTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, TransitionType.OnSuccess, ADD_SPECIFIC_LABEL_DATA);
                stateMachine.ModifyTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, TransitionType.OnSkip, ADD_SPECIFIC_LABEL_DATA);
            }
            else if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.BatchSize)
            {
                stateMachine.ModifyTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, TransitionType.OnSuccess, WAIT_FOR_DEVICE_PRESENT);
                stateMachine.ModifyTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, TransitionType.OnSkip, WAIT_FOR_DEVICE_PRESENT);
            }

            // Outside batch mode, each device ends at waiting for it to leave. The redirects above
            // and here leave no transition pointing at the three batch states before they are
            // removed.
            if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.BatchSize)
            {
                stateMachine.ModifyTransition(DATA_LOGGING, TransitionType.OnSuccess, DONE_AND_WAIT_FOR_DEVICE_LEAVE);
                stateMachine.ModifyTransition(DATA_LOGGING, TransitionType.OnSkip, DONE_AND_WAIT_FOR_DEVICE_LEAVE);
                stateMachine.RemoveActivity(ENTER_BATCH_SIZE);
                stateMachine.RemoveActivity(BATCH_COMPLETED_GUARD);
                stateMachine.RemoveActivity(FINISH_BATCH);
            }

            // The language is fix because when we initialize the statemachine there is no connection with the device in order to know the language
            stateMachine.CurrentCultureInfo = !string.IsNullOrEmpty(workflowStorage.SelectedLanguage) ? System.Globalization.CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage) : System.Globalization.CultureInfo.InvariantCulture;
        }
        /// <summary>
        /// True when any of three settings needs per-run input: label data with specific data, a
        /// printer printing either custom field, or data logging with specific data. Because
        /// &amp;&amp; binds before ||, an enabled printer with only CustomField2 printing is enough
        /// on its own.
        /// </summary>
        private bool ShowAddSpecificLabelDataActivity(WorkflowStorage workflowStorage)
        {
            return workflowStorage.LabelDataEnabled && workflowStorage.LabelPrintingSpecificData
                || workflowStorage.LabelPrintingEnablePrinter && (workflowStorage.LabelPrintingPrintCustomField1 || workflowStorage.LabelPrintingPrintCustomField2)
                || workflowStorage.DataLoggingEnabled && workflowStorage.DataLoggingSpecificData;
        }
    }
}
