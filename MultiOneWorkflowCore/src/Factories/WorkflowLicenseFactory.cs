/*
 * Forwards workflow license creation to the privileges wrapper.
 */
using PrivilegesWrapper;

namespace MultiOneWorkflowCore.Factories
{
    public class WorkflowLicenseFactory
    {
        public static void CreateLicense()
        {
            PrivilegesInterfaceWrapper.CreateWorkflowLicense();
        }
    }
}
