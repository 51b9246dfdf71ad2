using Activities;
using CommLayer;
using System;

namespace MultiOneWorkflowCore.Activity
{
    /// <summary>
    /// The data dealt with when executiong the DaliFactoryNewActivity.
    /// </summary>
    public interface IDaliFactoryNewActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        /// <summary>
        /// Read-only. The activity reads this flag but cannot change it.
        /// </summary>
        bool DaliFactoryNew { get; }

        /// <summary>
        /// Write-only, so the activity can only report its step and GUI message.
        /// </summary>
        Tuple<string, string> StepAndGuiMessage { set; }

        void SetCurrentStep(string step);
    }
}
