/*
 * Keeps one list of unique IDs on the activity content and checks each device against it while the
 * unique ID check is enabled. An ID already in the list fails the step; a new ID is added and the
 * step succeeds. The ID comes from the node info that GetDevicePropertiesActivity fills when this
 * check is on, so that step has to run before this one.
 */
using System;
using Activities;
using Languages.Resources;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// With the unique ID check on, refuses a device whose unique ID was configured before from the
    /// same feature file; otherwise the ID is added to the list.
    /// </summary>
    public class UniqueIdCheckActivity : Activities.Activity
    {
        readonly IUniqueIdCheckActivityContent _activityContent;

        public UniqueIdCheckActivity(IUniqueIdCheckActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.UniqueIdCheckActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(UniqueIdCheckActivityStep.UniqueIdCheck.ToString());
            if (_activityContent.CheckUniqueId)
            {
                // With no node info the ID is null, and it goes through the same lookup and add as
                // any other value.
                string uniqueId = _activityContent.NodeInfo?.UniqueId;
                if (_activityContent.UniqueDeviceIds.Contains(uniqueId))
                {
                    string message = ComponentStrings.WorkflowCore_Activity_UniqueIdCheckActivity_DeviceAlreadyConfigured;
                    InvokeLoggableEvent(message);
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(UniqueIdCheckActivityStep.UniqueIdCheckFailure.ToString(), message);
                    InvokeFailure();
                    return;
                }

                // The ID is added only after the lookup passes, so a refused device leaves the
                // list unchanged.
                _activityContent.UniqueDeviceIds.Add(uniqueId);
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
