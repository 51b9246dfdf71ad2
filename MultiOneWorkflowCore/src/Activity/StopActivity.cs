/*
 * Closes the communication manager that PrepareSystemActivity stored on the activity content; with
 * none stored, nothing is closed. The closed manager remains on the content afterwards.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Ends the workflow: closes the communication opened during preparation. It always succeeds.
    /// </summary>
    public class StopActivity : Activities.Activity
    {
        readonly IStopActivityContent _activityContent;

        public StopActivity(IStopActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.StopActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(StopActivityStep.Stop.ToString());
            _activityContent.CommunicationManager?.Close();
            InvokeDone(new SuccessPurpose());
        }
    }
}
