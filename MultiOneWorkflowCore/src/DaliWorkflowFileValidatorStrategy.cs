/*
 * Passes a DALI configuration to the shared WorkflowFileValidator: the general check unchanged,
 * and the protocol check with CommType.Dali fixed, so callers need not name the protocol.
 */
using CommLayerInterface;

namespace MultiOneWorkflowCore
{
    /// <summary>
    /// Validates a DALI workflow configuration with the DALI option conflicts.
    /// </summary>
    public class DaliWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            WorkflowFileValidator.ValidateWorkflowFile(workflowConfiguration);
        }

        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            WorkflowFileValidator.ValidateWorkflowFileForProtocol(workflowConfiguration, CommType.Dali);
        }
    }
}
