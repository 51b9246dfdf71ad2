/*
 * Chooses once, in the constructor, which concrete state-machine factory a command-line run uses,
 * then forwards both calls to it. IdentifyOnly wins over the communication type. Otherwise DALI
 * picks the scheduler flow when a scheduler file is given, NFC gets its own flow, and any other
 * type throws.
 */
using System.ComponentModel;
using ActivitiesExecutor;
using CommLayerInterface;

namespace MultiOneWorkflowCore.Factories
{
   internal class CliStateMachineFactory
   {
      private readonly IAbstractStateMachineFactory _currentStateMachineFactory;

      public CliStateMachineFactory(WorkflowStorage workflowStorage)
      {
         if (workflowStorage.IdentifyOnly)
         {
            _currentStateMachineFactory = new CliIdentifyStateMachineFactory();
            return;
         }

         switch (workflowStorage.CommunicationType)
         {
            case CommType.Dali:
            {
               // Example: a null or empty SchedulerFileLocation gives DaliCliStateMachineFactory,
               // and any non-empty path gives DaliCliSchedulerStateMachineFactory.
               _currentStateMachineFactory = string.IsNullOrEmpty(workflowStorage.SchedulerFileLocation) ? new DaliCliStateMachineFactory() : new DaliCliSchedulerStateMachineFactory();
            }
            break;

            case CommType.NFC:
            {
               _currentStateMachineFactory = new NfcCliStateMachineFactory();
            }
            break;

            default:
            {
               // Thrown from the constructor, so no state machine or executor is built for an
               // unsupported protocol.
               throw new InvalidEnumArgumentException(FactoriesStrings.ProtocolNotSupported, (int) workflowStorage.CommunicationType, typeof(CommType));
            }
         }
      }

      public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
      {
         // Plain delegation. The choice made in the constructor fixes which flow every later call
         // builds.
         return _currentStateMachineFactory.GetStateMachine(workflowStorage, waitForUserInput, ignoreWarnings);
      }

      public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
      {
         _currentStateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
      }
   }
}
