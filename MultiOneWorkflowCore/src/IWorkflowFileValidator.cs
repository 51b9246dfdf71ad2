namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Validator for workflow files.
    /// </summary>
    public interface IWorkflowFileValidator
    {
        /// <summary>
        /// Validate the workflow file.
        /// </summary>
        /// <param name="workflowConfiguration">The workflow configuration.</param>
        void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration);

        /// <summary>
        /// Validates the workflow file from protocol.
        /// </summary>
        /// <param name="workflowConfiguration">The workflow configuration.</param>
        void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration);
    }
}
