/*
 * Adapts the state machine of the base DaliWorkflowStateMachineFactory for single-shot runs. It
 * supplies STOP as the cancel target. After the base class has applied its own changes, it removes
 * and rewires states depending on the configuration type. State ids are constants inherited from
 * the base class. In both handled types, finishing a device with DONE_AND_CONNECT_NEXT_DEVICE
 * leads to STOP, which ends the run.
 */
using ActivitiesExecutor;

namespace MultiOneWorkflowCore.Factories
{
   internal class DaliWorkflowSingleShotStateMachineFactory : DaliWorkflowStateMachineFactory
   {
      /// <summary>
      /// Overrides the base class's cancel target so that cancelling goes straight to STOP.
      /// </summary>
      protected override string CancelTransition
      {
         get
         {
            return STOP;
         }
      }


      public override void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
      {
         // Base changes run first, so the removals and rewiring below act on the machine as the
         // base class left it.
         base.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);

         // Only SingleShot mode is changed; any other mode keeps the base machine unchanged.
         if (workflowStorage.ConfigurationMode == DeviceConfigurationMode.SingleShot)
         {
            // Configuration types other than Data and Identify get no changes beyond the base
            // ones.
            switch (workflowStorage.ConfigurationType)
            {
               // Data: the file-opening state is removed and preparation goes straight to printer
               // validation. A successful schedule check leads to waiting for a device, and a
               // finished device ends the run.
               case FeaturesHandler.Activity.DeviceConfigurationType.Data:
                  stateMachine.RemoveActivity(OPEN_FILE);
                  stateMachine.ModifyTransition(PREPARE_SYSTEM, TransitionType.OnSuccess, VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE);
                  stateMachine.ModifyTransition(CHECK_SCHEDULE, TransitionType.OnSuccess, WAIT_FOR_CONNECTED_DEVICE);
                  stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, STOP);
                  break;

               // Identify: every feature-file, feature-data, access-level, short-address, label
               // and printing state is removed, leaving a schedule-only path.
               case FeaturesHandler.Activity.DeviceConfigurationType.Identify:
                  stateMachine.RemoveActivity(OPEN_FILE);
                  stateMachine.RemoveActivity(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE);
                  stateMachine.RemoveActivity(IDENTIFY_DEVICE);
                  stateMachine.RemoveActivity(CONVERT_FEATURE_DATA);
                  stateMachine.RemoveActivity(CHECK_IF_DEVICE_MATCHES_FILE);
                  stateMachine.RemoveActivity(HANDLE_OWP);
                  stateMachine.RemoveActivity(SET_ACCESS_LEVEL);
                  stateMachine.RemoveActivity(WRITE_FEATURE_DATA);
                  stateMachine.RemoveActivity(VERIFY_FEATURE_DATA);
                  stateMachine.RemoveActivity(READ_FEATURE_DATA);
                  stateMachine.RemoveActivity(RESET_SHORTADDRESS);
                  stateMachine.RemoveActivity(GENERATE_AND_EXPORT_LABEL_DATA);
                  stateMachine.RemoveActivity(GENERATE_LABEL_IMAGE);
                  stateMachine.RemoveActivity(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING);
                  stateMachine.RemoveActivity(PRINTING);

                  // With those states gone, preparation jumps to loading the schedule, and a
                  // passed schedule check waits for a connected device.
                  stateMachine.ModifyTransition(PREPARE_SYSTEM, TransitionType.OnSuccess, LOAD_SCHEDULE);
                  stateMachine.ModifyTransition(CHECK_SCHEDULE, TransitionType.OnSuccess, WAIT_FOR_CONNECTED_DEVICE);
                  stateMachine.ModifyTransition(EXECUTE_SCHEDULE, TransitionType.OnSuccess, FINALIZE_COMMUNICATION);
                  // ExecuteSchedule gets every outcome set explicitly. A disconnect waits for a
                  // device for data logging, cancel logs data, failure stops, and retry repeats
                  // the schedule.
                  stateMachine.ModifyTransition(EXECUTE_SCHEDULE, TransitionType.OnDeviceDisconnect, DATA_LOGGING_WAIT_FOR_DEVICE);
                  stateMachine.ModifyTransition(EXECUTE_SCHEDULE, TransitionType.OnCancel, DATA_LOGGING_ON_CANCEL);
                  stateMachine.ModifyTransition(EXECUTE_SCHEDULE, TransitionType.OnFailure, STOP);
                  stateMachine.ModifyTransition(EXECUTE_SCHEDULE, TransitionType.OnRetry, EXECUTE_SCHEDULE);

                  // After first-time communication the schedule runs directly, since the identify
                  // and feature steps in between were removed.
                  stateMachine.ModifyTransition(INITIALIZE_FIRST_TIME_COMMUNICATION, TransitionType.OnSuccess, EXECUTE_SCHEDULE);
                  stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnSuccess, DATA_LOGGING);
                  stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnDeviceDisconnect, DATA_LOGGING);
                  // A retry while finalizing goes back to first-time communication, which then
                  // runs the schedule again.
                  stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnRetry, INITIALIZE_FIRST_TIME_COMMUNICATION);

                  // Success and disconnect both finish the device, and a retry repeats data
                  // logging itself.
                  stateMachine.ModifyTransition(DATA_LOGGING, TransitionType.OnSuccess, DONE_AND_CONNECT_NEXT_DEVICE);
                  stateMachine.ModifyTransition(DATA_LOGGING, TransitionType.OnDeviceDisconnect, DONE_AND_CONNECT_NEXT_DEVICE);
                  stateMachine.ModifyTransition(DATA_LOGGING, TransitionType.OnRetry, DATA_LOGGING);
                  stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, STOP);
                  break;
            }
         }
      }
   }
}
