/*
 * Builds the NFC command-line state machine that writes a feature file to a device. The main chain
 * is prepare, open file, initialize NFC, identify, get and log device properties, convert feature
 * data, and check the device against the file. It continues with set access level, traceability,
 * set write flags, write, verify, read, reset access level, finalize NFC, factory-link export,
 * label data, data logging and stop. Failures before the access level is set go straight to STOP.
 * From traceability on, they go to a separate DATA_LOGGING_FAIL state, so a DataLoggingActivity
 * still runs before stopping. ModifyStateMachine makes no changes.
 */
using System.Collections.Generic;
using Activities;
using ActivitiesExecutor;
using DatabaseHandler;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using MultiOneWorkflowCore.Activity;
using Traceability.Activity;

namespace MultiOneWorkflowCore.Factories
{
   internal class NfcCliStateMachineFactory : IAbstractStateMachineFactory
   {
      private const string PREPARE_SYSTEM = "PrepareSystem";
      private const string OPEN_FILE = "OpenFile";
      private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
      private const string IDENTIFY_DEVICE = "IdentifyDevice";
      private const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
      /// <summary>
      /// The state id is the string value, not the constant's name.
      /// </summary>
      private const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
      private const string SET_ACCESS_LEVEL = "SetAccessLevel";
      private const string TRACEABILITY = "Traceability";
      private const string WRITE_FEATURE_DATA = "WriteFeatureData";
      private const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
      private const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
      private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
      private const string STOP = "Stop";
      private const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
      private const string READ_FEATURE_DATA = "ReadFeatureData";
      private const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
      private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";
      private const string ECOFACTORYLINK = "ECOFactorylink";
      private const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
      private const string DATA_LOGGING = "DataLogging";
      /// <summary>
      /// Id of a second DataLoggingActivity instance that is reached only through OnFailure edges.
      /// </summary>
      private const string DATA_LOGGING_FAIL = "DataLoggingFail";

      public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
      {
         var stateMachine = new StateMachine();

         stateMachine.AddTransition(PREPARE_SYSTEM,
            new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = OPEN_FILE,
               OnFailure = STOP
            });

         stateMachine.AddTransition(OPEN_FILE,
            new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = INITIALIZE_COMMUNICATION,
               OnFailure = STOP
            });

         // Uses the NFC-specific initialize activity rather than the generic one used by the DALI
         // and identify flows.
         stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
            new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = IDENTIFY_DEVICE,
               OnFailure = STOP
            });

         stateMachine.AddTransition(IDENTIFY_DEVICE,
            new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.WorkflowCli))
            {
               OnSuccess = GET_DEVICE_PROPERTIES,
               OnFailure = STOP
            });

         // GetDeviceProperties and LogDeviceProperties are built with false for user input,
         // whatever waitForUserInput is.
         stateMachine.AddTransition(GET_DEVICE_PROPERTIES,
            new Transition(new GetDevicePropertiesActivity(workflowStorage, false))
            {
               OnSuccess = LOG_DEVICE_PROPERTIES,
               OnFailure = STOP
            });

         stateMachine.AddTransition(LOG_DEVICE_PROPERTIES,
            new Transition(new LogDevicePropertiesActivity(workflowStorage, false))
            {
               OnSuccess = CONVERT_FEATURE_DATA,
               OnFailure = STOP
            });

         stateMachine.AddTransition(CONVERT_FEATURE_DATA,
            new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
               OnFailure = STOP
            });

         // A device that does not match the file stops the run before the access level is changed,
         // so the write steps are never reached.
         stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE,
            new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = SET_ACCESS_LEVEL,
               OnFailure = STOP
            });

         // Only OnSuccess is set here; unlike its neighbours, this step names no failure target.
         stateMachine.AddTransition(SET_ACCESS_LEVEL,
            new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = TRACEABILITY
            });

         // From here on, failures go to DATA_LOGGING_FAIL instead of STOP.
         stateMachine.AddTransition(TRACEABILITY,
            new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = SET_FEATURE_WRITE_FLAGS,
               OnFailure = DATA_LOGGING_FAIL
            });

         stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS,
            new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = WRITE_FEATURE_DATA,
               OnFailure = DATA_LOGGING_FAIL
            });

         // Write, verify and read run in this order, so verification checks what was just written
         // before the data is read back.
         stateMachine.AddTransition(WRITE_FEATURE_DATA,
            new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = VERIFY_FEATURE_DATA,
               OnFailure = DATA_LOGGING_FAIL
            });

         stateMachine.AddTransition(VERIFY_FEATURE_DATA,
            new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = READ_FEATURE_DATA,
               OnFailure = DATA_LOGGING_FAIL
            });

         stateMachine.AddTransition(READ_FEATURE_DATA,
            new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = RESET_ACCESS_LEVEL,
               OnFailure = DATA_LOGGING_FAIL
            });

         // The access level is reset after the read-back and before NFC communication is
         // finalized.
         stateMachine.AddTransition(RESET_ACCESS_LEVEL,
            new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = FINALIZE_COMMUNICATION,
               OnFailure = DATA_LOGGING_FAIL
            });

         stateMachine.AddTransition(FINALIZE_COMMUNICATION,
            new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = ECOFACTORYLINK,
               OnFailure = DATA_LOGGING_FAIL
            });

         // The factory-link export and label generation run only after communication is finalized.
         // Their failures still reach DATA_LOGGING_FAIL.
         stateMachine.AddTransition(ECOFACTORYLINK,
            new Transition(new EcoFactorylinkInputExporterActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
               OnFailure = DATA_LOGGING_FAIL
            });

         stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA,
            new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = DATA_LOGGING,
               OnFailure = DATA_LOGGING_FAIL
            });

         // Both outcomes go to STOP, so a logging failure ends the run instead of looping.
         stateMachine.AddTransition(DATA_LOGGING,
            new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = STOP,
               OnFailure = STOP
            });

         stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

         // Same activity type as DATA_LOGGING but a separate instance under its own id. Both of
         // its outcomes also end at STOP.
         stateMachine.AddTransition(DATA_LOGGING_FAIL,
            new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = STOP,
               OnFailure = STOP
            });

         // Execution always begins at PREPARE_SYSTEM, and STOP is the only final state.
         stateMachine.StartActivityId = PREPARE_SYSTEM;
         stateMachine.FinalActivitiesIds = new List<string> { STOP };

         return stateMachine;
      }

      public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
      {
      }
   }
}
