/*
 * Shows the specific-label-data step and holds the workflow there until the operator acts. A
 * Cancel ends the activity with a cancel purpose; any other action ends it with success.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// Waits while the operator enters the specific label values, until continue or cancel.
    /// </summary>
    public class AddSpecificLabelDataActivity : Activities.Activity
    {
        readonly IAddSpecificLabelDataActivityContent _activityContent;

        public AddSpecificLabelDataActivity(IAddSpecificLabelDataActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.AddSpecificLabelDataActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            // The step is set before the wait, so it is the current step for the whole time the
            // operator is entering values.
            _activityContent.SetCurrentStep(AddSpecificLabelDataActivityStep.AddSpecificLabelData.ToString());
            if (WaitForUserAction() == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            // Any action other than Cancel counts as continue, whatever values were or were not
            // entered.
            InvokeDone(new SuccessPurpose());
        }
    }
}
