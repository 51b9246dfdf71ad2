/*
 * Provides a static entry point that hands workflow license creation to
 * PrivilegesWrapper.PrivilegesInterfaceWrapper, adding no logic of its own.
 */
namespace MultiOneWorkflowCore
{
    public class WorkflowLicenseFactory
    {
        public static void CreateLicense()
        {
            PrivilegesWrapper.PrivilegesInterfaceWrapper.CreateWorkflowLicense();
        }
    }
}
