using System.Collections.Generic;
using Languages.Resources;

namespace Languages
{
    /// <summary>
    /// Helpers shared by the localized resources.
    /// </summary>
    public static class Languages
    {
        /// <summary>
        /// The error number of each error message, by the message's resource name.
        /// </summary>
        private static readonly Dictionary<string, int> ErrorNumbers = new Dictionary<string, int>
        {
            { nameof(WorkflowStrings.WorkflowFileParser_WorkflowFileNotFound), 1001 },
            { nameof(WorkflowStrings.WorkflowFileParser_WorkflowFilePathNotFound), 1002 },
            { nameof(WorkflowStrings.WorkflowCore_WorkflowFileCouldNotBeParsed), 1003 },
            { nameof(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithVerify), 1101 },
            { nameof(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify), 1102 },
            { nameof(WorkflowStrings.WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew), 1103 },
            { nameof(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithSelectedProtocol), 1104 },
            { nameof(WorkflowStrings.WorkflowFileValidator_EcoFactoryLinkPathDoesNotExist), 1105 }
        };

        /// <summary>
        /// Returns the message prefixed by its error number, for example "E1001: The workflow file
        /// '{0}' was not found."; a message that is not a known error message comes back unchanged.
        /// </summary>
        public static string PrefixWithErrorNumber(string message)
        {
            foreach (KeyValuePair<string, int> error in ErrorNumbers)
            {
                if (WorkflowStrings.ResourceManager.GetString(error.Key, WorkflowStrings.Culture) == message)
                {
                    return $"E{error.Value}: {message}";
                }
            }

            return message;
        }
    }
}
