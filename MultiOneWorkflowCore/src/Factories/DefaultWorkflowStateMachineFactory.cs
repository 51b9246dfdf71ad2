/*
 * Builds a minimal workflow that runs PrepareSystem and then always stops, whether it succeeds or
 * fails. ModifyStateMachine adds no states; it only sets the machine's culture from
 * SelectedLanguage, or uses the invariant culture when SelectedLanguage is empty.
 */
using System.Collections.Generic;
using MultiOneWorkflowCore.Activity;

namespace MultiOneWorkflowCore.Factories
{
    internal class DefaultWorkflowStateMachineFactory : IAbstractStateMachineFactory
    {
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string STOP = "Stop";

        /// <inheritdoc />
        public ActivitiesExecutor.StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new ActivitiesExecutor.StateMachine();


            stateMachine.AddTransition(PREPARE_SYSTEM, new ActivitiesExecutor.Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = STOP
            });

            // STOP has no outgoing edges and serves as the only final state and as the shutdown
            // state.
            stateMachine.AddTransition(STOP, new ActivitiesExecutor.Transition(new StopActivity(workflowStorage, waitForUserInput)));

            stateMachine.StartActivityId = PREPARE_SYSTEM;
            stateMachine.FinalActivitiesIds = new List<string> { STOP };
            stateMachine.ShutdownActivityId = STOP;

            return stateMachine;
        }


        public void ModifyStateMachine(ActivitiesExecutor.StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            stateMachine.CurrentCultureInfo = !string.IsNullOrEmpty(workflowStorage.SelectedLanguage) ? System.Globalization.CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage) : System.Globalization.CultureInfo.InvariantCulture;
        }
    }
}
