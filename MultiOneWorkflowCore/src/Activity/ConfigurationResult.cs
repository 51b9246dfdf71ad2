/*
 * Three-state configuration outcome.
 */
namespace MultiOneWorkflowCore.Activity
{
    internal enum ConfigurationResult
    {
        /// <summary>
        /// Zero, so uninitialized values default to Unknown.
        /// </summary>
        Unknown = 0,
        Successful = 1,
        Failed = 2,
    }
}
