/*
 * Builds the executor for command-line runs: CliStateMachineFactory picks a flow from the storage,
 * the machine is built and then adjusted, the storage is marked as a CLI profile, and the machine
 * is wrapped in a WorkflowExecutor.
 */
using ActivitiesExecutor;

namespace MultiOneWorkflowCore.Factories
{
   public class CliExecutorFactory : IAbstractExecutorFactory
   {
      /// <summary>
      /// Passed to both state-machine calls, so the activities are built without waiting for user
      /// input.
      /// </summary>
      private const bool WAIT_FOR_USER_INPUT = false;

      public WorkflowExecutor GetExecutor(WorkflowStorage workflowStorage, bool startup = false, ExecutionDone executionDone = ExecutionDone.AskUser)
      {
         CliStateMachineFactory stateMachineFactory = new CliStateMachineFactory(workflowStorage);
         StateMachine stateMachine = stateMachineFactory.GetStateMachine(workflowStorage, WAIT_FOR_USER_INPUT, workflowStorage.WorkflowConfiguration.IgnoreWarnings);
         stateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, WAIT_FOR_USER_INPUT);

         workflowStorage.ApplicationProfile = WorkflowProfile.WorkflowCli;

         return new WorkflowExecutor(stateMachine);
      }
   }
}
