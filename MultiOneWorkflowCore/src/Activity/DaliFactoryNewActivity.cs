/*
 * When the DALI factory new option is set, puts each device the communication manager finds back
 * to its factory-new state; with the option off it succeeds without touching the bus. An IO or
 * invalid-operation error while finding or resetting devices logs the reset-failure message, shows
 * it on the same step and fails the activity.
 */
using System;
using System.IO;
using Activities;
using DeviceLayerInterface;
using Languages.Resources;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// With DALI factory new set, resets the devices on the bus to their factory-new state.
    /// </summary>
    public class DaliFactoryNewActivity : Activities.Activity
    {
        readonly IDaliFactoryNewActivityContent _activityContent;

        public DaliFactoryNewActivity(IDaliFactoryNewActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return MultiOneWorkflowCore.Strings.DaliFactoryNewActivityReadableName; }
        }

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(DaliFactoryNewActivityStep.DaliFactoryNew.ToString());
            if (_activityContent.DaliFactoryNew)
            {
                try
                {
                    // FindDevices runs once and each found device is reset in turn. An error stops
                    // the loop, so devices already reset stay reset while the rest are left as
                    // they were.
                    foreach (IDevice device in _activityContent.CommunicationManager.FindDevices())
                    {
                        _activityContent.CommunicationManager.ResetToFactoryNew(device);
                    }
                }
                catch (Exception exception) when (exception is IOException || exception is InvalidOperationException)
                {
                    InvokeLoggableEvent(ComponentStrings.WorkflowCore_Activity_DaliFactoryNewActivity_ResetFailure);
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(DaliFactoryNewActivityStep.DaliFactoryNew.ToString(), ComponentStrings.WorkflowCore_Activity_DaliFactoryNewActivity_ResetFailure);
                    InvokeFailure();
                    return;
                }
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
