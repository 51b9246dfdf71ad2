/*
 * Builds a straight-line identify-only state machine for command-line runs: prepare the system,
 * initialize communication, identify the device, log its properties, finalize communication, then
 * stop. Each step before finalize jumps to Stop on failure, and Stop is the only final state.
 * Every activity is given the same WorkflowStorage instance. ModifyStateMachine adds nothing, so
 * the machine runs exactly as GetStateMachine built it.
 */
using System.Collections.Generic;
using Activities;
using ActivitiesExecutor;
using DatabaseHandler;
using DevLayer.Activity;
using MultiOneWorkflowCore.Activity;

namespace MultiOneWorkflowCore.Factories
{
   internal class CliIdentifyStateMachineFactory : IAbstractStateMachineFactory
   {
      private const string STOP = "Stop";
      private const string IDENTIFY = "Identify";
      private const string PREPARE_SYSTEM = "PrepareSystem";
      private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
      private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
      private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";

      public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
      {
         var stateMachine = new StateMachine();

         stateMachine.AddTransition(PREPARE_SYSTEM,
            new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = INITIALIZE_COMMUNICATION,
               OnFailure = STOP
            });

         stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
            new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = IDENTIFY,
               OnFailure = STOP
            });

         // Identification is the only step here that gets ignoreWarnings and the CLI application
         // profile.
         stateMachine.AddTransition(IDENTIFY,
            new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.WorkflowCli))
            {
               OnSuccess = LOG_DEVICE_PROPERTIES,
               OnFailure = STOP
            });

         // Takes a literal false for user input instead of waitForUserInput, unlike the other
         // steps.
         stateMachine.AddTransition(LOG_DEVICE_PROPERTIES,
            new Transition(new LogDevicePropertiesActivity(workflowStorage, false))
            {
               OnSuccess = FINALIZE_COMMUNICATION,
               OnFailure = STOP
            });

         // Only OnSuccess is set here; the earlier steps also name STOP as their failure target.
         stateMachine.AddTransition(FINALIZE_COMMUNICATION,
            new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = STOP
            });

         // Stop has no outgoing targets, and listing it in FinalActivitiesIds makes it the state
         // where a run ends.
         stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));
         stateMachine.StartActivityId = PREPARE_SYSTEM;
         stateMachine.FinalActivitiesIds = new List<string> { STOP };

         return stateMachine;
      }

      public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
      {
      }
   }
}
