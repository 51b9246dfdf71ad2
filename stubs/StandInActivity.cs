// Shared base of the stand-in activities of the outside components: the content they all see and
// the way they report their step, success and failure.
using System;
using System.Linq;
using CommLayer;
using DeviceLayerInterface;
using Languages.Resources;

namespace Activities
{
    /// <summary>
    /// The step reporting every stand-in activity content offers.
    /// </summary>
    public interface IStepActivityContent : IActivityContent
    {
        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }

    public abstract class StandInActivity<TContent> : Activity where TContent : IStepActivityContent
    {
        protected StandInActivity(TContent content, bool waitForUserInput, string name) : base(content, waitForUserInput)
        {
            Content = content;
            Name = name;
        }

        public override string Name { get; }

        protected TContent Content { get; }

        protected override void ResetActivity()
        {
        }

        protected void Succeed()
        {
            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// Shows the error step with its message and ends the activity as failed.
        /// </summary>
        protected void Fail(string step, string message)
        {
            InvokeLoggableEvent(message);
            Content.StepAndGuiMessage = new Tuple<string, string>(step, message);
            InvokeFailure();
        }

        /// <summary>
        /// The device as the bus holds it now: the given one, or with none given the first device on
        /// the bus; null when there is none.
        /// </summary>
        protected static IDevice CurrentDevice(ICommunicationManager communicationManager, IDevice device)
        {
            if (communicationManager == null || !communicationManager.IsOpen)
            {
                return null;
            }

            return device != null ? communicationManager.ReadDevice(device) : communicationManager.FindDevices().FirstOrDefault();
        }

        /// <summary>
        /// A plain device step: it succeeds while the device answers, else shows the error given.
        /// </summary>
        protected void RunDeviceStep(string step, string errorStep, string errorMessage, ICommunicationManager communicationManager, IDevice device, Action<IDevice> action = null)
        {
            Content.SetCurrentStep(step);
            IDevice current = CurrentDevice(communicationManager, device);
            if (current == null)
            {
                Fail(errorStep, errorMessage);
                return;
            }

            action?.Invoke(current);
            Succeed();
        }

        /// <summary>
        /// A plain device step whose error is that no device answers.
        /// </summary>
        protected void RunDeviceStep(string step, ICommunicationManager communicationManager, IDevice device)
        {
            RunDeviceStep(step, "IdentificationErrorNoDevices", ComponentStrings.DeviceLayer_Activity_CheckIfDevicePresentActivity_NoDeviceFound, communicationManager, device);
        }
    }
}
