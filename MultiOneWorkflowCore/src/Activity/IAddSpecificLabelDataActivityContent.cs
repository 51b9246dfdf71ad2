/*
 * Declares the two specific label values an activity content exposes, plus setting its current
 * step.
 */
using Activities;

namespace MultiOneWorkflowCore.Activity
{
    public interface IAddSpecificLabelDataActivityContent : IActivityContent
    {
        string SpecificLabelDataValue1 { get; set; }
        string SpecificLabelDataValue2 { get; set; }
        void SetCurrentStep(string step);
    }
}
