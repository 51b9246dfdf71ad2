/*
 * Builds the DALI command-line workflow as a StateMachine of named activities, all constructed
 * with the same WorkflowStorage instance passed to GetStateMachine. Each activity is registered
 * under a string key, and its OnSuccess and OnFailure names link it into one linear success path
 * that runs from PREPARE_SYSTEM to STOP. Steps before traceability route a failure straight to
 * STOP. Steps from traceability onward route a failure to a separate data-logging activity, which
 * then also ends at STOP. ModifyStateMachine satisfies the factory interface but leaves the
 * machine untouched.
 */
using Activities;
using DatabaseHandler;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Traceability.Activity;
using ActivitiesExecutor;

    namespace MultiOneWorkflowCore.Factories
    {
        /// <summary>
        /// Factory class responsible for creating state machines for the DALI-2 CLI operations.
        /// </summary>
        public class DaliCliStateMachineFactory : IAbstractStateMachineFactory
        {
            #region Transition Definitions Constants

            /// <summary>
            /// Each constant is both the key passed to AddTransition and the OnSuccess or OnFailure
            /// target that names that step, so both sides always agree. Each of these 23 values is
            /// registered by exactly one AddTransition call in GetStateMachine. This is the entry
            /// step, and it is also assigned as StartActivityId.
            /// </summary>
            private const string PREPARE_SYSTEM = "PrepareSystem";
            /// <summary>
            /// OpenFile is reached only when PrepareSystem succeeds. Like every step up to
            /// SetAccessLevel, a failure here goes directly to STOP, so no session data is logged.
            /// </summary>
            private const string OPEN_FILE = "OpenFile";
            /// <summary>
            /// Communication is opened here, right after the file, and closed at
            /// FINALIZE_COMMUNICATION near the end of the success path. Every failure route between
            /// the two leads to STOP, either directly or through DATA_LOGGING_FAIL, so finalization
            /// runs only on the success path.
            /// </summary>
            private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
            /// <summary>
            /// IdentifyDevice is the only activity given ignoreWarnings, and it also receives
            /// ApplicationProfile.Dali. On success it hands over to GET_DEVICE_PROPERTIES.
            /// </summary>
            private const string IDENTIFY_DEVICE = "IdentifyDevice";
            /// <summary>
            /// Conversion runs after IdenticalDeviceComparison and before the device/file match
            /// check, so the check works on the converted feature data.
            /// </summary>
            private const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
            /// <summary>
            /// The string value differs from the constant's name. Only the value is used as the
            /// key, and CheckIfDeviceMatchesFileActivity is the activity registered under it.
            /// </summary>
            private const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
            /// <summary>
            /// SetAccessLevel sits between the last read-only check and the first write. A failure
            /// reported by the steps before it ends at STOP without logging.
            /// </summary>
            private const string SET_ACCESS_LEVEL = "SetAccessLevel";
            /// <summary>
            /// Traceability is the first step whose failure is routed to DATA_LOGGING_FAIL instead
            /// of STOP. The same routing holds for every step after it up to
            /// GenerateAndExportLabelData.
            /// </summary>
            private const string TRACEABILITY = "Traceability";
            /// <summary>
            /// Feature data is written, then verified, then read back, in that order. Each of the
            /// three sends a failure to DATA_LOGGING_FAIL.
            /// </summary>
            private const string WRITE_FEATURE_DATA = "WriteFeatureData";
            private const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
            private const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
            private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
            /// <summary>
            /// STOP is registered without OnSuccess or OnFailure and is the only entry in
            /// FinalActivitiesIds. Every route in this machine, including both outcomes of
            /// DATA_LOGGING_FAIL and of the CityTouchClient step, ends here.
            /// </summary>
            private const string STOP = "Stop";
            /// <summary>
            /// The device is reset in three steps: short address first, then DALI factory new, then
            /// access level. All three come after the read-back of feature data.
            /// </summary>
            private const string RESET_SHORTADDRESS = "ResetShortAddress";
            private const string DALI_FACTORY_NEW = "DaliFactoryNew";
            /// <summary>
            /// Label data is generated only after communication has been finalized. Success leads
            /// to DATA_LOGGING, and failure leads to DATA_LOGGING_FAIL.
            /// </summary>
            private const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
            private const string READ_FEATURE_DATA = "ReadFeatureData";
            /// <summary>
            /// The string value differs from the constant's name. This step runs only after
            /// DATA_LOGGING succeeds and goes to STOP on either outcome.
            /// </summary>
            private const string CTC_SERIALIZE_VIEWMODELS_ACTIVITY = "CityTouchClientSerializeViewModelData";
            /// <summary>
            /// GetDeviceProperties and LogDeviceProperties are the only activities built with a
            /// literal false instead of waitForUserInput, so the caller's flag does not reach them.
            /// </summary>
            private const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
            private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";
            /// <summary>
            /// DATA_LOGGING is the success-path logging step. If it fails, control goes straight to
            /// STOP and the CityTouchClient serialization is skipped.
            /// </summary>
            private const string DATA_LOGGING = "DataLogging";
            /// <summary>
            /// DATA_LOGGING_FAIL uses a second, separate DataLoggingActivity with the same
            /// arguments as DATA_LOGGING. It goes to STOP on either outcome, so a failure in the
            /// later steps still logs session data before the run ends.
            /// </summary>
            private const string DATA_LOGGING_FAIL = "DataLoggingFail";
            /// <summary>
            /// IdenticalDeviceComparison runs after the device properties have been read and
            /// logged, and before feature data is converted.
            /// </summary>
            private const string IDENTICAL_DEVICE_COMPARISON = "IdenticalDeviceComparison";

            #endregion


            /// <summary>
            /// The body is empty, so the machine passed in is left exactly as it was. Any machine
            /// built by GetStateMachine must already be complete.
            /// </summary>
            public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
            {
            }

            /// <summary>
            /// Builds a new machine on every call and does not run any activity itself.
            /// waitForUserInput reaches every activity except GetDeviceProperties and
            /// LogDeviceProperties, and ignoreWarnings reaches only IdentifyDevice. When every step
            /// succeeds, the path visits 22 of the 23 registered activities, all except
            /// DATA_LOGGING_FAIL.
            /// </summary>
            public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
            {
                // Examples of failure routing: if WriteFeatureData fails, the route is
                // DATA_LOGGING_FAIL and then STOP, skipping the resets, finalization and label
                // export. If OpenFile fails, the route goes directly to STOP, so nothing is
                // logged.
                StateMachine stateMachine = new StateMachine();

                /// <summary>
                /// Prepare system.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: PREPARE_SYSTEM,
                    transitionOperation: new Transition(
                        activity: new Activity.PrepareSystemActivity(workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = OPEN_FILE,
                        OnFailure = STOP
                    });

                /// <summary>
                /// Opens gtin file that contains device specific features to be configured.
                /// Do not read device data before reading features from file. Feature type will be needed for IdentifyDevice activity.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: OPEN_FILE,
                    transitionOperation: new Transition(
                        activity: new OpenFileActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = INITIALIZE_COMMUNICATION,
                        OnFailure = STOP
                    });

                /// <summary>
                /// Initialize communication.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: INITIALIZE_COMMUNICATION,
                    transitionOperation: new Transition(
                        activity: new DevLayer.Activity.InitializeCommunicationActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = IDENTIFY_DEVICE,
                        OnFailure = STOP
                    });

                /// <summary>
                /// Check existing device properties and compare them with device properties from device identification file.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: IDENTIFY_DEVICE,
                    transitionOperation: new Transition(
                        activity: new DevLayer.Activity.IdentifyDeviceActivity(
                            workflowStorage,
                            waitForUserInput,
                            ignoreWarnings,
                            ApplicationProfile.Dali))
                    {
                        OnSuccess = GET_DEVICE_PROPERTIES,
                        OnFailure = STOP
                    }
                    );

                /// <summary>
                /// Read existing device properties and serialize read data into id.actualValues from Shared.Storage.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: GET_DEVICE_PROPERTIES,
                    transitionOperation: new Transition(
                        activity: new Activity.GetDevicePropertiesActivity(
                            workflowStorage,
                            false))
                    {
                        OnSuccess = LOG_DEVICE_PROPERTIES,
                        OnFailure = STOP
                    }
                    );

                /// <summary>
                /// Log device properties.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: LOG_DEVICE_PROPERTIES,
                    transitionOperation: new Transition(
                        activity: new LogDevicePropertiesActivity(
                            workflowStorage,
                            false))
                    {
                        OnSuccess = IDENTICAL_DEVICE_COMPARISON,
                        OnFailure = STOP
                    }
                );

                /// <summary>
                /// Compare device data with requested configuration to determine if the device is identical
                /// to previously configured device.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: IDENTICAL_DEVICE_COMPARISON,
                    transitionOperation: new Transition(
                        activity: new IdenticalDeviceComparisonActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = CONVERT_FEATURE_DATA,
                        OnFailure = STOP
                    }
                );

                /// <summary>
                /// Uses the ConvertFeatureDataActivity to convert aligned feature data in following format:
                ///     name;value;encodingType;defaultValue;exportValue
                /// where encodingType is rhdt, shdt or multibyte.
                /// Use RHDT encoding if it’s a generic feature. Use the specialized encoder if feature is specialized.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: CONVERT_FEATURE_DATA,
                    transitionOperation: new Transition(
                        activity: new ConvertFeatureDataActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
                        OnFailure = STOP
                    }
                    );

                /// <summary>
                /// Check if device matches ASW, DIAG and GTIN in the file.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: CHECK_IF_DEVICE_MATCHES_FILE,
                    transitionOperation: new Transition(
                        activity: new CheckIfDeviceMatchesFileActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = SET_ACCESS_LEVEL,
                        OnFailure = STOP
                    }
                    );

                /// <summary>
                /// Set device to programming mode (0xFF) right before we start writing traceability or other properties.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: SET_ACCESS_LEVEL,
                    transitionOperation: new Transition(
                        activity: new SetAccessLevelActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = TRACEABILITY
                    }
                );

                /// <summary>
                /// Write traceability.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: TRACEABILITY,
                    transitionOperation: new Transition(
                        activity: new TraceabilityActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = WRITE_FEATURE_DATA,
                        OnFailure = DATA_LOGGING_FAIL
                    }
                    );

                /// <summary>
                /// Write feature data.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: WRITE_FEATURE_DATA,
                    transitionOperation: new Transition(
                        activity: new WriteFeatureDataActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = VERIFY_FEATURE_DATA,
                        OnFailure = DATA_LOGGING_FAIL
                    }
                    );

                /// <summary>
                /// Verify if written feature data is as expected.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: VERIFY_FEATURE_DATA,
                    transitionOperation: new Transition(
                        activity: new VerifyFeatureDataActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = READ_FEATURE_DATA,
                        OnFailure = DATA_LOGGING_FAIL
                    }
                    );

                /// <summary>
                /// Read feature data.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: READ_FEATURE_DATA,
                    transitionOperation: new Transition(
                        activity: new ReadFeatureDataActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = RESET_SHORTADDRESS,
                        OnFailure = DATA_LOGGING_FAIL
                    }
                    );

                /// <summary>
                /// Reset short address.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: RESET_SHORTADDRESS,
                    transitionOperation: new Transition(
                        activity: new ResetShortAddressActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = DALI_FACTORY_NEW,
                        OnFailure = DATA_LOGGING_FAIL
                    }
                    );

                /// <summary>
                /// Reset device to DALI factory new state.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: DALI_FACTORY_NEW,
                    transitionOperation: new Transition(
                        activity: new Activity.DaliFactoryNewActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = RESET_ACCESS_LEVEL,
                        OnFailure = DATA_LOGGING_FAIL,
                    }
                );
                
                /// <summary>
                /// Reset access level and un-voltage power supply.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: RESET_ACCESS_LEVEL,
                    transitionOperation: new Transition(
                        activity: new ResetAccessLevelActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = FINALIZE_COMMUNICATION,
                        OnFailure = DATA_LOGGING_FAIL
                    }
                    );


                /// <summary>
                /// Finalize communication.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: FINALIZE_COMMUNICATION,
                    transitionOperation: new Transition(
                        activity: new DevLayer.Activity.FinalizeCommunicationActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
                        OnFailure = DATA_LOGGING_FAIL
                    }
                );

                /// <summary>
                /// Generate and Export Label Data.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: GENERATE_AND_EXPORT_LABEL_DATA,
                    transitionOperation: new Transition(
                        activity: new Activity.GenerateAndExportLabelDataActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = DATA_LOGGING,
                        OnFailure = DATA_LOGGING_FAIL,
                    }
                    );

                /// <summary>
                /// Save session data.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: DATA_LOGGING,
                    transitionOperation: new Transition(
                        activity: new Activity.DataLoggingActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = CTC_SERIALIZE_VIEWMODELS_ACTIVITY,
                        OnFailure = STOP
                    }
                    );

            /// <summary>
            /// Serializes individuall viewmodels instances into byte[]. Used to show verify popup from older contructions.
            /// </summary>
            stateMachine.AddTransition(
                transitionInputName: CTC_SERIALIZE_VIEWMODELS_ACTIVITY,
                transitionOperation: new Transition(
                    activity: new Activity.CityTouchClientSerializeViewmodelsActivity(
                        workflowStorage,
                        waitForUserInput))
                {
                    OnSuccess = STOP,
                    OnFailure = STOP
                }
                );

                /// <summary>
                /// Stop.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: STOP,
                    transitionOperation: new Transition(
                        activity: new Activity.StopActivity(
                            workflowStorage,
                            waitForUserInput))
                );

                /// <summary>
                /// Fake activity to perform data logging in case any DALI activity gets fail.
                /// </summary>
                stateMachine.AddTransition(
                    transitionInputName: DATA_LOGGING_FAIL,
                    transitionOperation: new Transition(
                        activity: new Activity.DataLoggingActivity(
                            workflowStorage,
                            waitForUserInput))
                    {
                        OnSuccess = STOP,
                        OnFailure = STOP
                    });

                // The entry point is set only after every transition is registered, so it names a
                // key already added.
                stateMachine.StartActivityId = PREPARE_SYSTEM;
                // STOP is the only final activity, matching the fact that every OnSuccess and
                // OnFailure chain in this machine ends there.
                stateMachine.FinalActivitiesIds = new System.Collections.Generic.List<string>()
                {
                STOP
                };

                // The caller receives the fully wired machine; running it is left to the caller.
                return stateMachine;
            }
        }
    }
