/*
 * Adapts the base NFC workflow state machine for single-shot mode. Cancelling leads to STOP. After
 * the base changes, the file-opening state is removed, preparation goes straight to printer
 * validation, and finishing a device ends the run.
 */
using ActivitiesExecutor;

namespace MultiOneWorkflowCore.Factories
{
   internal class NfcWorkflowSingleShotStateMachineFactory : NfcWorkflowStateMachineFactory
   {
      protected override string CancelTransition
      {
         get
         {
            return STOP;
         }
      }


      public override void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
      {
         base.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);

         if (workflowStorage.ConfigurationMode == DeviceConfigurationMode.SingleShot)
         {
            stateMachine.ModifyTransition(DONE_AND_WAIT_FOR_DEVICE_LEAVE, TransitionType.OnSuccess, STOP);
            stateMachine.ModifyTransition(PREPARE_SYSTEM, TransitionType.OnSuccess, VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE);
            stateMachine.RemoveActivity(OPEN_FILE);
         }
      }
   }
}
