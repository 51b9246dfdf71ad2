/*
 * Checks a workflow configuration for conflicting option combinations and records the outcome on
 * the configuration itself through IsValid and ErrorMessage. The protocol-specific check first
 * runs the general check, then adds rules for DALI_D4i_FT. Each failing rule sets IsValid to false
 * and replaces ErrorMessage, so only the message from the last failing rule remains.
 */
using CommLayer;
using CommLayerInterface;
using Languages;
using Languages.Resources;
using System;
using System.IO;

namespace MultiOneWorkflowCore
{
    public static class WorkflowFileValidator
    {
        public static void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            // Resetting first lets the same configuration be validated again after edits; without
            // it, an earlier failure would stay recorded.
            workflowConfiguration.IsValid = true;
            workflowConfiguration.ErrorMessage = String.Empty;

            if (workflowConfiguration.MultipleDeviceConfiguring && workflowConfiguration.WriteAndVerify)
            {
                workflowConfiguration.IsValid = false;
                workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithVerify);
            }

            if (workflowConfiguration.MultipleDeviceConfiguring && !workflowConfiguration.IdentifyAlways)
            {
                workflowConfiguration.IsValid = false;
                workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify);
            }

            if (workflowConfiguration.CommissionAll && workflowConfiguration.DaliFactoryNew)
            {
                workflowConfiguration.IsValid = false;
                workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew);
            }

        }

        public static void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration, CommType protocol)
        {
            // Running the general rules first means any protocol rule that fails afterwards
            // overwrites their message.
            ValidateWorkflowFile(workflowConfiguration);
            if (protocol == CommType.DALI_D4i_FT && workflowConfiguration.MultipleDeviceConfiguring)
            {
                workflowConfiguration.IsValid = false;
                workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithSelectedProtocol);
            }
            // The output folder only has to exist when the link is enabled, and its existence is
            // checked on disk when this runs.
            if (protocol == CommType.DALI_D4i_FT && workflowConfiguration.EcoFactoryLinkEnabled && !Directory.Exists(workflowConfiguration.EcoFactoryLinkOutputLocation))
            {
                workflowConfiguration.IsValid = false;
                // The prefixed message is used as a format string, with the output path inserted
                // as its argument.
                workflowConfiguration.ErrorMessage = string.Format(Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_EcoFactoryLinkPathDoesNotExist), workflowConfiguration.EcoFactoryLinkOutputLocation);
            }
        }
    }
}
