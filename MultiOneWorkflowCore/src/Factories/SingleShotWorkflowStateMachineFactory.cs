/*
 * Builds a small machine that prepares the system and then asks for a feature file until one is
 * opened. Both failure and cancel of SELECT_FEATURE_FILE loop back to it, and only success reaches
 * STOP. STOP is the final state and also the shutdown activity.
 */
using System.Collections.Generic;
using Activities;
using ActivitiesExecutor;
using FeaturesHandler.Activity;
using MultiOneWorkflowCore.Activity;

namespace MultiOneWorkflowCore.Factories
{
   internal class SingleShotWorkflowStateMachineFactory : IAbstractStateMachineFactory
   {
      private const string PREPARE_SYSTEM = "PrepareSystem";
      private const string SELECT_FEATURE_FILE = "SelectFeatureFile";
      /// <summary>
      /// The id here is upper case "STOP", unlike the "Stop" used by the other factories. It only
      /// needs to match within this machine.
      /// </summary>
      private const string STOP = "STOP";

      public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
      {
         var stateMachine = new StateMachine();

         stateMachine.AddTransition(PREPARE_SYSTEM,
            new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = SELECT_FEATURE_FILE,
               OnFailure = STOP
            });

         // A failed or cancelled file choice reopens the same step, so the machine leaves this
         // state only through success.
         stateMachine.AddTransition(SELECT_FEATURE_FILE,
            new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
            {
               OnSuccess = STOP,
               OnFailure = SELECT_FEATURE_FILE,
               OnCancel = SELECT_FEATURE_FILE
            });

         stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

         stateMachine.StartActivityId = PREPARE_SYSTEM;
         stateMachine.FinalActivitiesIds = new List<string> { STOP };
         // Among these factories, only this one sets ShutdownActivityId.
         stateMachine.ShutdownActivityId = STOP;

         return stateMachine;
      }

      /// <summary>
      /// Does nothing; the machine stays as GetStateMachine built it.
      /// </summary>
      public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
      {
      }
   }
}
