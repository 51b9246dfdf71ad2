namespace MultiOneWorkflowCore
{
    /// <summary>
    /// None of the DALI option conflicts apply to NFC, so an NFC configuration is always valid.
    /// </summary>
    public class NfcWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            workflowConfiguration.IsValid = true;
            workflowConfiguration.ErrorMessage = string.Empty;
        }

        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            ValidateWorkflowFile(workflowConfiguration);
        }
    }
}
