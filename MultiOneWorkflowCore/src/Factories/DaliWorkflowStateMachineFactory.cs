/*
 * Builds the activity graph for a DALI device-programming workflow. GetStateMachine registers
 * every activity under a string id, and each transition names the id to go to on success, failure,
 * cancel, skip or retry. ModifyStateMachine must then run on the machine it returned: it adds the
 * optional activities, redirects edges and removes states according to the WorkflowStorage
 * settings. Its blocks run in order and later blocks can overwrite the edges that earlier ones
 * set. After a device has been touched, cancel and skip pass through a data-logging state before
 * leaving the device loop.
 */
using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using DaliCommunicationModule;
using DatabaseHandler;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using MultiOneWorkflowCore.Activity;
using Scheduler.Activity;
using Security.Activity;
using Traceability.Activity;

namespace MultiOneWorkflowCore.Factories
{
    internal class DaliWorkflowStateMachineFactory : IAbstractStateMachineFactory
    {
        /// <summary>
        /// Each constant is the key a state is stored under, and the same keys are used by
        /// AddTransition, ModifyTransition and RemoveActivity. Two constants with equal strings
        /// would therefore name one state. CHECK_IF_DEVICE_MATCHES_FILE and GENERATE_LABEL_IMAGE
        /// hold strings that differ from their constant names, and editing those strings changes
        /// the key itself.
        /// </summary>
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string OPEN_FILE = "OpenFile";
        protected const string ENTER_BATCH_SIZE = "EnterBatchSize";
        protected const string INITIALIZE_FIRST_TIME_COMMUNICATION = "InitializeFirstTimeCommunication";
        protected const string INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME = "InitializeCommunicationAfterFirstTime";
        protected const string WAIT_FOR_CONNECTED_DEVICE = "WaitForConnectedDevice";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        protected const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
        protected const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
        protected const string HANDLE_OWP = "HandleOemWriteProtection";
        protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
        protected const string TRACEABILITY = "Traceability";
        protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
        protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
        protected const string EXECUTE_SCHEDULE = "ExecuteSchedule";
        protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        protected const string ADD_SPECIFIC_LABEL_DATA = "AddSpecificLabelData";
        protected const string DONE_AND_CONNECT_NEXT_DEVICE = "DoneAndConnectNextDevice";
        protected const string STOP = "Stop";
        protected const string RESET_SHORTADDRESS = "ResetShortAddress";
        protected const string DALI_FACTORY_NEW = "DaliFactoryNew";
        protected const string BATCH_COMPLETED_GUARD = "BatchCompletedGuard";
        protected const string FINISH_BATCH = "FinishBatch";
        protected const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
        protected const string READ_FEATURE_DATA = "ReadFeatureData";
        protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
        protected const string CHECK_DEVICE_PRESENT = "CheckDevicePresent";
        protected const string DATA_LOGGING = "DataLogging";
        protected const string DATA_LOGGING_WAIT_FOR_DEVICE = "DataLoggingWaitForDevice";
        protected const string DATA_LOGGING_ON_CANCEL = "DataLoggingCancel";
        protected const string PRINTING = "Printing";
        protected const string IDENTICAL_DEVICE_COMPARISON = "IdenticalDeviceComparison";
        protected const string LOAD_SCHEDULE = "LoadSchedule";
        protected const string CHECK_SCHEDULE = "CheckSchedule";
        protected const string GENERATE_LABEL_IMAGE = "GenerateLabelData";
        protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
        protected const string VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE = "ValidateDirectPrinterAfterOpenFile";

        /// <summary>
        /// This is the OnCancel target of the setup and identification states, and the exit of
        /// DATA_LOGGING_ON_CANCEL, so by default a cancel returns to file selection. Because the
        /// property is virtual, a derived factory can redirect all of these cancels by overriding
        /// this one value.
        /// </summary>
        protected virtual string CancelTransition => OPEN_FILE;

        /// <inheritdoc />
        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            // A new machine is created on every call, so changes made by ModifyStateMachine affect
            // only the instance returned here.
            var stateMachine = new StateMachine();


            // The base path runs PrepareSystem, OpenFile, printer check, schedule load and check,
            // batch size, wait for device, communication, identification, feature conversion and
            // checks, OWP, access level, traceability, then write, verify and read, DALI reset,
            // label, print and data logging. A failure in any setup step goes to STOP.
            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = OPEN_FILE,
                OnFailure = STOP
            });
            
            stateMachine.AddTransition(OPEN_FILE, new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
                OnFailure = STOP,
                OnCancel = CancelTransition
            });

            // ValidateDirectPrinterActivity is registered twice, here and before printing, each
            // time as a separate instance under its own id. Skip continues as if the check had
            // passed, and retry repeats the same check.
            stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
                new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = LOAD_SCHEDULE,
                    OnFailure = STOP,
                    OnCancel = CancelTransition,
                    OnSkip = LOAD_SCHEDULE,
                    OnRetry = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE
                });

            stateMachine.AddTransition(LOAD_SCHEDULE, new Transition(new LoadScheduleFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHECK_SCHEDULE,
                OnFailure = STOP,
                OnCancel = CancelTransition
            });

            stateMachine.AddTransition(CHECK_SCHEDULE, new Transition(new CheckSchedulerActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ENTER_BATCH_SIZE,
                OnFailure = STOP,
                OnCancel = CancelTransition
            });

            // This state has no OnFailure edge, and retry asks again. Outside batch mode
            // ModifyStateMachine removes the state and points CHECK_SCHEDULE elsewhere.
            stateMachine.AddTransition(ENTER_BATCH_SIZE, new Transition(new ConfigureBatchActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_CONNECTED_DEVICE,
                OnCancel = CancelTransition,
                OnRetry = ENTER_BATCH_SIZE
            });

            // Only success and cancel are wired here. This is also where the skip paths of the
            // device-writing states return, through DATA_LOGGING_WAIT_FOR_DEVICE.
            stateMachine.AddTransition(WAIT_FOR_CONNECTED_DEVICE, new Transition(new WaitForConnectedDeviceActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_FIRST_TIME_COMMUNICATION,
                OnCancel = CancelTransition
            });

            // This is the full-identification entry for a device. ModifyStateMachine may add
            // INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME, which uses the same activity type but
            // jumps directly to CONVERT_FEATURE_DATA.
            stateMachine.AddTransition(INITIALIZE_FIRST_TIME_COMMUNICATION, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnCancel = CancelTransition,
                OnFailure = STOP
            });

            // This is the only activity that receives ignoreWarnings and the Dali application
            // profile.
            stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.Dali))
            {
                OnSuccess = GET_DEVICE_PROPERTIES,
                OnFailure = STOP,
                OnCancel = CancelTransition,
                OnRetry = IDENTIFY_DEVICE
            });

            // This activity receives a literal false in place of waitForUserInput, so the caller's
            // flag is not passed to it.
            stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, false))
            {
                OnSuccess = IDENTICAL_DEVICE_COMPARISON,
                OnCancel = CancelTransition,
                OnFailure = STOP
            });

            // From here through HANDLE_OWP, retry goes back to WAIT_FOR_CONNECTED_DEVICE. A
            // mismatch therefore restarts with a newly connected device rather than repeating the
            // step.
            stateMachine.AddTransition(IDENTICAL_DEVICE_COMPARISON, new Transition(new IdenticalDeviceComparisonActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CONVERT_FEATURE_DATA,
                OnCancel = CancelTransition,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_CONNECTED_DEVICE
            });

            stateMachine.AddTransition(CONVERT_FEATURE_DATA, new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
                OnCancel = CancelTransition,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_CONNECTED_DEVICE
            });

            stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE, new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = HANDLE_OWP,
                OnFailure = STOP,
                OnCancel = CancelTransition,
                OnRetry = WAIT_FOR_CONNECTED_DEVICE
            });

            stateMachine.AddTransition(HANDLE_OWP, new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = SET_ACCESS_LEVEL,
                OnCancel = CancelTransition,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_CONNECTED_DEVICE,
            });

            // Only success and cancel are wired, with no failure, skip or retry edge.
            stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = TRACEABILITY,
                OnCancel = CancelTransition,
            });

            // From this state on, cancel goes through DATA_LOGGING_ON_CANCEL and skip goes through
            // DATA_LOGGING_WAIT_FOR_DEVICE. The device is therefore passed to a data-logging
            // activity before the workflow leaves the loop or waits for the next device.
            stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WRITE_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = TRACEABILITY
            });

            stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VERIFY_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = WRITE_FEATURE_DATA
            });

            // Retry here goes back to CONVERT_FEATURE_DATA rather than repeating verification. A
            // failed verify therefore repeats conversion, the match check, OWP, access level,
            // traceability and the write.
            stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = READ_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = CONVERT_FEATURE_DATA,
            });

            // When a scheduler file is configured, ModifyStateMachine inserts EXECUTE_SCHEDULE
            // between this state and RESET_SHORTADDRESS.
            stateMachine.AddTransition(READ_FEATURE_DATA, new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_SHORTADDRESS,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = READ_FEATURE_DATA,
            });

            stateMachine.AddTransition(RESET_SHORTADDRESS, new Transition(new ResetShortAddressActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DALI_FACTORY_NEW,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = RESET_SHORTADDRESS,
            });

            // Only success and failure are wired, so this state has no cancel or skip route into
            // data logging.
            stateMachine.AddTransition(DALI_FACTORY_NEW, new Transition(new DaliFactoryNewActivity(workflowStorage,waitForUserInput))
            {
                OnSuccess = RESET_ACCESS_LEVEL,
                OnFailure = STOP
            });

            // Success is the only edge of this state.
            stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
            });

            // This state has no OnFailure edge. Skip goes directly to DATA_LOGGING, bypassing
            // label export, image and printing. Retry re-initializes communication, and
            // ModifyStateMachine can redirect that retry to the after-first-time entry.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = INITIALIZE_FIRST_TIME_COMMUNICATION
            });

            // Skipping the label export still continues to label image generation.
            stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA, new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_LABEL_IMAGE,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = GENERATE_LABEL_IMAGE,
                OnRetry = GENERATE_AND_EXPORT_LABEL_DATA
            });

            // Unlike its neighbours, this state has no OnSkip edge.
            stateMachine.AddTransition(GENERATE_LABEL_IMAGE, new Transition(new GenerateLabelImageActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnRetry  = GENERATE_LABEL_IMAGE
            });

            stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
                new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = PRINTING,
                    OnFailure = STOP,
                    OnCancel = DATA_LOGGING_ON_CANCEL,
                    OnSkip = PRINTING,
                    OnRetry = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING
                });

            stateMachine.AddTransition(PRINTING, new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DATA_LOGGING,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = PRINTING
            });

            // This state has no failure or cancel edge, so logging cannot stop the run. In batch
            // mode success and skip go to the batch guard, and in other modes ModifyStateMachine
            // redirects both to DONE_AND_CONNECT_NEXT_DEVICE.
            stateMachine.AddTransition(DATA_LOGGING, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = BATCH_COMPLETED_GUARD,
                OnSkip = BATCH_COMPLETED_GUARD,
                OnRetry = DATA_LOGGING
            });

            // Here failure is the "batch not yet complete" branch rather than an error: success
            // finishes the batch, and failure continues with the next device.
            stateMachine.AddTransition(BATCH_COMPLETED_GUARD, new Transition(new BatchCompleteGuardActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINISH_BATCH,
                OnFailure = DONE_AND_CONNECT_NEXT_DEVICE
            });

            // After the next device is connected, the workflow loops back into communication.
            // ModifyStateMachine may change this target to a shorter entry point.
            stateMachine.AddTransition(DONE_AND_CONNECT_NEXT_DEVICE, new Transition(new DoneAndConnectNextDeviceActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_FIRST_TIME_COMMUNICATION,
                OnCancel = CancelTransition
            });

            // A finished batch goes back to OPEN_FILE to start a new one.
            stateMachine.AddTransition(FINISH_BATCH, new Transition(new FinishBatchActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = OPEN_FILE
            });

            // STOP has no outgoing edges. Below it is set as both the only final state and the
            // shutdown state.
            stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            // extra needed for logging selected dali devices
            stateMachine.AddTransition(DATA_LOGGING_ON_CANCEL, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CancelTransition,
                OnSkip = CancelTransition,
                OnRetry = DATA_LOGGING_ON_CANCEL
            });

            // DATA_LOGGING, DATA_LOGGING_ON_CANCEL and this state each build their own
            // DataLoggingActivity. They differ only in where they lead next: to the batch guard,
            // to CancelTransition, or back to waiting for a device.
            stateMachine.AddTransition(DATA_LOGGING_WAIT_FOR_DEVICE, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_CONNECTED_DEVICE,
                OnSkip = WAIT_FOR_CONNECTED_DEVICE,
                OnRetry = DATA_LOGGING_WAIT_FOR_DEVICE
            });

            // Execution begins at PREPARE_SYSTEM. Reaching STOP ends the run, and STOP is also the
            // state used for shutdown.
            stateMachine.StartActivityId = PREPARE_SYSTEM;
            stateMachine.FinalActivitiesIds = new List<string> {STOP};
            stateMachine.ShutdownActivityId = STOP;

            return stateMachine;
        }

        /// <inheritdoc />
        public virtual void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            // Build specific transitions
            if (!string.IsNullOrEmpty(workflowStorage.SchedulerFileLocation) || !string.IsNullOrEmpty(workflowStorage.SingleShotSchedulerFileLocation))
            {
                // This state is added when either the normal or the single-shot scheduler file
                // location is non-empty.
                stateMachine.AddTransition(EXECUTE_SCHEDULE, new Transition(new ExecuteScheduleActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = RESET_SHORTADDRESS,
                    OnFailure = STOP,
                    OnCancel = DATA_LOGGING_ON_CANCEL,
                    OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                    OnRetry = EXECUTE_SCHEDULE,
                });
                // Read then leads into the schedule, and the schedule continues to
                // RESET_SHORTADDRESS, so the schedule runs after the feature data is read back.
                stateMachine.ModifyTransition(READ_FEATURE_DATA, TransitionType.OnSuccess, EXECUTE_SCHEDULE);
            }

            // When neither IdentifyAlways nor CheckDevicePresent is set, only the first device
            // goes through identification, properties and comparison. Every later device enters
            // through this shorter path, straight to conversion.
            if (!workflowStorage.WorkflowConfiguration.IdentifyAlways && !workflowStorage.WorkflowConfiguration.CheckDevicePresent)
            {
                stateMachine.AddTransition(INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CONVERT_FEATURE_DATA,
                    OnCancel = CancelTransition,
                    OnFailure = STOP
                });

                // Both the next-device loop and the finalize retry use the short entry point. The
                // data-logging block at the end can point them back to the full path.
                stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME);
                stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnRetry, INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME);
            }

            // In present-check mode, without IdentifyAlways or WriteAndVerify, later devices are
            // only checked for presence and then go straight to HANDLE_OWP. That skips conversion
            // and the file-match check, reusing the data from the first device.
            if (workflowStorage.WorkflowConfiguration.CheckDevicePresent && !workflowStorage.WorkflowConfiguration.IdentifyAlways && !workflowStorage.WorkflowConfiguration.WriteAndVerify)
            {
                // A failure here loops back to the same check, so the flow waits on this state
                // until a device is present or the user cancels.
                stateMachine.AddTransition(CHECK_DEVICE_PRESENT,
                    new Transition(new CheckIfDevicePresentActivity(workflowStorage, waitForUserInput))
                    {
                        OnSuccess = HANDLE_OWP,
                        OnCancel = CancelTransition,
                        OnFailure = CHECK_DEVICE_PRESENT,
                        OnRetry = CHECK_DEVICE_PRESENT
                    });

                stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, CHECK_DEVICE_PRESENT);
            }

            // Add ADD_SPECIFIC_LABEL_DATA activity if necessary
            if (ShowAddSpecificLabelDataActivity(workflowStorage))
            {
                // The success target depends on the mode. In batch mode the flow goes on to enter
                // the batch size; otherwise it waits for a device. In both cases the label data is
                // entered before the device loop starts.
                stateMachine.AddTransition(ADD_SPECIFIC_LABEL_DATA, new Transition(new AddSpecificLabelDataActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = workflowStorage.ConfigurationMode == DeviceConfigurationMode.BatchSize ? ENTER_BATCH_SIZE : WAIT_FOR_CONNECTED_DEVICE,
                    OnCancel = CancelTransition
                });

                // set success transition from CHECK_SCHEDULER to ADD_SPECIFIC_LABEL_DATA
                stateMachine.ModifyTransition(CHECK_SCHEDULE, TransitionType.OnSuccess, ADD_SPECIFIC_LABEL_DATA);
            }
            else if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.BatchSize)
            {
                // set success transition from CHECK_SCHEDULER to WAIT_FOR_CONNECTED_DEVICE
                stateMachine.ModifyTransition(CHECK_SCHEDULE, TransitionType.OnSuccess, WAIT_FOR_CONNECTED_DEVICE);
            }

            // Remove Batch Size specific activities if configuration mode is not Batch Size
            if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.BatchSize)
            {
                // Outside batch mode each logged device goes directly to the next device. The
                // edges into ENTER_BATCH_SIZE, BATCH_COMPLETED_GUARD and FINISH_BATCH were
                // redirected above or here before those states are removed.
                stateMachine.ModifyTransition(DATA_LOGGING, TransitionType.OnSuccess, DONE_AND_CONNECT_NEXT_DEVICE);
                stateMachine.ModifyTransition(DATA_LOGGING, TransitionType.OnSkip, DONE_AND_CONNECT_NEXT_DEVICE);
                stateMachine.RemoveActivity(ENTER_BATCH_SIZE);
                stateMachine.RemoveActivity(BATCH_COMPLETED_GUARD);
                stateMachine.RemoveActivity(FINISH_BATCH);

                if (workflowStorage.WorkflowConfiguration.IdentifyAlways)
                {
                    // This is the same target GetStateMachine set, because neither earlier block
                    // runs when IdentifyAlways is true. Every device therefore goes through full
                    // identification.
                    stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, INITIALIZE_FIRST_TIME_COMMUNICATION);
                }
            }

            // If CommandValue 135 is enabled, skip the CheckDevicePresent command. (We already have the LampFailures set.)
            if (workflowStorage.DataLoggingEnabled &&
                workflowStorage.DataLoggingReadDevicePropertiesEnabled &&
                !workflowStorage.WorkflowConfiguration.IdentifyAlways)
            {
                // Only CheckDevicePresent is skipped. 
                if (workflowStorage.WorkflowConfiguration.CheckDevicePresent)
                {
                    // This block runs last, so it overrides earlier choices of entry point.
                    // Example: with IdentifyAlways and CheckDevicePresent false and both logging
                    // flags true, the block at 340 points DONE_AND_CONNECT_NEXT_DEVICE and the
                    // finalize retry at the short entry. The else branch then removes that entry
                    // and restores INITIALIZE_FIRST_TIME_COMMUNICATION, so every device again runs
                    // GET_DEVICE_PROPERTIES.
                    stateMachine.RemoveActivity(CHECK_DEVICE_PRESENT);
                    // DoneAndConnect should always start at InitializeComm when IdentifyAlways is false.
                    stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, INITIALIZE_FIRST_TIME_COMMUNICATION);
                }
                else
                {
                    stateMachine.RemoveActivity(INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME);
                    stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, INITIALIZE_FIRST_TIME_COMMUNICATION);
                    stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnRetry, INITIALIZE_FIRST_TIME_COMMUNICATION);                    
                }
            }

            // An empty or null SelectedLanguage falls back to the invariant culture. Otherwise
            // CreateSpecificCulture turns a neutral name such as "de" into a specific culture.
            stateMachine.CurrentCultureInfo = !String.IsNullOrEmpty(workflowStorage.SelectedLanguage) ? System.Globalization.CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage) : System.Globalization.CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Checks if the ADD_SPECIFIC_LABEL activity should be shown.
        /// </summary>
        /// <param name="workflowStorage"></param>
        /// <returns></returns>
        private bool ShowAddSpecificLabelDataActivity(WorkflowStorage workflowStorage)
        {
            // show activity if label or logging specific data fields should be configured
            return workflowStorage.LabelDataEnabled &&
                      workflowStorage.LabelPrintingSpecificData ||
                   (workflowStorage.LabelPrintingEnablePrinter &&
                    (workflowStorage.LabelPrintingPrintCustomField1 || 
                     workflowStorage.LabelPrintingPrintCustomField2)) ||
                   (workflowStorage.DataLoggingEnabled &&
                     workflowStorage.DataLoggingSpecificData);
        }
    }
}
