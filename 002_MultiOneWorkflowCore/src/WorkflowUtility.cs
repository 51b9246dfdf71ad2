using System.Reflection;

using Languages;

namespace MultiOneWorkflowCore
{
    public static class WorkflowUtility
    {
        public static string GetVersion()
        {
            string app = "Zentevik MultiOne Workflow";
            // GetEntryAssembly can return null when there is no managed entry point, for example
            // under some test hosts.
            string version = Assembly.GetEntryAssembly().GetName().Version.ToString();
            return string.Format(Strings.ApplicationVersion, app, version);
        }
    }
}
