/*
 * Shares with a unique ID check activity the enable flag, node information and the list of unique
 * device IDs. The step and message pair is write-only.
 */
using System;
using System.Collections.Generic;
using Activities;
using NetworkLayout;

namespace MultiOneWorkflowCore.Activity
{
    public interface IUniqueIdCheckActivityContent : IActivityContent
    {
        bool CheckUniqueId { get; set; }
        INodeInfo NodeInfo { get;  set; }
        /// <summary>
        /// A settable List, so implementers can replace it whole or change it in place.
        /// </summary>
        List<string> UniqueDeviceIds { get; set; }
        Tuple<string, string> StepAndGuiMessage { set; }

        void SetCurrentStep(string step);
    }

    public enum UniqueIdCheckActivityStep
    {
        UniqueIdCheck,
        UniqueIdCheckFailure
    }
}
