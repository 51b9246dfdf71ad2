namespace MultiOneWorkflowCore
{
    /// <summary>
    /// The validator for no protocol: it leaves the configuration untouched.
    /// </summary>
    public class NullWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
        }

        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
        }
    }
}
