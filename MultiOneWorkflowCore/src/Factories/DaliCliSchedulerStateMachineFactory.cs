/*
 * Builds the DALI command-line flow that runs a scheduler file. The order is prepare, initialize
 * communication, traceability, load schedule, check schedule, execute schedule, finalize
 * communication, stop. Each step before finalize falls to Stop on failure. ModifyStateMachine must
 * run on a machine built by GetStateMachine, because it rewires that machine's ExecuteSchedule
 * success edge. When DaliFactoryNew is set, it inserts a DaliFactoryNew step between executing the
 * schedule and finalizing.
 */
using System.Collections.Generic;
using Activities;
using ActivitiesExecutor;
using DevLayer.Activity;
using MultiOneWorkflowCore.Activity;
using Scheduler.Activity;
using Traceability.Activity;

namespace MultiOneWorkflowCore.Factories
{
   internal class DaliCliSchedulerStateMachineFactory : IAbstractStateMachineFactory
   {
      private const string PREPARE_SYSTEM = "PrepareSystem";
      private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
      private const string TRACEABILITY = "Traceability";
      private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
      private const string STOP = "Stop";
      private const string EXECUTE_SCHEDULE = "ExecuteSchedule";
      private const string DALI_FACTORY_NEW = "DaliFactoryNew";
      private const string LOAD_SCHEDULE = "LoadSchedule";
      private const string CHECK_SCHEDULE = "CheckSchedule";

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
               OnSuccess = TRACEABILITY,
               OnFailure = STOP
            });

         // Traceability runs right after communication is up and before the schedule file is
         // loaded, so a traceability failure stops the run before any schedule is read.
         stateMachine.AddTransition(TRACEABILITY,
            new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = LOAD_SCHEDULE,
               OnFailure = STOP
            });

         // Loading and checking are separate states, so a schedule that loads but fails the check
         // still ends at Stop before anything is executed.
         stateMachine.AddTransition(LOAD_SCHEDULE,
            new Transition(new LoadScheduleFileActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = CHECK_SCHEDULE,
               OnFailure = STOP
            });

         stateMachine.AddTransition(CHECK_SCHEDULE,
            new Transition(new CheckSchedulerActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = EXECUTE_SCHEDULE,
               OnFailure = STOP
            });

         stateMachine.AddTransition(EXECUTE_SCHEDULE,
            new Transition(new ExecuteScheduleActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = FINALIZE_COMMUNICATION,
               OnFailure = STOP,
            });

         stateMachine.AddTransition(FINALIZE_COMMUNICATION,
            new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = STOP
            });

         // Stop has no outgoing targets. It is the single entry in FinalActivitiesIds.
         stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));
         stateMachine.StartActivityId = PREPARE_SYSTEM;
         stateMachine.FinalActivitiesIds = new List<string> { STOP };

         return stateMachine;
      }

      public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
      {
         if (workflowStorage.DaliFactoryNew)
         {
            // The new state is registered before any edge points at it. It continues to
            // FINALIZE_COMMUNICATION, the same target ExecuteSchedule had before.
            stateMachine.AddTransition(DALI_FACTORY_NEW,
               new Transition(new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
               {
                  OnSuccess = FINALIZE_COMMUNICATION,
                  OnFailure = STOP
               });

            // Only the success edge is redirected. With the flag set the path becomes
            // ExecuteSchedule, then DaliFactoryNew, then FinalizeCommunication, while a schedule
            // failure still goes to Stop.
            stateMachine.ModifyTransition(EXECUTE_SCHEDULE, TransitionType.OnSuccess, DALI_FACTORY_NEW);
         }
      }
   }
}
