namespace MultiOneWorkflowCore
{
    /// <summary>
    /// The profile of the workflow (either CLI or GUI).
    /// </summary>
    public enum WorkflowProfile
    {
        /// <summary>
        /// The basic workflow profile. Used in the classic graphical workflow.
        /// </summary>
        WorkflowGui,

        /// <summary>
        /// The profile which is used by the command line interface workflow.
        /// </summary>
        WorkflowCli
    }
}
