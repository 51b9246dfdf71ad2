using System.Reflection;

using Languages;

namespace MultiOneWorkflowCore
{
    public static class WorkflowUtility
    {
        public static string GetVersion()
        {
            string app = "Zentevik MultiOne Workflow";
            // GetEntryAssembly is null when there is no managed entry point, for example under some
            // test hosts; the version of this library is given then.
            string version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();
            return string.Format(Strings.ApplicationVersion, app, version);
        }
    }
}
