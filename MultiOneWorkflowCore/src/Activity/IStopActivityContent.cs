/*
 * Gives a stop activity the communication manager and a way to set its only step, Stop.
 */
using Activities;
using CommLayer;

namespace MultiOneWorkflowCore.Activity
{
    public interface IStopActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        void SetCurrentStep(string step);
    }

    public enum StopActivityStep
    {
        Stop
    }
}
